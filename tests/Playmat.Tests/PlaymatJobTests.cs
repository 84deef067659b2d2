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
        private const float Frame = 1f / 30f;
        private static readonly List<string> events = new List<string>();

        internal static void BuildMat()
        {
            var cam = new GameObject("Main Camera");
            cam.tag = "MainCamera";
            cam.transform.position = new Vector3(0, 30, 0);
            cam.transform.rotation = Quaternion.Euler(90, 0, 0);
            cam.AddComponent<Camera>();
            cam.AddComponent<MainCameraController>();
            new GameObject("EventSystem").AddComponent<EventSystem>();

            var floor = new GameObject("Floor");
            floor.layer = LayerMask.NameToLayer("RaycastFloor");
            var floorBox = floor.AddComponent<BoxCollider>();
            floorBox.size = new Vector3(200, 0.1f, 200);
            floorBox.center = new Vector3(0, -0.05f, 0);

            var parking = new GameObject("Parking");
            parking.tag = "Parking";
            parking.transform.position = new Vector3(-24, 0, -14);
            var parkingBox = parking.AddComponent<BoxCollider>();
            parkingBox.size = new Vector3(6, 2, 6);
            parkingBox.isTrigger = true;

            // A 5 x 5 grid of waypoints 8 apart, each linked both ways to its neighbours.
            var root = new GameObject("Waypoints");
            var grid = new Dictionary<(int, int), Waypoint>();
            for (int x = -2; x <= 2; x++)
                for (int z = -2; z <= 2; z++)
                {
                    var go = new GameObject("WP" + x + "_" + z);
                    go.transform.SetParent(root.transform);
                    go.transform.position = new Vector3(8 * x, 0, 8 * z);
                    grid[(x, z)] = go.AddComponent<Waypoint>();
                }
            foreach (var point in grid)
                foreach (var step in new[] { (1, 0), (-1, 0), (0, 1), (0, -1) })
                    if (grid.TryGetValue((point.Key.Item1 + step.Item1, point.Key.Item2 + step.Item2), out Waypoint next))
                        point.Value.links.Add(next);
            root.AddComponent<WaypointSystem>();

            var sound = new GameObject("Sound").AddComponent<SoundEffectsController>();
            Engine.SetField(sound, "soundJson", Resources.Load<TextAsset>("Data/sound_data"));

            var horn = new GameObject("HornButton");
            var hornButton = horn.AddComponent<HornButton>();
            Engine.SetField(hornButton, "hornButtonImage", horn.AddComponent<Image>());
            Engine.SetField(hornButton, "hornButtonAnimator", horn.AddComponent<Animator>());

            var hub = new GameObject("Hub");
            hub.AddComponent<PlaymatDataController>().jsonFile = Resources.Load<TextAsset>("Data/playmat_scene_data");
            Engine.SetField(hub.AddComponent<PlaymatCarController>(), "hornAudioSource", hub.AddComponent<AudioSource>());
            hub.AddComponent<PlaymatHubController>();
        }

        /// <summary>Starts the game in the playmat scene and lets it run a few frames.</summary>
        internal static void StartMat()
        {
            World.Reset();
            Engine.RegisterScene("Playmat", BuildMat);
            Engine.Start("Playmat", typeof(Main).Assembly);
            events.Clear();
            foreach (string name in new[] { "PlaymatCarSelected", "ShowHornButton", "HideHornButton", "ZoneSolved",
                "BuildingComplete", "AllBuildingsComplete", "ObstacleRemoved", "MissionCompleted", "CarWashed" })
            {
                string eventName = name;
                EventDispatcher.Instance.AddListener(eventName, p => events.Add(eventName + ":" + p));
            }
            Engine.Run(1.5f, Frame);
        }

        internal static PlaymatCar Car(string name)
        {
            return Object.FindObjectsOfType<PlaymatCar>().First(c => c.carName == name);
        }

        internal static Vector2 Screen(Vector3 world)
        {
            Vector3 v = Camera.main.WorldToViewportPoint(world);
            return new Vector2(v.x * UnityEngine.Screen.width, v.y * UnityEngine.Screen.height);
        }

        /// <summary>Finger 0 down on the object, dragged to the floor point over seconds, then lifted there.</summary>
        internal static void Drag(GameObject target, Vector3 to, float seconds, bool lift = true)
        {
            Engine.SetTouches(Engine.MakeTouch(0, Screen(target.transform.position), TouchPhase.Began));
            Engine.Step(Frame);
            for (float t = 0; t < seconds; t += Frame)
            {
                Engine.SetTouches(Engine.MakeTouch(0, Screen(to), TouchPhase.Moved));
                Engine.Step(Frame);
            }
            if (lift)
            {
                Engine.SetTouches(Engine.MakeTouch(0, Screen(to), TouchPhase.Ended));
                Engine.Step(Frame);
            }
        }

        [Fact]
        public void Job06_Cars_SelectionVoiceOverHornButtonBookkeepingAndAIResume()
        {
            StartMat();
            PlaymatCar scoop = Car("Scoop");
            Assert.Equal("Scoop", scoop.gameObject.name);

            Drag(scoop.gameObject, scoop.transform.position + new Vector3(0, 0, 4), 0.5f, lift: false);
            Assert.NotEmpty(World.Saw("_scoop_activation_bob_1 on VoiceOver"));
            Assert.Contains("PlaymatCarSelected:Scoop", events);
            Assert.Contains("ShowHornButton:", events);
            Assert.Equal(1, PlaymatCarController.CarsControlled);
            Assert.Equal("Scoop", PlaymatCarController.GetControlledCarNames());
            Assert.Same(scoop, PlaymatCarController.LastCarSelected);
            Assert.True(scoop.IsDragging);
            Engine.Run(0.3f, Frame);
            Assert.NotEmpty(World.Saw("animator: Show = true on HornButton"));

            Engine.SetTouches(Engine.MakeTouch(0, Screen(scoop.transform.position), TouchPhase.Ended));
            Engine.Step(Frame);
            Assert.Equal(0, PlaymatCarController.CarsControlled);
            Assert.Equal("", PlaymatCarController.GetControlledCarNames());
            Assert.False(scoop.IsDragging);

            // Released in bounds: the car stops, and its AI takes over after resumeAIDelay (5 s).
            Engine.Run(4.5f, Frame);
            Vector3 rested = scoop.transform.position;
            Assert.True(scoop.Speed < 0.01f);
            Engine.Run(4f, Frame);
            Assert.True(Vector3.Distance(rested, scoop.transform.position) > 1f);

            // Selecting the same car again says nothing new.
            int activations = World.Saw("activation_bob").Count;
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

            Drag(scoop.gameObject, parking, 7f);
            Assert.True(scoop.IsParked);
            Assert.NotEmpty(World.Saw("animator: Sleep = true on Model"));
            Assert.NotEmpty(World.Saw("_scoop_bedtime_bob_1 on VoiceOver"));
            Vector3 asleep = scoop.transform.position;
            Engine.Run(9f, Frame);
            Assert.Equal(asleep, scoop.transform.position);
            Assert.Equal(0f, eyes.GetBlendShapeWeight(0), 1);

            // A Celebrate holds the eyes open for celebrateLength (2.867 s), then they close again.
            EventDispatcher.Instance.SendEvent("CharacterAction", "Celebrate");
            Engine.Run(2.5f, Frame);
            Assert.Equal(100f, eyes.GetBlendShapeWeight(0), 1);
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
    }
}
