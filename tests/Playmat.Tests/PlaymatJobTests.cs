/*
 * Drives the playmat game frame by frame through simulated touches and checks the results: raised
 * events, lines the game logs as seen or heard, car positions and blocked waypoints. BuildMat lays
 * out a camera, floor, parking trigger, waypoint grid, sound, horn button and hub. StartMat
 * registers BuildMat as a scene, starts the game, adds listeners that append each event to a
 * static list shared by all tests, and lets it settle; StartHostMat does the same for the host
 * scene. Car finds a car by name, and Drag feeds a began, moved and ended touch one frame apart.
 * Each test calls a start method first, which clears the event list.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Core.Cameras;
using Assets.Scripts.Core.Events;
using Assets.Scripts.PlaymatHub.Controllers;
using Assets.Scripts.PlaymatHub.Objects.PlayableObjects;
using Assets.Scripts.PlaymatHub.Objects.UI;
using Assets.Scripts.PlaymatHub.Waypoints;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Playmat.Tests
{
    /// <summary>
    /// The cars, their AI, building sites, obstacles, car wash and the playmat's stored state, run through the
    /// game's code in a playmat scene: camera looking down on a floor, a waypoint grid, the hub that makes the
    /// cars from the bundled scene data, the sound controller and the horn button.
    /// </summary>
    public class PlaymatJobTests
    {
        /// <summary>
        /// Default step of 1/30 s used by Step and Run here, so 1.5 s of Run is 45 frames and a 0.5
        /// s drag has about 15 moved frames.
        /// </summary>
        private const float Frame = 1f / 30f;
        /// <summary>
        /// Each listener appends "eventName:payload", so an event with an empty or null payload is
        /// stored as, for example, "ShowHornButton:". Only the start methods clear it.
        /// </summary>
        private static readonly List<string> events = new List<string>();

        /// <summary>
        /// Builds the objects the "Playmat" scene needs; StartMat registers it under that name, so
        /// each start gets a fresh set.
        /// </summary>
        internal static void BuildMat()
        {
            // Looking straight down from 30 up with a 180° yaw puts screen up along world −z and
            // screen right along world −x. That is why a touch high on the screen, such as (640,
            // 715), lies toward negative z.
            var cam = new GameObject("Main Camera");
            // The "MainCamera" tag is what lets Camera.main, used by the tests, find this camera.
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 30, 0);
            cam.transform.rotation = Quaternion.Euler(90, 180, 0);
            cam.AddComponent<Camera>();
            cam.AddComponent<MainCameraController>();
            new GameObject("EventSystem").AddComponent<EventSystem>();

            var floor = new GameObject("Floor");
            floor.layer = LayerMask.NameToLayer("RaycastFloor");
            // A 200 x 200 box gives the whole mat a surface; its centre sits half its 0.1
            // thickness below zero, so its top face lies at y = 0, the height of the waypoints.
            var floorBox = floor.AddComponent<BoxCollider>();
            floorBox.size = new Vector3(200, 0.1f, 200);
            floorBox.center = new Vector3(0, -0.05f, 0);

            // The trigger box is 6 x 6 around (-24, 0, -14), spanning x -27 to -21 and z -17 to
            // -11. The parking test drags to that centre and later to (-14, 0, -8), which is
            // outside it.
            var parking = new GameObject("Parking");
            parking.tag = "Parking";
            parking.transform.position = new Vector3(-24, 0, -14);
            var parkingBox = parking.AddComponent<BoxCollider>();
            parkingBox.size = new Vector3(6, 2, 6);
            parkingBox.isTrigger = true;

            // A 5 x 5 grid of waypoints 8 apart, each linked both ways to its neighbours.
            var root = new GameObject("Waypoints");
            // Keyed by grid index (x, z) so neighbours can be found by adding an offset to the
            // key.
            var grid = new Dictionary<(int, int), Waypoint>();
            // Indices -2 to 2 times 8 give positions -16 to 16 on both axes and names such as
            // "WP-1_1", which the tests look up.
            for (int x = -2; x <= 2; x++)
                for (int z = -2; z <= 2; z++)
                {
                    var go = new GameObject("WP" + x + "_" + z);
                    go.transform.SetParent(root.transform);
                    go.transform.position = new Vector3(8 * x, 0, 8 * z);
                    grid[(x, z)] = go.AddComponent<Waypoint>();
                }
            // Each point tries all four offsets; TryGetValue fails past the edge, so corners get 2
            // links, edge points 3 and inner points 4. Links run both ways because every point
            // adds its own neighbours.
            foreach (var point in grid)
                foreach (var step in new[] { (1, 0), (-1, 0), (0, 1), (0, -1) })
                    if (grid.TryGetValue((point.Key.Item1 + step.Item1, point.Key.Item2 + step.Item2), out Waypoint next))
                        point.Value.links.Add(next);
            // AddComponent runs Awake at once, so adding the system last means any waypoints it
            // gathers on wake already exist with their links.
            root.AddComponent<WaypointSystem>();

            var sound = new GameObject("Sound").AddComponent<SoundEffectsController>();
            // Private fields that are not public are filled by name through Engine.SetField.
            // Resources.Load returns null if no asset has that path.
            Engine.SetField(sound, "soundJson", Resources.Load<TextAsset>("Data/sound_data"));

            var horn = new GameObject("HornButton");
            var hornButton = horn.AddComponent<HornButton>();
            // The image and animator sit on the horn button's own object.
            Engine.SetField(hornButton, "hornButtonImage", horn.AddComponent<Image>());
            Engine.SetField(hornButton, "hornButtonAnimator", horn.AddComponent<Animator>());

            var hub = new GameObject("Hub");
            // Added before the car and hub controllers, whose Awake runs at once inside
            // AddComponent, so the scene data is set before they wake.
            hub.AddComponent<PlaymatDataController>().jsonFile = Resources.Load<TextAsset>("Data/playmat_scene_data");
            // The car controller's horn plays through an AudioSource on the hub object.
            Engine.SetField(hub.AddComponent<PlaymatCarController>(), "hornAudioSource", hub.AddComponent<AudioSource>());
            hub.AddComponent<PlaymatHubController>();
        }

        /// <summary>Starts the game in the playmat scene and lets it run a few frames.</summary>
        internal static void StartMat()
        {
            // Clears what earlier tests left in the world, then seeds the random generator with 11
            // so random routes and chances repeat on each run.
            World.Reset();
            UnityEngine.Random.InitState(11);
            Engine.RegisterScene("Playmat", BuildMat);
            // The game's assembly is handed to the engine along with the scene to start.
            Engine.Start("Playmat", typeof(Main).Assembly);
            // Cleared after the start, so the list begins empty for this test.
            events.Clear();
            foreach (string name in new[] { "PlaymatCarSelected", "ShowHornButton", "HideHornButton", "ZoneSolved",
                "BuildingComplete", "AllBuildingsComplete", "ObstacleRemoved", "MissionCompleted", "CarWashed" })
            {
                string eventName = name;
                EventDispatcher.Instance.AddListener(eventName, p => events.Add(eventName + ":" + p));
            }
            // 45 frames to let the hub make the cars and their AI start.
            Engine.Run(1.5f, Frame);
        }

        internal static PlaymatCar Car(string name)
        {
            // First throws if no car has that name, which fails the test at once.
            return Object.FindObjectsOfType<PlaymatCar>().First(c => c.carName == name);
        }

        /// <summary>Finger 0 down on the object, dragged to the floor point over seconds, then lifted there.</summary>
        internal static void Drag(GameObject target, Vector3 to, float seconds, bool lift = true)
        {
            // The finger comes down on the target's screen point, so the game sees a touch on that
            // object.
            Engine.SetTouches(Engine.MakeTouch(0, World.ScreenOf(target.transform.position), TouchPhase.Began));
            Engine.Step(Frame);
            for (float t = 0; t < seconds; t += Frame)
            {
                // Every moved frame reports the finger already at the destination, so the touch
                // jumps there at once and the car is pulled toward it over the given seconds.
                Engine.SetTouches(Engine.MakeTouch(0, World.ScreenOf(to), TouchPhase.Moved));
                Engine.Step(Frame);
            }
            // With lift false the finger stays down and the car stays held; the caller must send
            // the ended touch itself.
            if (lift)
            {
                Engine.SetTouches(Engine.MakeTouch(0, World.ScreenOf(to), TouchPhase.Ended));
                Engine.Step(Frame);
            }
        }

        [Fact]
        public void Job06_Cars_SelectionVoiceOverHornButtonBookkeepingAndAIResume()
        {
            StartMat();
            PlaymatCar scoop = Car("Scoop");
            Assert.Equal("Scoop", scoop.gameObject.name);

            // Finger kept down so the selection counters and dragging flag can be read while the
            // car is held.
            Drag(scoop.gameObject, scoop.transform.position + new Vector3(0, 0, 4), 0.5f, lift: false);
            Assert.NotEmpty(World.Saw("_scoop_activation_bob_1 on VoiceOver"));
            Assert.Contains("PlaymatCarSelected:Scoop", events);
            Assert.Contains("ShowHornButton:", events);
            Assert.Equal(1, PlaymatCarController.CarsControlled);
            Assert.Equal("Scoop", PlaymatCarController.GetControlledCarNames());
            Assert.Same(scoop, PlaymatCarController.LastCarSelected);
            Assert.True(scoop.IsDragging);
            // 0.3 s more is given for the horn button's Show to be set.
            Engine.Run(0.3f, Frame);
            Assert.NotEmpty(World.Saw("animator: Show = true on HornButton"));

            // The touch ends at the car's current screen point, wherever the held drag left it.
            Engine.SetTouches(Engine.MakeTouch(0, World.ScreenOf(scoop.transform.position), TouchPhase.Ended));
            Engine.Step(Frame);
            Assert.Equal(0, PlaymatCarController.CarsControlled);
            Assert.Equal("", PlaymatCarController.GetControlledCarNames());
            Assert.False(scoop.IsDragging);

            // Released in bounds: the car stops, and its AI takes over after resumeAIDelay (5 s).
            Engine.Run(4.5f, Frame);
            Vector3 rested = scoop.transform.position;
            // At 4.5 s, before the 5 s delay runs out, the car must still be stopped.
            Assert.True(scoop.Speed < 0.01f);
            // 4.5 + 4 = 8.5 s, past the 5 s delay, so the AI must have moved it more than 1 unit.
            Engine.Run(4f, Frame);
            Assert.True(Vector3.Distance(rested, scoop.transform.position) > 1f);

            // Selecting the same car again says nothing new.
            int activations = World.Saw("activation_bob").Count;
            // A drag to the car's own point over 0.1 s is a began, about three moved frames and an
            // ended touch, in effect a tap.
            Drag(scoop.gameObject, scoop.transform.position, 0.1f);
            Assert.Equal(activations, World.Saw("activation_bob").Count);
        }

        [Fact]
        public void Job06_Cars_ParkingSleepsWithBedtimeVoiceOverCelebrateOpensEyesForAWhileLeavingWakes()
        {
            StartMat();
            PlaymatCar scoop = Car("Scoop");
            SkinnedMeshRenderer eyes = scoop.GetComponent<CharacterAnimationController>().eyesModel;
            Vector3 parking = new Vector3(-24, 0, -14);

            // Seven seconds gives the car time to reach the parking trigger and for the sleep to
            // begin.
            Drag(scoop.gameObject, parking, 7f);
            Assert.True(scoop.IsParked);
            Assert.NotEmpty(World.Saw("animator: Sleep = true on Model"));
            Assert.NotEmpty(World.Saw("_scoop_bedtime_bob_1 on VoiceOver"));
            Vector3 asleep = scoop.transform.position;
            // Nine seconds parked: the position must match exactly, so nothing moves a sleeping
            // car.
            Engine.Run(9f, Frame);
            Assert.Equal(asleep, scoop.transform.position);
            // Blend shape 0 holds the eye weight; 0 is compared after rounding to one decimal
            // place.
            Assert.Equal(0f, eyes.GetBlendShapeWeight(0), 1);

            // A Celebrate holds the eyes open for celebrateLength (2.867 s), then they close again.
            EventDispatcher.Instance.SendEvent("CharacterAction", "Celebrate");
            // 2.5 s is inside the 2.867 s hold, so the eyes still read 100.
            Engine.Run(2.5f, Frame);
            Assert.Equal(100f, eyes.GetBlendShapeWeight(0), 1);
            // 3.5 s in total is past 2.867 s, so the weight is back to 0.
            Engine.Run(1f, Frame);
            Assert.Equal(0f, eyes.GetBlendShapeWeight(0), 1);

            // Dragged out of the parking zone the car wakes, and its AI drives it on.
            Drag(scoop.gameObject, parking + new Vector3(10, 0, 6), 3f);
            Assert.False(scoop.IsParked);
            Assert.NotEmpty(World.Saw("animator: Sleep = false on Model"));
            Vector3 awake = scoop.transform.position;
            Engine.Run(9f, Frame);
            Assert.True(Vector3.Distance(awake, scoop.transform.position) > 1f);
        }
    
        [Fact]
        public void Job07_CarAI_DrivesFoundPathsForMinutesRoundARestingCarThroughDragsAndReleases()
        {
            // The host scene is used here; W6 and the car names belong to it.
            StartHostMat();
            Waypoint[] waypoints = Object.FindObjectsOfType<Waypoint>();
            Waypoint resting = waypoints.First(w => w.name == "W6");
            PlaymatCar[] drivers = { Car("Muck"), Car("Scoop") };
            // Lofty does not drive itself: it rests where it is left and blocks the waypoint beside it.
            Assert.True(resting.isBlocked);

            // Three minutes, a drag and release each half minute: once let go at the screen's edge (the camera follows the
            // car there), else on the mat.
            for (int round = 0; round < 6; round++)
            {
                // Picks the first driver whose screen x lies between 30 and 1250, so the drag
                // starts on a car in view rather than at the edge. First throws if neither is in
                // view.
                PlaymatCar dragged = drivers.First(car => World.ScreenOf(car.transform.position).x is > 30 and < 1250);
                if (round == 2)
                {
                    Engine.SetTouches(Engine.MakeTouch(0, World.ScreenOf(dragged.transform.position), TouchPhase.Began));
                    Engine.Step(Frame);
                    // 240 frames is 8 s held near the top of the screen: one moved frame, then
                    // stationary frames.
                    for (int frame = 0; frame < 240; frame++)
                    {
                        Engine.SetTouches(Engine.MakeTouch(0, new Vector2(640, 715), frame == 0 ? TouchPhase.Moved : TouchPhase.Stationary));
                        Engine.Step(Frame);
                    }
                    // Near the top edge the held car keeps the camera moving toward world −z.
                    Assert.True(Camera.main.transform.position.z < -1f, "camera at " + Camera.main.transform.position);
                    Engine.SetTouches(Engine.MakeTouch(0, new Vector2(640, 715), TouchPhase.Ended));
                    Engine.Step(Frame);
                }
                else Drag(dragged.gameObject, new Vector3(round % 2 == 0 ? -6 : 6, 0, -3), 1f);

                // The last destination waypoint seen for each car, null until the first.
                var last = drivers.ToDictionary(car => car, car => (Waypoint)null);
                var driven = drivers.ToDictionary(car => car, car => 0f);
                // 900 frames of 1/30 s is the half minute of each round.
                for (int frame = 0; frame < 900; frame++)
                {
                    var before = drivers.ToDictionary(car => car, car => car.transform.position);
                    Engine.Step(Frame);
                    foreach (PlaymatCar car in drivers)
                    {
                        driven[car] += Vector3.Distance(before[car], car.transform.position);
                        Vector3 destination = car.GetComponent<NavMeshAgent>().destination;
                        // A destination counts as a waypoint when within 0.1 of it (squared
                        // distance below 0.01).
                        Waypoint at = waypoints.FirstOrDefault(w => (w.transform.position - destination).sqrMagnitude < 0.01f);
                        // Only a change of destination is checked, so a car holding one waypoint
                        // for many frames is checked once.
                        if (at != null && at != last[car])
                        {
                            // Each new destination is free, and one link on from the last: the car keeps to the roads.
                            Assert.False(at.isBlocked, car.carName + " heads for blocked " + at.name);
                            Assert.True(last[car] == null || last[car].links.Contains(at), car.carName + " jumps from " + last[car]?.name + " to " + at.name);
                            last[car] = at;
                        }
                        // More than 1 unit from the resting waypoint on every frame means no car
                        // drives through the car parked there.
                        Assert.True(Vector3.Distance(resting.transform.position, car.transform.position) > 1f, car.carName + " drives through Lofty");
                    }
                }
                // Still driving: half a minute takes each of them well round the road.
                Assert.All(drivers, car => Assert.True(driven[car] > 30f, car.carName + " stood still at " + car.transform.position));
            }
        }

        [Fact]
        public void Job07_CarAI_UnstucksAndFollowsScriptedPathUntilABlockedWaypoint()
        {
            // The built grid is used here, so the waypoint names follow the WPx_z pattern.
            StartMat();
            Waypoint[] waypoints = Object.FindObjectsOfType<Waypoint>();
            Waypoint Wp(string name) => waypoints.First(w => w.name == name);
            PlaymatCar muck = Car("Muck");
            NavMeshAgent agent = muck.GetComponent<NavMeshAgent>();

            // Held still (a jam): after unstuckDelay (3 s) the AI gives up the route and finds another.
            for (int frame = 0; frame < 300 && muck.Speed < 1f; frame++) Engine.Step(Frame);
            // (The new route may start the same way, so the AI's route itself is read.)
            agent.speed = 0f;
            // The tracker reference is kept to tell a new route from the old one by identity.
            object route = Engine.GetField<WaypointPathTracker>(muck.carAI, "pathTracker");
            // 2.5 s is under the 3 s delay, so the route is the same object.
            Engine.Run(2.5f, Frame);
            Assert.Same(route, Engine.GetField<WaypointPathTracker>(muck.carAI, "pathTracker"));
            // 3.5 s in total is past 3 s, so the tracker has been replaced.
            Engine.Run(1f, Frame);
            Assert.NotSame(route, Engine.GetField<WaypointPathTracker>(muck.carAI, "pathTracker"));
            // Restored to 4, the speed checked again once the path ends.
            agent.speed = 4f;

            // Sent along a path (SetCarPath): touches ignored, at the path's speed, up to the waypoint before the
            // one blocked by Lofty resting there; then its own AI comes back.
            Assert.True(Wp("WP0_1").isBlocked);
            var path = new GameObject("Path").AddComponent<Assets.Scripts.PlaymatHub.Objects.InteractiveObjects.SetCarPath>();
            // WP0_1 is blocked, so the path should end at WP1_1, the waypoint before it.
            Engine.SetField(path, "waypoints", new List<Waypoint> { Wp("WP2_-1"), Wp("WP2_1"), Wp("WP1_1"), Wp("WP0_1"), Wp("WP-1_1") });
            Engine.SetField(path, "speedLimit", 6f);
            // Triggered directly with the car's object, as the path's trigger would be.
            path.OnTrigger(muck.gameObject);
            Assert.True(muck.carAI.isFollowingPath);
            Assert.Equal(6f, agent.speed);
            // Both drags must be ignored: no selection event and the destination still the path's
            // first waypoint.
            Drag(muck.gameObject, new Vector3(-20, 0, -10), 0.3f);
            Drag(muck.gameObject, new Vector3(0, 0, -17), 0.1f); // let go at the screen's edge
            Assert.DoesNotContain("PlaymatCarSelected:Muck", events);
            Assert.Equal(Wp("WP2_-1").transform.position, agent.destination);

            // Up to 400 frames (about 13 s) for the path to end.
            for (int frame = 0; frame < 400 && muck.carAI.isFollowingPath; frame++) Engine.Step(Frame);
            Assert.False(muck.carAI.isFollowingPath);
            // WP1_1 stands at (8, 0, 8); ending within 2.5 of it means the car stopped before
            // WP0_1.
            Assert.True(Vector3.Distance(muck.transform.position, Wp("WP1_1").transform.position) < 2.5f);
            // The path's 6 gave way to the 4 set above.
            Assert.Equal(4f, agent.speed);
            Vector3 after = muck.transform.position;
            Engine.Run(4f, Frame);
            // Four seconds on, its own AI has driven it more than 1 unit.
            Assert.True(Vector3.Distance(after, muck.transform.position) > 1f);
            // Driving on at 1000 frames a second is no jam: no slow time counts.
            Engine.Run(1f, 0.001f);
            Assert.Equal(0f, Engine.GetField<float>(muck.carAI, "lowSpeedTimer"));
        }

        /// <summary>Starts the game in the start's own playmat scene (examples/PlaymatHost) and lets it settle.</summary>
        internal static void StartHostMat()
        {
            // World.Start loads the host scene itself, so no RegisterScene or random seed is set
            // here.
            World.Start(PlaymatHost.Scenes.PlaymatScene);
            events.Clear();
            // Selection and horn events are not listened for here, so they never appear in the
            // list in these tests.
            foreach (string name in new[] { "ZoneSolved", "BuildingComplete", "AllBuildingsComplete", "ObstacleRemoved", "MissionCompleted", "CarWashed" })
            {
                string eventName = name;
                EventDispatcher.Instance.AddListener(eventName, p => events.Add(eventName + ":" + p));
            }
            // 45 frames for the host scene to settle.
            Engine.Run(1.5f, Frame);
        }

        [Fact]
        public void Job08_BuildingSite_RightCarAndBuildButtonBuildsEachStageWrongCarIsToldAllSitesComplete()
        {
            StartHostMat();
            Car("Muck").carAI.enabled = false; // Muck only goes where it is dragged, whatever the random routes
            // Clearing the path leaves Muck where it stands until a drag moves it.
            Car("Muck").GetComponent<NavMeshAgent>().ResetPath();
            var site = Object.FindObjectOfType<BuildingZoneController>();
            // Passing true also returns inactive stages, since only one is shown at a time.
            var stages = site.GetComponentsInChildren<Assets.Scripts.PlaymatHub.Objects.Zones.BuildingZone>(true);
            Assert.Single(stages, z => z.gameObject.activeSelf);
            Vector3 spot = site.transform.position;
            // The required car named with capitals still matches; the site completes once.
            foreach (var z in stages) Engine.SetField(z, "requiredCarName", "Muck");
            int completes = 0;
            // Counts completions through the site's own callback, separately from the event list.
            site.OnHotSpotComplete += () => completes++;

            // The wrong car dragged onto the site hears which car is needed.
            Drag(Car("Scoop").gameObject, spot, 5f);
            Assert.NotEmpty(World.Saw("_muck_wrong_hotspot_bob_1 on VoiceOver"));
            Assert.DoesNotContain(stages, z => z.IsSolved);
            // Scoop is moved 12 along −x and 6 along z so it does not stand on the site for the
            // stages.
            Drag(Car("Scoop").gameObject, spot + new Vector3(-12, 0, 6), 4f);

            for (int stage = 1; stage <= 3; stage++)
            {
                // Single throws unless exactly one stage is active.
                var zone = stages.Single(z => z.gameObject.activeSelf);
                GameObject build = zone.GetComponentInChildren<BobActionButton>(true).gameObject;
                Assert.False(build.activeSelf);
                // The build button shows only once the right car is on the site.
                Drag(Car("Muck").gameObject, spot, 5f);
                Assert.True(build.activeSelf);
                build.GetComponent<Button>().onClick.Invoke();
                // One frame after the click for the solve to take effect.
                Engine.Step(Frame);
                Assert.True(zone.IsSolved);
                // Each stage adds one ZoneSolved, so after stage n there are n.
                Assert.Equal(stage, events.Count(e => e == "ZoneSolved:"));
                Assert.Equal(stage, World.Saw("animator: Show on CanWeBuildItPopup").Count);
                Assert.True(Object.FindObjectOfType<MainCameraController>().IsCameraMoveEnabled == false);

                // The tarp rises 3.5 s on, the stage shows under it, and the cars celebrate.
                Engine.Run(5f, Frame);
                Assert.True(PlaymatHost.Scenes.Find("HouseStage" + stage).activeSelf);
                // The previous stage, or the foundations for stage 1, is hidden.
                Assert.False(PlaymatHost.Scenes.Find(stage == 1 ? "Foundations" : "HouseStage" + (stage - 1)).activeSelf);
                Assert.NotEmpty(World.Saw("animator: play Celebrate on Model"));
                // Muck drives off the site so the next stage starts with the button hidden.
                Drag(Car("Muck").gameObject, spot + new Vector3(-12, 0, -10), 3f);
                Engine.Run(3f, Frame);
            }

            Assert.Equal(1, completes);
            Assert.Contains("BuildingComplete:", events);
            Assert.Contains("AllBuildingsComplete:", events);
            Assert.NotEmpty(World.Saw("all_sites_complete_bob_1 on VoiceOver"));
            Assert.NotEmpty(World.Saw("Chartboost.showInterstitial(BTBBC_ALL_BUILDINGS_COMPLETE)"));
            Assert.DoesNotContain(stages, z => z.gameObject.activeSelf);

            // Minutes later, once the site is out of view, it starts again from the foundations.
            Engine.Run(400f, 0.5f);
            Assert.True(PlaymatHost.Scenes.Find("HouseStage3").activeSelf);
            // With the controller off, the camera stays where it is put.
            Object.FindObjectOfType<MainCameraController>().enabled = false;
            // (200, 30, 200) puts the site out of view, so it may reset.
            Camera.main.transform.position = new Vector3(200, 30, 200);
            Engine.Run(3f, 0.5f);
            Assert.True(PlaymatHost.Scenes.Find("Foundations").activeSelf);
            Assert.False(PlaymatHost.Scenes.Find("HouseStage3").activeSelf);
            Assert.Single(stages, z => z.gameObject.activeSelf && !z.IsSolved);
        }

        [Fact]
        public void Job09_Obstacles_SpawnOffScreenBlockTheRoadRightCarAndButtonRemoveItWithRoadWorksAndRewards()
        {
            StartHostMat();
            var controller = Object.FindObjectOfType<ObstacleZoneController>();
            Waypoint end = PlaymatHost.Scenes.Find("W10").GetComponent<Waypoint>();
            Assert.False(controller.HasObstacleActivated);
            // Ten seconds gives the spawner time to place an obstacle.
            Engine.Run(10f, Frame);
            Assert.True(controller.HasObstacleActivated);
            Assert.True(PlaymatHost.Scenes.Find("ObstacleZone1").activeSelf);
            Assert.True(end.isBlocked);

            // Scoop brought to the obstacle (the view panned to it): the removal button shows; pressing it
            // starts the road works.
            var cameraController = Object.FindObjectOfType<MainCameraController>();
            // With the controller off, the camera stays where it is put, panned toward the
            // obstacle.
            cameraController.enabled = false;
            Camera.main.transform.position = new Vector3(20, 30, 0);
            PlaymatCar scoop = Car("Scoop");
            Vector3 spot = controller.transform.position;
            GameObject removal = PlaymatHost.Scenes.Find("RemovalButton");
            // 16 s lets Scoop reach the obstacle and the removal button appear.
            Drag(scoop.gameObject, spot, 16f);
            Assert.True(removal.activeSelf);
            removal.GetComponent<Button>().onClick.Invoke();
            Engine.Step(Frame);
            Assert.False(controller.HasObstacleActivated);
            Assert.NotEmpty(World.Saw("audio: sfx_removal on SFX"));
            Assert.True(PlaymatHost.Scenes.Find("Smoke").activeSelf);

            // The obstacle goes at 2 s, the car is sent along the obstacle's path, the rewards come at 4 s.
            Engine.Run(2.5f, Frame);
            Assert.False(PlaymatHost.Scenes.Find("ObstacleZone1").activeSelf);
            Assert.True(scoop.carAI.isFollowingPath);
            Assert.False(end.isBlocked);
            // The car drives the obstacle's path at 3.
            Assert.Equal(3f, scoop.GetComponent<NavMeshAgent>().speed);
            // 4.5 s in total is past the 4 s rewards.
            Engine.Run(2f, Frame);
            Assert.Contains("ObstacleRemoved:", events);
            Assert.NotEmpty(World.Saw("obstruction_removed_bob_1 on VoiceOver"));
            Assert.NotEmpty(World.Saw("animator: Show on BobSuccessPopup"));
            Assert.NotEmpty(World.Saw("animator: play Celebrate on Model"));

            // A cleared slot lets the spawner place an obstacle again once it is off screen.
            Camera.main.transform.position = new Vector3(0, 30, 0);
            Engine.Run(15f, Frame);
            Assert.True(controller.HasObstacleActivated);

            // A zone of another kind under the controller, once solved, opens the road too.
            var plain = new GameObject("PlainZone").AddComponent<PlainZone>();
            Engine.SetField(controller, "hotSpotZones", new Assets.Scripts.PlaymatHub.Objects.Zones.HotSpotZone[] { plain });
            // ActivateOne stands the obstacle up on the new zone, so Solve has something to clear.
            controller.ActivateOne();
            plain.Solve();
            Assert.False(controller.HasObstacleActivated);
            Assert.False(end.isBlocked);
        }

        /// <summary>
        /// A zone with no car or button behaviour: Activate and Deactivate do nothing, and Solve
        /// raises the base class's solved action directly.
        /// </summary>
        private class PlainZone : Assets.Scripts.PlaymatHub.Objects.Zones.HotSpotZone
        {
            public override void Activate() { }
            public override void Deactivate() { }
            public void Solve() { InvokeSolvedAction(); }
        }

        [Fact]
        public void Job10_CarWash_SelectedCarGetsDirtyWashingItCompletesTheMission()
        {
            StartHostMat();
            PlaymatCar muck = Car("Muck");
            var washing = muck.GetComponent<PlayMatCarWashingController>();
            // With the chance at 1, selecting the car below makes it dirty, as the next assertions
            // check.
            Engine.SetField(washing, "chanceOfBeingDirty", 1);
            GameObject dirt = Engine.GetField<GameObject>(washing, "carwashIndicatorObj");
            Vector3 wash = PlaymatHost.Scenes.Find("CarWash").transform.position;

            // Clean, it drives through the wash for nothing.
            Drag(muck.gameObject, muck.transform.position, 0.1f);
            Assert.True(dirt.activeSelf);
            Assert.NotEmpty(World.Saw("all_dirty_vechicle_bob_1 on VoiceOver"));
            Assert.DoesNotContain("MissionCompleted:", events);

            // Eight seconds to drive the dirty car through the wash.
            Drag(muck.gameObject, wash, 8f);
            Assert.Contains("CarWashed:Muck", events);
            // Single: washing raises the mission event exactly once.
            Assert.Single(events, e => e == "MissionCompleted:");
            Assert.False(dirt.activeSelf);
            Assert.NotEmpty(World.Saw("animator: Show on BobSuccessPopup"));
        }

        [Fact]
        public void Job15_PlaymatState_CarsSavedOnLeavingAndRestoredOnReturn()
        {
            StartHostMat();
            // The three car names, sorted, must match.
            Assert.Equal(new[] { "Lofty", "Muck", "Scoop" }, Object.FindObjectsOfType<PlaymatCar>().Select(c => c.gameObject.name).OrderBy(n => n));
            PlaymatCar lofty = Car("Lofty");
            Drag(lofty.gameObject, new Vector3(-6, 0, 12), 3f);
            // Lofty's AI is stopped so it stays where the drag left it.
            lofty.carAI.StopAI();

            PlaymatHost.Scenes.Find("HomeButton").GetComponent<Button>().onClick.Invoke();
            // The position is read right after the click, before the scene changes.
            Vector3 left = lofty.transform.position;
            Engine.Run(4f, Frame);

            Assert.NotEmpty(World.Saw("scene: MainMenu"));
            var storage = Evdalor.DUCK.Singleton.GenericSingleton<Scripts.Core.Helpers.DataStorageManager>.Instance;
            Assert.Equal("Playmat", storage.GetObject<string>("LastScene"));
            // No cars exist in the main menu.
            Assert.Empty(Object.FindObjectsOfType<PlaymatCar>());

            Engine.Run(3f, Frame);
            PlaymatHost.Scenes.Find("PlayButton").GetComponent<Button>().onClick.Invoke();
            // Waits up to 200 frames for the playmat scene to load a second time.
            for (int frame = 0; frame < 200 && World.Saw("scene: Playmat").Count < 2; frame++) Engine.Step(Frame);
            Assert.Equal(2, World.Saw("scene: Playmat").Count);
            Assert.Equal(3, Object.FindObjectsOfType<PlaymatCar>().Length);
            // Compared within 1.5 units through Near.
            Assert.Equal(left, Car("Lofty").transform.position, new Near(1.5f));
        }

        /// <summary>
        /// Compares vectors by distance: two count as equal when closer than the range.
        /// </summary>
        private class Near : IEqualityComparer<Vector3>
        {
            /// <summary>
            /// Distance below which two vectors count as equal; 0.5 by default, 1.5 in the return
            /// test.
            /// </summary>
            private readonly float range;
            public Near(float range = 0.5f) { this.range = range; }
            public bool Equals(Vector3 a, Vector3 b) { return Vector3.Distance(a, b) < range; }
            /// <summary>
            /// Vectors within range of each other must hash alike, and no hash of position can
            /// ensure that, so all share 0.
            /// </summary>
            public int GetHashCode(Vector3 v) { return 0; }
        }
    }
}
