/*
 * Tests that run the game on the stub engine and drive it frame by frame. Each test sets the
 * shared static world up through World.Reset, StartScene (which calls it, registers a small
 * top-down scene whose builder adds the test's objects, and steps one frame) or World.Start on a
 * game scene. Touches sets one frame's touches and steps one 1/30 s frame; Hold repeats it, and
 * Engine.Run covers longer spans. Results are read from component state, World.ScreenOf screen
 * points and the strings Listen records for EventDispatcher events, attached only after the scene
 * has started.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Assets.BakeLayout;
using Assets.Scripts;
using Assets.Scripts.Core.Cameras;
using Assets.Scripts.Core.Events;
using Assets.Scripts.Core.Input;
using Assets.Scripts.Core.Localisation;
using Assets.Scripts.Core.TouchableObjects;
using Assets.Scripts.Core.TouchableObjects.NavMesh;
using Assets.Scripts.Core.TriggerSystem.NonUseable.TriggerableElements;
using Assets.Scripts.Core.TriggerSystem.Triggers;
using Assets.Scripts.PlaymatHub;
using Assets.Scripts.PlaymatHub.Objects;
using Assets.Scripts.PlaymatHub.Objects.PlayableObjects;
using Assets.Scripts.PlaymatHub.Waypoints;
using Evdalor.DUCK.Audio;
using Evdalor.DUCK.Utils;
using Scripts.Core.Helpers;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

namespace Playmat.Tests
{
    /// <summary>Jobs 1-5, 16, 17, 23, 24: the core each job rests on, started as the game starts.</summary>
    public class CoreJobTests
    {
        /// <summary>
        /// Seconds per helper frame. Hold adds it to a float sum until the span is reached, so 0.2
        /// s gives six or seven frames depending on how the sum rounds.
        /// </summary>
        public const float Frame = 1f / 30f;

        /// <summary>
        /// Starts the game in a small scene: a main camera 10 units above the floor looking down, turned as the camera code
        /// expects (screen x is world -x, screen y is world -z; the screen centre is the world origin; the floor's top is y 0), an event system, a floor on the RaycastFloor
        /// layer, and whatever <paramref name="build"/> adds. Main.Init runs after the scene's Awake.
        /// </summary>
        public static Camera StartScene(Action build = null)
        {
            World.Reset();
            // Set by the builder when the scene is built, not here; it is returned only after the
            // frame step below.
            Camera camera = null;
            Engine.RegisterScene("core", () =>
            {
                var cameraObject = new GameObject("Main Camera");
                cameraObject.tag = "MainCamera";
                cameraObject.transform.position = new Vector3(0, 10, 0);
                // Euler applies x then y: x 90 turns forward (0, 0, 1) to (0, -1, 0), looking
                // straight down, and up to (0, 0, 1); y 180 then makes up (0, 0, -1) and right
                // (-1, 0, 0), which is how screen x and y come to map to world -x and -z.
                cameraObject.transform.rotation = Quaternion.Euler(90, 180, 0);
                camera = cameraObject.AddComponent<Camera>();
                // Job03 and Job04 mark fingers as over UI through EventSystem.current's
                // touchesOverGameObject.
                new GameObject("EventSystem").AddComponent<EventSystem>();
                var floor = new GameObject("Floor");
                floor.layer = LayerMask.NameToLayer("RaycastFloor");
                // A 0.1-high box centred at y -0.05 has its top face at y 0; 400 by 400 reaches
                // well past the ±20 camera bounds that Job05 sets.
                floor.transform.position = new Vector3(0, -0.05f, 0);
                floor.AddComponent<BoxCollider>().size = new Vector3(400, 0.1f, 400);
                // Runs inside the builder, so the test's objects are made with the scene's and get
                // Awake/OnEnable together once the builder returns.
                if (build != null) build();
            });
            Engine.Start("core", typeof(Main).Assembly);
            // One frame is stepped before returning, so the scene is built and camera holds the
            // built Camera by the time the caller gets it.
            Engine.Step(Frame);
            return camera;
        }

        /// <summary>A draggable object as a scene holds one: collider, agent, touch trigger wired in, marker child.</summary>
        public static T MakeDraggable<T>(string name, Vector3 position) where T : TouchableNavMeshObject
        {
            var go = new GameObject(name);
            go.transform.position = position;
            go.AddComponent<BoxCollider>();
            go.AddComponent<NavMeshAgent>();
            var trigger = go.AddComponent<TouchTrigger>();
            var marker = new GameObject(name + " Marker");
            // SetParent keeps world values: the marker stays at the world origin, so its local
            // position is minus the object's, e.g. (0, -0.5, 0) for a car at (0, 0.5, 0). Being
            // parented first makes it child 0, which Job04 reads back.
            marker.transform.SetParent(go.transform);
            // Added after the collider, agent and trigger, so they are already on the object when
            // the touchable is added.
            var touchable = go.AddComponent<T>();
            // Private fields set by reflection after AddComponent; the one TriggerableElement
            // points at the TouchTrigger above, which is how Job03's touch reaches the touchable.
            Engine.SetField(touchable, "triggerElements", new[] { new TriggerableElement { trigger = trigger } });
            Engine.SetField(touchable, "markerRenderer", marker.AddComponent<MeshRenderer>());
            // 10 is the avoidance priority Job04 expects on the agent while the car is dragged.
            Engine.SetField(touchable, "touchPriority", 10);
            return touchable;
        }

        /// <summary>One frame with these touches.</summary>
        internal static void Touches(params Touch[] touches)
        {
            // The touches are set before the step, so the frame stepped next is the one that sees
            // them.
            Engine.SetTouches(touches);
            Engine.Step(Frame);
        }

        /// <summary>A finger held still for that long, as a device reports it: a stationary touch each frame.</summary>
        internal static void Hold(int id, Vector2 at, float seconds)
        {
            for (float t = 0; t < seconds; t += Frame) Touches(Finger(id, at, TouchPhase.Stationary));
        }

        public static Touch Finger(int id, Vector2 at, TouchPhase phase)
        {
            return Engine.MakeTouch(id, at, phase);
        }

        public static List<string> Listen(params string[] events)
        {
            var heard = new List<string>();
            foreach (string name in events)
            {
                // One listener per name; the foreach variable is fresh each pass, so each records
                // its own event name. A Touch payload is written as its fingerId, a GameObject as
                // its name, anything else through string concatenation, which turns null into an
                // empty string (entry "Name ").
                EventDispatcher.Instance.AddListener(name, p => heard.Add(name + " " + (p is Touch ? ((Touch)p).fingerId.ToString() : p is GameObject ? ((GameObject)p).name : "" + p)));
            }
            // The list fills as events are dispatched later, so asserts read it after the frames
            // that raise them.
            return heard;
        }

        [Fact]
        public void Job01_StartUp_MainInitWiresTouchesAudioAnalyticsAndTimers()
        {
            World.Start(PlaymatHost.Scenes.SplashScene);

            // Analytics started once, touch signaler on, the three audio channels made and playing.
            Assert.Single(World.Saw("Upsight.init()"));
            Assert.True(TouchableSignaler.IsWorking);
            Assert.True(AudioChannels.GetChannelRefByName(AudioChannels.VOICE_OVER).oneShotWait);
            AudioEventList.ChangeAudio.Dispatch(new ChangeAudioParameters { channel = AudioChannels.SOUND_EFFECTS, clip = Resources.Load<AudioClip>("Audio/Horn/horn") });
            Assert.Single(World.Saw("audio: horn on SFX"));

            // The touch manager polls each frame, up to the two-finger limit.
            List<string> heard = Listen("TouchStart");
            // Three fingers begin in one frame; finger 2 is past the two-finger limit and raises
            // no TouchStart.
            Touches(Finger(0, new Vector2(10, 10), TouchPhase.Began), Finger(1, new Vector2(20, 10), TouchPhase.Began), Finger(2, new Vector2(30, 10), TouchPhase.Began));
            Assert.Equal(new[] { "TouchStart 0", "TouchStart 1" }, heard);

            // The frame service drives Timer.
            int fired = 0;
            Timer.SetTimeout(0.5f, () => fired++);
            // 0.4 s is short of the 0.5 s timeout: nothing yet. 0.2 s more makes 0.6 s: it has
            // fired, once.
            Engine.Run(0.4f);
            Assert.Equal(0, fired);
            Engine.Run(0.2f);
            Assert.Equal(1, fired);
            // Engine code catches handler exceptions and reports them (as SceneManager does for
            // sceneLoaded), so a throw would not fail the test without this check on the reports.
            Assert.DoesNotContain(World.Reports, r => r.StartsWith("exception"));
        }

        [Fact]
        public void Job02_TouchInput_PhasesBecomeEventsAndMouseMakesFakeTouches()
        {
            StartScene();
            List<string> heard = Listen("TouchStart", "TouchMoved", "TouchStationary", "TouchEnd");

            Touches(Finger(0, new Vector2(100, 100), TouchPhase.Began), Finger(1, new Vector2(200, 100), TouchPhase.Moved));
            Touches(Finger(0, new Vector2(100, 100), TouchPhase.Stationary), Finger(1, new Vector2(200, 100), TouchPhase.Ended));
            Touches(Finger(0, new Vector2(100, 100), TouchPhase.Canceled));
            // Began, Moved, Stationary and Ended map to TouchStart, TouchMoved, TouchStationary
            // and TouchEnd; finger 0's Canceled in the third frame is none of these four.
            Assert.Equal(new[] { "TouchStart 0", "TouchMoved 1", "TouchStationary 0", "TouchEnd 1" }, heard);

            // The mouse's left button as finger 0: press, hold still, move, release, then nothing.
            var mouse = new MouseInput();
            mouse.Initialize();
            mouse.SetTouchLimit(1);
            var seen = new List<string>();
            // Sets the mouse, steps one frame, then collects what MouseInput.GetTouches builds for
            // that frame as "id phase position delta"; the mouse's z of 0 drops out of the Vector2
            // position.
            Action<Vector3, bool> frame = (at, down) =>
            {
                Engine.SetMouse(at, down);
                Engine.Step(Frame);
                seen.AddRange(mouse.GetTouches().Select(t => t.fingerId + " " + t.phase + " " + t.position + " " + t.deltaPosition));
            };
            frame(new Vector3(100, 50, 0), true);
            frame(new Vector3(100, 50, 0), true);
            // Moved, with delta (110 - 100, 45 - 50) = (10, -5).
            frame(new Vector3(110, 45, 0), true);
            // Button up: Ended at the last position, delta zero.
            frame(new Vector3(110, 45, 0), false);
            // Still up: no touch, so four entries in all.
            frame(new Vector3(110, 45, 0), false);
            Assert.Equal(new[]
            {
                "0 Began " + new Vector2(100, 50) + " " + Vector2.zero,
                "0 Stationary " + new Vector2(100, 50) + " " + Vector2.zero,
                "0 Moved " + new Vector2(110, 45) + " " + new Vector2(10, -5),
                "0 Ended " + new Vector2(110, 45) + " " + Vector2.zero,
            }, seen);
        }

        /// <summary>Records what a touchable-object observer is handed.</summary>
        public class Watcher : TouchableObjectObserver
        {
            /// <summary>
            /// Passed to SetObserveList when SetUp runs; no test here assigns it, and Job03 still
            /// expects the car's NavMesh events.
            /// </summary>
            public string[] observe;
            public readonly List<string> seen = new List<string>();

            public override void SetUp()
            {
                SetObserveList(observe);
            }

            protected override void HandleTouchable(string touchableType, GameObject touchedObject, bool wasTouched)
            {
                // Entries read "type name flag", e.g. "NavMesh Car True" on grab and "NavMesh Car
                // False" on release in Job03.
                seen.Add(touchableType + " " + touchedObject.name + " " + wasTouched);
            }
        }

        [Fact]
        public void Job03_TouchingObjects_FirstFingerGrabsAndReleasesThroughSignaler()
        {
            TouchableNavMeshObject car = null;
            Watcher watcher = null;
            StartScene(() =>
            {
                car = MakeDraggable<TouchableNavMeshObject>("Car", new Vector3(0, 0.5f, 0));
                watcher = new GameObject("Watcher").AddComponent<Watcher>();
            });
            List<string> heard = Listen("ObjectTouched", "ObjectReleased");
            Vector2 onCar = World.ScreenOf(car.transform.position);
            // (6, 0, 3) on the floor, away from the car at the origin.
            Vector2 offCar = World.ScreenOf(new Vector3(6, 0, 3));

            Touches(Finger(0, offCar, TouchPhase.Began));
            Touches(Finger(0, offCar, TouchPhase.Ended));
            // Down and up off the car: neither event.
            Assert.Empty(heard);

            Touches(Finger(0, onCar, TouchPhase.Began));
            // Finger 1 lands on the car finger 0 holds: TouchIndex stays 0 and no second
            // ObjectTouched is raised.
            Touches(Finger(0, onCar, TouchPhase.Stationary), Finger(1, onCar, TouchPhase.Began));
            Touches(Finger(0, onCar, TouchPhase.Stationary), Finger(1, onCar, TouchPhase.Ended));
            Assert.Equal(0, car.TouchIndex);
            Assert.Equal(new[] { "ObjectTouched Car" }, heard);

            Touches(Finger(0, onCar, TouchPhase.Ended));
            // Lifting finger 0 clears the index and raises ObjectReleased; the watcher saw the
            // grab as True and the release as False.
            Assert.Equal(TouchableObject.NO_TOUCH_INDEX, car.TouchIndex);
            Assert.Equal(new[] { "ObjectTouched Car", "ObjectReleased Car" }, heard);
            Assert.Equal(new[] { "NavMesh Car True", "NavMesh Car False" }, watcher.seen);
            Assert.Equal("Touch", car.GetComponent<TouchTrigger>().TriggerType);

            // A finger that starts on UI over the car does not grab it.
            EventSystem.current.touchesOverGameObject.Add(0);
            Touches(Finger(0, onCar, TouchPhase.Began));
            Touches(Finger(0, onCar, TouchPhase.Ended));
            EventSystem.current.touchesOverGameObject.Clear();
            // Still only the two events from the earlier grab.
            Assert.Equal(2, heard.Count);

            // Once the touchable is destroyed, its trigger that stays reaches it no more.
            UnityEngine.Object.Destroy(car);
            // The step lets the end-of-frame destroy take effect before the next touch.
            Engine.Step(Frame);
            Touches(Finger(0, onCar, TouchPhase.Began));
            Assert.Equal(2, heard.Count);
            Assert.DoesNotContain(World.Reports, r => r.StartsWith("exception"));
        }

        [Fact]
        public void Job04_DraggingACar_DrivesToFingerAndReblocksWaypoints()
        {
            PlaymatBlockable car = null;
            Waypoint start = null, end = null;
            StartScene(() =>
            {
                var system = new GameObject("Waypoints").AddComponent<WaypointSystem>();
                start = new GameObject("Start").AddComponent<Waypoint>();
                end = new GameObject("End").AddComponent<Waypoint>();
                start.transform.SetParent(system.transform);
                end.transform.SetParent(system.transform);
                // Set after parenting, as a world position: end at x 8, start left at the origin.
                end.transform.position = new Vector3(8, 0, 0);
                start.links.Add(end);
                end.links.Add(start);
                car = MakeDraggable<PlaymatBlockable>("Car", new Vector3(0, 0.5f, 0));
                car.gameObject.AddComponent<WaypointObstacle>();
            });
            var agent = car.GetComponent<NavMeshAgent>();
            GameObject marker = car.transform.GetChild(0).gameObject;
            // The car at (0, 0.5, 0) stands over start at the origin, so start is already blocked
            // after the first frame; end at x 8 is free.
            Assert.True(start.isBlocked);
            Assert.False(end.isBlocked);
            // Marker hidden until the car is grabbed.
            Assert.False(marker.activeSelf);

            // Grab: marker shown, touch priority; the finger's floor point becomes the destination, not while over UI.
            Touches(Finger(0, World.ScreenOf(car.transform.position), TouchPhase.Began));
            Assert.True(car.IsDragging);
            Assert.True(marker.activeSelf);
            Assert.Equal(10, agent.avoidancePriority);
            // The finger over end's screen point: its floor point, x 8, becomes the destination,
            // compared after rounding to two decimals.
            Touches(Finger(0, World.ScreenOf(end.transform.position), TouchPhase.Moved));
            Assert.Equal(8f, agent.destination.x, 2);
            EventSystem.current.touchesOverGameObject.Add(0);
            // Over UI, a move back toward the origin is ignored: the destination stays x 8.
            Touches(Finger(0, World.ScreenOf(Vector3.zero), TouchPhase.Moved));
            EventSystem.current.touchesOverGameObject.Clear();
            Assert.Equal(8f, agent.destination.x, 2);
            Engine.Run(3f);
            // After 3 s the car stands at x 8, so blocking has moved from start to end.
            Assert.Equal(8f, car.transform.position.x, 2);
            Assert.False(start.isBlocked);
            Assert.True(end.isBlocked);

            // Release in bounds: marker hidden, priority back, waypoint under the car stays blocked; other fingers
            // no longer steer it.
            Touches(Finger(0, World.ScreenOf(end.transform.position), TouchPhase.Ended));
            Assert.False(car.IsDragging);
            Assert.False(marker.activeSelf);
            // Back to 50 after release, from the 10 set as touchPriority in MakeDraggable.
            Assert.Equal(50, agent.avoidancePriority);
            Assert.True(end.isBlocked);
            // A Moved for finger 0 with no new Began: the released car ignores it.
            Touches(Finger(0, World.ScreenOf(Vector3.zero), TouchPhase.Moved));
            Assert.Equal(8f, agent.destination.x, 2);
            Assert.DoesNotContain(World.Reports, r => r.StartsWith("exception"));
        }

        [Fact]
        public void Job04_DraggingACar_ReleaseInBoundsStopsOutOfBoundsCarriesOn()
        {
            World.Start(PlaymatHost.Scenes.PlaymatScene);
            // Half a second of frames before the test looks the car up.
            Engine.Run(0.5f);
            var car = PlaymatHost.Scenes.Find("Scoop").GetComponent<PlaymatCar>();
            var agent = car.GetComponent<NavMeshAgent>();

            // Released inside the screen's margin after a short drag: the car stops where it is and rests until the AI
            // resumes (resumeAIDelay 5 s).
            Touches(Finger(0, World.ScreenOf(car.transform.position), TouchPhase.Began));
            // Six units along +z from the car, taken to the screen.
            Vector2 target = World.ScreenOf(car.transform.position + new Vector3(0, 0, 6));
            Touches(Finger(0, target, TouchPhase.Moved));
            // About 0.2 s of stationary frames before lifting.
            Hold(0, target, 0.2f);
            Touches(Finger(0, target, TouchPhase.Ended));
            Vector3 stopped = car.transform.position;
            Engine.Run(3f);
            Assert.False(agent.hasPath);
            // Compared as strings, which Vector3.ToString rounds to two decimals: the car must not
            // have moved by more than that rounding in 3 s.
            Assert.Equal(stopped.ToString(), car.transform.position.ToString());

            // Released past the margin: the car drives on toward the finger's last floor point (until the AI's reroute,
            // pending since the touch, takes it back).
            Touches(Finger(0, World.ScreenOf(car.transform.position), TouchPhase.Began));
            // x 1270 is 10 px from the right edge of the 1280 by 720 screen that Job05's centre
            // (640, 360) implies; screen right is world -x.
            var edge = new Vector2(1270, World.ScreenOf(car.transform.position).y);
            Touches(Finger(0, edge, TouchPhase.Moved));
            Touches(Finger(0, edge, TouchPhase.Ended));
            float released = car.transform.position.x;
            Engine.Run(0.3f);
            // Released past the margin, the car keeps moving toward world -x: more than 0.8 units
            // within 0.3 s.
            Assert.True(car.transform.position.x < released - 0.8f, "from " + released + " to " + car.transform.position.x);
            Assert.DoesNotContain(World.Reports, r => r.StartsWith("exception"));
        }

        private static MainCameraController AddCameraController(Camera camera)
        {
            var controller = camera.gameObject.AddComponent<MainCameraController>();
            // Bounds ±20 on x and z; Job05's long drag ends at x 20.
            Engine.SetField(controller, "topLeftBound", new Vector3(-20, 0, -20));
            Engine.SetField(controller, "bottomRightBound", new Vector3(20, 0, 20));
            Engine.SetField(controller, "centralArea", 0.4f);
            Engine.SetField(controller, "tracingSpeedMultiplierMin", 0.5f);
            Engine.SetField(controller, "tracingSpeedMultiplierMax", 2f);
            Engine.SetField(controller, "momentumDrag", 4f);
            return controller;
        }

        [Fact]
        public void Job05_Camera_DragCarriesMomentumAndClampsToBounds()
        {
            MainCameraController controller = null;
            StartScene(() => controller = AddCameraController(Camera.main));
            Transform cam = controller.transform;
            // The screen centre, which shows the world origin in StartScene's camera.
            var centre = new Vector2(640, 360);

            // Drag the floor 100 px right (toward world -x): the camera moves to +x under the finger, then coasts after release.
            Touches(Finger(0, centre, TouchPhase.Began));
            // 100 px right of centre: the floor point under the finger lies toward world -x, so
            // the camera moves toward +x to keep it there.
            Touches(Finger(0, new Vector2(740, 360), TouchPhase.Moved));
            Touches(Finger(0, new Vector2(740, 360), TouchPhase.Ended));
            float released = cam.position.x;
            Assert.True(released > 1f, "dragged to " + released);
            Engine.Run(2f);
            float coasted = cam.position.x;
            // After 2 s of coasting, more than 3 units past the release point.
            Assert.True(coasted > released + 3f, "coasted to " + coasted);
            Engine.Run(1f);
            // One second later, unchanged to two decimals: the momentum has died out.
            Assert.Equal(coasted, cam.position.x, 2);

            // A long drag stops at the bound; height and depth stay.
            Touches(Finger(0, centre, TouchPhase.Began));
            // To the right edge, x 1280, without lifting; after a second the camera rests at (20,
            // 10, 0): x clamped to the bound, height 10 and z 0 as before.
            Touches(Finger(0, new Vector2(1280, 360), TouchPhase.Moved));
            Engine.Run(1f);
            Assert.True(Vector3.Distance(new Vector3(20, 10, 0), cam.position) < 0.01f, "stopped at " + cam.position);
        }

        [Fact]
        public void Job05_Camera_FollowsTouchedCarAndLocksDuringBuild()
        {
            MainCameraController controller = null;
            TouchableNavMeshObject car = null;
            StartScene(() =>
            {
                controller = AddCameraController(Camera.main);
                car = MakeDraggable<TouchableNavMeshObject>("Car", new Vector3(0, 0.5f, 0));
            });
            Transform cam = controller.transform;

            // Finger 1 (not a camera finger) drags the car from the middle to the screen's right edge (world -x):
            // the camera follows it that way.
            Touches(Finger(1, World.ScreenOf(car.transform.position), TouchPhase.Began));
            // (1200, 360) is right of centre, toward world -x; 2 s of frames follow before the
            // release at the car's screen point.
            Touches(Finger(1, new Vector2(1200, 360), TouchPhase.Moved));
            Engine.Run(2f);
            Touches(Finger(1, World.ScreenOf(car.transform.position), TouchPhase.Ended));
            float followed = cam.position.x;
            Assert.True(followed < -0.5f, "followed to " + followed);
            Engine.Run(2f);
            // Two seconds after release, unchanged to three decimals: following stopped with the
            // drag.
            Assert.Equal(followed, cam.position.x, 3);

            // While a build locks the camera, a drag moves nothing.
            controller.IsCameraMoveEnabled = false;
            Touches(Finger(0, new Vector2(640, 360), TouchPhase.Began));
            Touches(Finger(0, new Vector2(540, 360), TouchPhase.Moved));
            Touches(Finger(0, new Vector2(540, 360), TouchPhase.Ended));
            Engine.Run(1f);
            // Still where the follow left it.
            Assert.Equal(followed, cam.position.x, 3);
        }

        [Fact]
        public void Job16_DataStorage_ValuesSurviveTheFile()
        {
            // A fresh file per run in the temp folder; the N format gives the Guid as 32 digits
            // with no dashes.
            string file = Path.Combine(Path.GetTempPath(), "playmat-ta-" + Guid.NewGuid().ToString("N") + ".json");
            try
            {
                World.Reset();
                DataStorageManager store = DataStorageManager.Instance;
                store.LoadFromDisk(file);
                // Loading a file that does not exist creates none.
                Assert.False(File.Exists(file));
                // Values passed with true are the ones expected back after the reload; Session,
                // set without it, is expected gone.
                store.UpdateValue("LastScene", "Playmat", true);
                store.UpdateValue("Visits", 3, true);
                store.UpdateValue("Volume", 0.5f, true);
                store.UpdateValue("Session", "not saved");
                // Readable at once in the same run.
                Assert.Equal("Playmat", store.GetObject<string>("LastScene"));

                // A new run reads the file back.
                World.Reset();
                store = DataStorageManager.Instance;
                store.LoadFromDisk(file);
                Assert.Equal("Playmat", store.GetObject<string>("LastScene"));
                Assert.Equal(3, store.GetObject<int>("Visits"));
                // Compared exactly; 0.5 is exact in binary, so a text round trip can give it back
                // unchanged.
                Assert.Equal(0.5f, store.GetObject<float>("Volume"));
                Assert.False(store.ObjectExists<string>("Session"));
            }
            finally
            {
                // File.Delete raises no error when the file is missing, so this also runs when the
                // test never wrote it.
                File.Delete(file);
            }
        }

        /// <summary>The language id this machine's languages give: the first supported one, else en_US's.</summary>
        public static string MachineLanguageId()
        {
            // Only these two codes count, mapped to their ids.
            var supported = new Dictionary<string, string> { { "en_US", "en" }, { "de_DE", "de" } };
            // First code, in the order GetAllSerializations yields them, that is supported: e.g.
            // fr_FR, de_DE, en_US gives de_DE, so "de"; fr_FR alone gives null, so "en".
            string code = Babelfish.GetAllSerializations().FirstOrDefault(supported.ContainsKey);
            return code == null ? "en" : supported[code];
        }

        [Fact]
        public void Job17_Localisation_TextAndSpritesFollowTheDeviceLanguage()
        {
            string id = MachineLanguageId();
            Text play = null, unknown = null;
            Image title = null, button = null, logo = null;
            StartScene(() =>
            {
                var canvas = new GameObject("Canvas");
                // Makes a Text with placeholder "scene <name>" under the canvas and a
                // TextLocaliser on it, given the Text and the key to look up.
                Func<string, string, Text> text = (name, key) =>
                {
                    var t = new GameObject(name).AddComponent<Text>();
                    t.text = "scene " + name;
                    t.transform.SetParent(canvas.transform);
                    var localiser = t.gameObject.AddComponent<TextLocaliser>();
                    Engine.SetField(localiser, "localisableText", t);
                    Engine.SetField(localiser, "localisableTextName", key);
                    return t;
                };
                // Makes an Image whose sprite is named spriteName and an ImageLocaliser pointed at
                // it; these are not put under the canvas.
                Func<string, Image> image = spriteName =>
                {
                    var i = new GameObject(spriteName).AddComponent<Image>();
                    i.sprite = new Sprite(spriteName);
                    Engine.SetField(i.gameObject.AddComponent<ImageLocaliser>(), "localisableImage", i);
                    return i;
                };
                play = text("play", "play");
                // A key with no text: the placeholder is expected to stay.
                unknown = text("unknown", "no_such_text");
                title = image("title_xx");
                button = image("play_button_xx");
                logo = image("logo_xx");
            });

            Assert.Equal(id, LocalisationController.CurrentLanguageIdString);
            Assert.Equal(id == "de" ? "Spielen" : "Play", play.text);
            Assert.Equal("scene unknown", unknown.text);
            Assert.Equal("title_" + id, title.sprite.name);
            // Expected names: title_xx becomes title_<id>; play_button_xx becomes play_button_en
            // on an English machine, play_button_fallback otherwise; logo_xx is left as it is.
            Assert.Equal(id == "en" ? "play_button_en" : "play_button_fallback", button.sprite.name);
            Assert.Equal("logo_xx", logo.sprite.name);
        }

        [Fact]
        public void Job23_BakeLayout_MovesTheListedObjectsAndBack()
        {
            World.Reset();
            var a = new GameObject("A");
            var b = new GameObject("B");
            a.transform.position = new Vector3(1, 0, 1);
            b.transform.position = new Vector3(2, 0, 2);
            var tool = new GameObject("Baker").AddComponent<BakeLayoutTool>();
            // offset (10, 1, 0) and spacing 2 drive the positions checked below.
            Engine.SetField(tool, "offset", new Vector3(10, 1, 0));
            Engine.SetField(tool, "spacing", 2f);
            // A null and a repeat of a in the list.
            Engine.SetField(tool, "objsToMove", new List<GameObject> { a, null, b, a });

            tool.MoveObjects();
            // The expected values fit original + offset + spacing × list position on x: a at
            // position 0 gets 1 + 10 = 11; b at position 2, the null counted, gets 2 + 10 + 2 × 2
            // = 16; y gets the offset's 1.
            Assert.Equal(new Vector3(11, 1, 1), a.transform.position);
            Assert.Equal(new Vector3(16, 1, 2), b.transform.position);
            // The null is left out and a appears once.
            Assert.Equal(new[] { a, b }, tool.MovedObjects);

            // A second call puts both back where they started.
            tool.MoveObjects();
            Assert.Equal(new Vector3(1, 0, 1), a.transform.position);
            Assert.Equal(new Vector3(2, 0, 2), b.transform.position);
        }

        [Fact]
        public void Job24_Utilities_TimerCollectionsTransformsAndEvents()
        {
            Camera camera = StartScene();

            // Timer: a looping timer ends each loop on time.
            var ends = new List<float>();
            var timer = new Timer();
            // Ends after two loops.
            timer.SetLoopCountEnd(2);
            // 0.5 s period; each loop's end records Time.time, the stub engine's summed frame
            // time.
            timer.Start(0.5f, () => ends.Add(Time.time));
            Engine.Run(2f);
            Assert.Equal(2, ends.Count);
            // Two ends 0.5 s apart after rounding to one decimal, and the timer has stopped, well
            // inside the 2 s run.
            Assert.Equal(0.5f, ends[1] - ends[0], 1);
            Assert.False(timer.IsRunning);

            // Collections: a seeded shuffle repeats and leaves the source alone; Random picks a member.
            int[] source = Enumerable.Range(0, 20).ToArray();
            // Seed 7: the same seed gives the same order, the result is a rearrangement of 0..19,
            // and the source array is left untouched.
            int[] shuffled = source.Shuffle(7);
            Assert.Equal(shuffled, source.Shuffle(7));
            Assert.NotEqual(source, shuffled);
            Assert.Equal(source, shuffled.OrderBy(i => i));
            Assert.Equal(Enumerable.Range(0, 20), source);
            Assert.Contains(source.Random(), source);
            var sum = 0;
            source.ForEach(i => sum += i);
            // 0 + 1 + ... + 19 = 19 × 20 / 2 = 190.
            Assert.Equal(190, sum);

            // Transforms: direct children only; destroyed at the end of the frame; in view of the camera.
            var parent = new GameObject("Parent");
            for (int i = 0; i < 3; i++) new GameObject("Child" + i).transform.SetParent(parent.transform);
            // Grandchild goes under Child0, one level down.
            new GameObject("Grandchild").transform.SetParent(parent.transform.GetChild(0));
            var names = new List<string>();
            parent.transform.ForEach(t => names.Add(t.name));
            // Only the direct children, in the order they were parented.
            Assert.Equal(new[] { "Child0", "Child1", "Child2" }, names);
            // At the origin, 10 below the camera looking down: in view.
            Assert.True(parent.transform.IsInViewOf(camera));
            parent.transform.position = new Vector3(0, 20, 0);
            // At y 20 it is 10 above the camera, behind it: out of view.
            Assert.False(parent.transform.IsInViewOf(camera));
            parent.transform.DestroyAllChildren();
            // Still 3: destruction waits for the end of the frame.
            Assert.Equal(3, parent.transform.childCount);
            Engine.Step(Frame);
            Assert.Equal(0, parent.transform.childCount);

            // Events: a listener hears the payload; the send tells whether anyone listened.
            object got = null;
            // No listener yet: the send reports false.
            Assert.False(EventDispatcher.Instance.SendEvent("Ping", 1));
            EventDispatcher.Instance.AddListener("Ping", p => got = p);
            Assert.True(EventDispatcher.Instance.SendEvent("Ping", 2));
            // The payload is passed through as the boxed int 2.
            Assert.Equal(2, got);
        }
    }
}
