/*
 * Exercises the game's presentation behaviour through xUnit facts: voice-over and music, engine
 * and horn sounds, tappable props, event and collision triggers, scene flow, the parents' area,
 * the back button, the debug menu, and UI and visual helpers. The PresentationStage helpers build
 * each scene. Play resets World, registers a builder as the scene "Stage", starts it and steps one
 * frame, while Start launches the game's own scenes instead. Facts then advance time with
 * Engine.Step and Engine.Run, feed touches, button presses and key-ups, and check reports through
 * World.Saw along with component state and animator histories. Every fact begins with Play or
 * Start, so none relies on state left by another.
 */
using System;
using System.Linq;
using Assets.Scripts;
using Assets.Scripts.Core.Events;
using Assets.Scripts.Core.Localisation;
using Assets.Scripts.Core.TriggerSystem.NonUseable;
using Assets.Scripts.PlaymatHub;
using Assets.Scripts.Core.TriggerSystem.Triggerables;
using Assets.Scripts.Core.TriggerSystem.Triggers;
using Assets.Scripts.Core.TriggerSystem.NonUseable.TriggerableElements;
using Assets.Scripts.PlaymatHub.Objects.InteractiveObjects;
using Assets.Scripts.PlaymatHub.Controllers;
using Assets.Scripts.PlaymatHub.Objects;
using Assets.Scripts.PlaymatHub.Objects.PlayableObjects;
using Assets.Scripts.PlaymatHub.Objects.UI;
using Assets.Scripts.PlaymatHub.Waypoints;
using Assets.Scripts.Utils;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;
using Stage = Playmat.Tests.PresentationStage;

namespace Playmat.Tests
{
    /// <summary>
    /// Small scenes for the presentation tests, built in code as the engine's scene loader would:
    /// objects made in the builder get their Awake after it, as a loaded scene's do.
    /// </summary>
    internal static class PresentationStage
    {
        /// <summary>
        /// One frame at 30 frames per second. Facts that count frames build on it: the fish test's
        /// 90 steps cover three seconds.
        /// </summary>
        public const float Dt = 1f / 30f;

        /// <summary>A new run of the game in one scene made by build; one frame is run (the scripts' Start).</summary>
        public static void Play(Action build)
        {
            // The world is emptied before the builder is registered and started, so objects and
            // reports from an earlier fact do not reach the new scene. The game's script assembly
            // is located through Main and handed to the engine together with the scene name.
            World.Reset();
            Engine.RegisterScene("Stage", build);
            Engine.Start("Stage", typeof(Main).Assembly);
            // After this step, the fields a builder lambda captured (cars, buttons, props) can be
            // used as soon as Play returns. Anything timed by frames has already had one frame.
            Engine.Step(Dt);
        }

        /// <summary>A new run of the game in the start's scenes, from the named one.</summary>
        public static void Start(string scene)
        {
            World.Start(scene);
        }

        /// <summary>
        /// Facts use it both ways: Assert.Null on a "(Clone)" name checks that an instantiated
        /// prefab is gone, and Assert.NotNull checks that it is there.
        /// </summary>
        public static GameObject Find(string name) { return PlaymatHost.Scenes.Find(name); }

        /// <summary>Presses the named button as a finger on the screen would, then runs one frame.</summary>
        public static void Press(string name)
        {
            // Invoking onClick calls the listeners directly, without a pointer event, so the
            // button's interactable flag does not block the press. The frame after it lets
            // anything the listener started run once.
            Find(name).GetComponent<Button>().onClick.Invoke();
            Engine.Step(Dt);
        }

        /// <summary>Types a birth year on the open birth-year gate, one digit button at a time.</summary>
        public static void TypeYear(int year)
        {
            // Each character of the number becomes one button name. The number 1234 presses
            // Digit1, Digit2, Digit3 and Digit4, with one frame after each press.
            foreach (char digit in year.ToString()) Press("Digit" + digit);
        }

        /// <summary>Adds (or takes) the component and sets its serialized fields: name, value, name, value...</summary>
        public static T Add<T>(GameObject go, params object[] fields) where T : Component
        {
            // An existing component of type T is reused, so calling Add on an object that already
            // has one sets fields on it instead of adding a second.
            T c = go.GetComponent<T>() ?? go.AddComponent<T>();
            // The fields come in pairs, a name at the even index and its value right after it. For
            // example, "size", v, "center", c gives two passes of the loop. With no fields, the
            // component is only fetched or added.
            for (int i = 0; i < fields.Length; i += 2) Engine.SetField(c, (string)fields[i], fields[i + 1]);
            return c;
        }

        /// <summary>
        /// The local position is reset after parenting, so a child sits at its parent's origin.
        /// Passing active false gives an inactive object, which is how the painted car is made.
        /// </summary>
        public static GameObject Go(string name, GameObject parent = null, bool active = true)
        {
            var go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent.transform);
            go.transform.localPosition = Vector3.zero;
            go.SetActive(active);
            return go;
        }

        /// <summary>
        /// Loads an asset by its path under the Resources folders, for example "Audio/SFX/sfx_pop".
        /// </summary>
        public static T Res<T>(string path) where T : UnityEngine.Object { return Resources.Load<T>(path); }

        /// <summary>Camera over the origin, event system, floor, a two-waypoint road and the sound controller.</summary>
        public static void Playmat()
        {
            // The camera sits 30 up and 20 back, aimed at the origin. Touch turns world points
            // into screen points through this view, and the helicopter fact moves it to push
            // things off screen.
            var cam = Go("Main Camera");
            cam.tag = "MainCamera";
            cam.AddComponent<Camera>();
            cam.transform.position = new Vector3(0, 30, -20);
            cam.transform.LookAt(Vector3.zero);
            Go("EventSystem").AddComponent<EventSystem>();
            // The floor box is 200 wide and 0.1 high, centred 0.05 below the origin, so its top
            // face lies exactly at y = 0.
            var floor = Go("Floor");
            floor.layer = LayerMask.NameToLayer("RaycastFloor");
            Add<BoxCollider>(floor, "size", new Vector3(200, 0.1f, 200), "center", new Vector3(0, -0.05f, 0));
            // The road has two waypoints at x = -40 and x = 40, both at z = 40, and each is linked
            // to the other, so either can be reached from the other.
            var road = Go("Waypoints");
            road.AddComponent<WaypointSystem>();
            var a = Add<Waypoint>(Go("A", road));
            var b = Add<Waypoint>(Go("B", road));
            a.transform.position = new Vector3(-40, 0, 40);
            b.transform.position = new Vector3(40, 0, 40);
            a.links.Add(b);
            b.links.Add(a);
            // The sound controller gets its data from the sound_data text asset.
            Add<SoundEffectsController>(Go("Sound"), "soundJson", Res<TextAsset>("Data/sound_data"));
            var cars = Go("Cars");
            // The car controller's horn source is an AudioSource added to the same Cars object.
            Add<PlaymatCarController>(cars, "hornAudioSource", cars.AddComponent<AudioSource>());
        }

        /// <summary>A tappable prop: box on the Touchable layer, TouchTrigger, TriggerableComponents over the given components.</summary>
        public static GameObject Prop(string name, Vector3 at, Func<GameObject, TriggerableComponent[]> parts)
        {
            // A prop is a 2×2×2 box centred on at, so touching at itself hits it. The layer,
            // collider and TouchTrigger are set up before parts is called.
            var go = Go(name);
            go.transform.position = at;
            go.layer = LayerMask.NameToLayer("Touchable");
            Add<BoxCollider>(go, "size", new Vector3(2, 2, 2));
            var trigger = Add<TouchTrigger>(go);
            // parts(go) runs while this argument list is being built. Children and components that
            // the callback adds therefore exist before the TriggerableComponents fields are set,
            // and the array it returns becomes the list the trigger drives.
            Add<TriggerableComponents>(go, "trigger", trigger, "triggerableComponents", parts(go));
            return go;
        }

        /// <summary>The car prefab, driving itself or not.</summary>
        public static PlaymatCar Car(string name, Vector3 at, bool autoDrive = false)
        {
            // The prefab is loaded from "NavMesh/" plus the name, for example "NavMesh/Muck", and
            // placed at the given point with no rotation. autoDrive defaults to false, so the car
            // stays put until a fact gives it a destination.
            var go = (GameObject)UnityEngine.Object.Instantiate(Res<GameObject>("NavMesh/" + name), at, Quaternion.identity);
            Engine.SetField(go.GetComponent<PlaymatCarAI>(), "autoDrive", autoDrive);
            return go.GetComponent<PlaymatCar>();
        }

        /// <summary>One frame with finger 0 at the screen point of the world point.</summary>
        public static void Touch(Vector3 world, TouchPhase phase)
        {
            // Only finger 0 is reported, at the screen point of the world point under the current
            // camera, and one frame runs with it.
            Engine.SetTouches(Engine.MakeTouch(0, World.ScreenOf(world), phase));
            Engine.Step(Dt);
        }

        public static void Tap(Component car)
        {
            // Began and Ended come in separate frames, both 0.75 above the car's pivot.
            Touch(car.transform.position + Vector3.up * 0.75f, TouchPhase.Began);
            Touch(car.transform.position + Vector3.up * 0.75f, TouchPhase.Ended);
        }

        /// <summary>The voice-over clip name in the game's language.</summary>
        public static string Vo(string name)
        {
            // The expected report text for a voice-over clip. For a language id "xx", Vo("name")
            // gives "audio: xx_name on VoiceOver".
            return "audio: " + LocalisationController.CurrentLanguageIdString + "_" + name + " on VoiceOver";
        }
    }

    public class PresentationJobTests
    {
        [Fact]
        public void Job11_Sound_CarTouchPlaysVoiceOverAndThemeMusic_SfxAndMuteButton()
        {
            // The locals are filled inside the builder lambda and are ready once Play has
            // returned.
            PlaymatCar car = null;
            TriggerableSFX sfx = null;
            MuteButton mute = null;
            Stage.Play(() =>
            {
                Stage.Playmat();
                // One theme track is set up, for the car named "Muck", and playmat_theme is the
                // clip to go back to.
                Stage.Add<PlaymatCarThemeMusicController>(Stage.Go("Music"),
                    "musicTracks", new[] { new PlaymatCarThemeMusic { carName = "Muck", clip = Stage.Res<AudioClip>("Audio/Music/theme_muck") } },
                    "originClip", Stage.Res<AudioClip>("Audio/Music/playmat_theme"));
                car = Stage.Car("Muck", Vector3.zero);
                sfx = Stage.Add<TriggerableSFX>(Stage.Go("Fish"), "clip", Stage.Res<AudioClip>("Audio/SFX/sfx_pop"));
                var button = Stage.Go("Mute");
                mute = Stage.Add<MuteButton>(button, "buttonImage", button.AddComponent<Image>());
            });

            // Holding the car should start its activation voice-over and its own theme looping on
            // BG. Letting go should bring back the playmat theme.
            Stage.Touch(car.transform.position + Vector3.up, TouchPhase.Began);
            Assert.Single(World.Saw(Stage.Vo("muck_activation_bob_1")));
            Assert.Single(World.Saw("audio: theme_muck on BG (loop)"));
            Stage.Touch(car.transform.position + Vector3.up, TouchPhase.Ended);
            Assert.Single(World.Saw("audio: playmat_theme on BG (loop)"));

            // OnTrigger is called directly with no trigger, so only the sound path is exercised.
            sfx.OnTrigger(null);
            Assert.Single(World.Saw("audio: sfx_pop on SFX"));
            // The first OnTouch mutes, so the next pop is reported as muted. The second OnTouch
            // unmutes, which the fact checks through the listener volume going back to 1.
            mute.OnTouch();
            sfx.OnTrigger(null);
            Assert.Single(World.Saw("audio: sfx_pop on SFX (muted)"));
            mute.OnTouch();
            Assert.Equal(1f, AudioListener.volume);
        }

        [Fact]
        public void Job11_EngineAudio_IdleSelfDriveAndParkedVolumes()
        {
            PlaymatCar car = null;
            Stage.Play(() =>
            {
                Stage.Playmat();
                var parking = Stage.Go("Parking");
                parking.tag = "Parking";
                // The parking trigger is 8×8 and centred on the origin where the car starts,
                // reaching 4 along each axis. The car begins inside it.
                Stage.Add<BoxCollider>(parking, "size", new Vector3(8, 2, 8), "isTrigger", true);
                car = Stage.Car("Muck", Vector3.zero);
            });
            // The car's engine sound is the AudioSource on the car itself.
            AudioSource engine = car.GetComponent<AudioSource>();

            // The expected sequence is idle at full volume, then near silence once the tap has
            // parked the car, then half volume while it drives. The destination (0, 0, 40) lies
            // well past the trigger's edge at z = 4, so after three seconds the car has left the
            // parking area.
            Engine.Run(2);
            Assert.Equal(1f, engine.volume);
            Stage.Tap(car);
            Engine.Run(2);
            Assert.True(car.IsParked);
            Assert.InRange(engine.volume, 0f, 0.02f);
            car.SetDestination(new Vector3(0, 0, 40));
            Engine.Run(3);
            Assert.False(car.IsParked);
            Assert.Equal(0.5f, engine.volume);
        }

        [Fact]
        public void Job11_CollisionHorn_IdleCarHonksDraggedCarSaysItsLine()
        {
            PlaymatCar muck = null, scoop = null;
            Stage.Play(() =>
            {
                Stage.Playmat();
                // The two cars start 12 apart on the x axis.
                muck = Stage.Car("Muck", new Vector3(-6, 0, 0));
                scoop = Stage.Car("Scoop", new Vector3(6, 0, 0));
            });
            // Muck is held and never let go during the fact. Clearing the reports afterwards drops
            // the activation voice-over, so each Assert.Single counts only what the collision
            // produces.
            Stage.Touch(muck.transform.position + Vector3.up, TouchPhase.Began);
            World.Reports.Clear();

            // Warp moves the agent straight to x = 4, two units from Scoop at x = 6, without
            // driving there. The fact expects the held car to say its collision line and the horn
            // to sound on the Bumper channel.
            muck.GetComponent<NavMeshAgent>().Warp(new Vector3(4, 0, 0));
            Engine.Run(2);
            Assert.Single(World.Saw(Stage.Vo("muck_collision_bob_1")));
            Assert.Single(World.Saw("audio: horn on Bumper"));
        }

        [Fact]
        public void Job12_HornButton_SwapsSpriteSoundsStartMiddleEndAndHidesAfterRelease()
        {
            PlaymatCar car = null;
            HornButton horn = null;
            Stage.Play(() =>
            {
                Stage.Playmat();
                var button = Stage.Go("HornButton");
                // The image and animator are added to the same object as the button. The fact
                // reads them back through GetComponent.
                horn = Stage.Add<HornButton>(button, "hornButtonImage", button.AddComponent<Image>(), "hornButtonAnimator", button.AddComponent<Animator>());
                car = Stage.Car("Muck", Vector3.zero);
            });
            var animator = horn.GetComponent<Animator>();
            var image = horn.GetComponent<Image>();
            // The button starts hidden.
            Assert.True(animator.GetBool("Hide"));

            // The horn sprite is not set at once when the car is touched. It is expected within
            // 0.3 s, along with the Show bool.
            Stage.Touch(car.transform.position + Vector3.up, TouchPhase.Began);
            Assert.Null(image.sprite);
            Engine.Run(0.3f);
            Assert.Equal("horn_muck", image.sprite.name);
            Assert.True(animator.GetBool("Show"));

            // Pressing plays horn_start. After the start clip's length plus 0.1 s, horn_middle
            // should be looping. Releasing should play horn_end.
            horn.HornPressed();
            Assert.Single(World.Saw("audio: horn_start on Cars"));
            Engine.Run(Stage.Res<AudioClip>("Audio/Horn/horn_start").length + 0.1f);
            Assert.Single(World.Saw("audio: horn_middle on Cars (loop)"));
            horn.HornReleased();
            Assert.Single(World.Saw("audio: horn_end on Cars"));

            // The animator's own states clear its bools; the hide countdown starts when the car is let go.
            animator.SetBool("Hide", false);
            // After the car is released, the countdown has not ended at 4.5 s.
            Stage.Touch(car.transform.position + Vector3.up, TouchPhase.Ended);
            Engine.Run(4.5f);
            Assert.False(animator.GetBool("Hide"));

            // The same car touched again and held: the button stays, horn used or not, until it is let go.
            Stage.Touch(car.transform.position + Vector3.up, TouchPhase.Began);
            horn.HornPressed();
            horn.HornReleased();
            Engine.Run(6f);
            Assert.False(animator.GetBool("Hide"));
            // After this second release, Hide is still false at 4.5 s and true by 5.5 s, so the
            // countdown ends between those two times.
            Stage.Touch(car.transform.position + Vector3.up, TouchPhase.Ended);
            Engine.Run(4.5f);
            Assert.False(animator.GetBool("Hide"));
            Engine.Run(1f);
            Assert.True(animator.GetBool("Hide"));
        }

        [Fact]
        public void Job13_TappedProps_FlagSpinnerOscillationAndMallBagMove()
        {
            Transform flag = null, wheel = null, sign = null, bag = null, content = null;
            GameObject flagProp = null, funProp = null;
            Stage.Play(() =>
            {
                Stage.Playmat();
                // The flag starts 5 up the pole, and moveAmount 4 over moveTime 1 moves it between
                // local y = 5 and y = 1.
                flagProp = Stage.Prop("FlagPole", new Vector3(-8, 1, 0), go =>
                {
                    flag = Stage.Go("Flag", go).transform;
                    flag.localPosition = new Vector3(0, 5, 0);
                    return new TriggerableComponent[] { Stage.Add<FlagPole>(go, "flag", flag, "moveAmount", 4f, "moveTime", 1f) };
                });
                funProp = Stage.Prop("Fair", new Vector3(8, 1, 0), go =>
                {
                    wheel = Stage.Go("Wheel", go).transform;
                    sign = Stage.Go("Sign", go).transform;
                    bag = Stage.Go("Bag", go).transform;
                    content = Stage.Go("Content", bag.gameObject).transform;
                    // The three components share a single trigger on the Fair prop, so one touch
                    // starts the spinner, the oscillating sign and the bag together.
                    return new TriggerableComponent[]
                    {
                        Stage.Add<Spinner>(go, "objToSpin", wheel, "speed", 5f, "moveTime", 2f, "slowDownAmount", 0.5f),
                        Stage.Add<TriggerableOscillationBehaviour>(go, "objToMove", sign.gameObject, "oscillationSize", new Vector3(0, 1, 0), "cycles", 1f, "duration", 1f),
                        Stage.Add<MallBag>(go, "objToBounce", bag, "objHeight", 1f, "speed", 10f, "scaleAmount", 0.5f, "moveTime", 1f,
                            "content", content.gameObject, "minContentY", 0f, "maxContentY", 1f, "minContentScale", 0.2f, "refillTime", 1f),
                    };
                });
            });

            // Half a second into the first tap, the flag is expected to be about halfway down,
            // between 2.5 and 3.5.
            Stage.Touch(flagProp.transform.position, TouchPhase.Began);
            Engine.Run(0.5f);
            Assert.InRange(flag.localPosition.y, 2.5f, 3.5f);
            Stage.Touch(flagProp.transform.position, TouchPhase.Ended);
            // Each Touch call takes one frame of its own. After the second tap and one more second
            // the flag is fully down at 1, and after the third tap and 1.2 s it is back at 5.
            Stage.Touch(flagProp.transform.position, TouchPhase.Began);
            Engine.Run(1f);
            Assert.Equal(1f, flag.localPosition.y, 3);
            Stage.Touch(flagProp.transform.position, TouchPhase.Ended);
            Stage.Touch(flagProp.transform.position, TouchPhase.Began);
            Engine.Run(1.2f);
            Assert.Equal(5f, flag.localPosition.y, 3);

            // A quarter second in, the wheel has turned and the bag's scale has changed. The sign,
            // moving one cycle of size 1 over one second, sits between 0.9 and 1, and the bag's
            // content has dropped to between 0.01 and 0.5.
            Stage.Touch(funProp.transform.position, TouchPhase.Began);
            Engine.Run(0.25f);
            Assert.NotEqual(0f, wheel.localEulerAngles.y);
            Assert.InRange(sign.localPosition.y, 0.9f, 1f);
            Assert.NotEqual(1f, bag.localScale.y);
            Assert.InRange(content.localPosition.y, 0.01f, 0.5f);
            // After 2.25 s the wheel is expected to have stopped, since its angle does not change
            // over the next half second. By then the sign has returned to zero and the content has
            // refilled to between 0.9 and 1.
            Engine.Run(2f);
            float turned = wheel.localEulerAngles.y;
            Engine.Run(0.5f);
            Assert.Equal(turned, wheel.localEulerAngles.y);
            Assert.Equal(Vector3.zero, sign.localPosition);
            Assert.InRange(content.localPosition.y, 0.9f, 1f);
        }

        [Fact]
        public void Job13_EventTrigger_ShowsObjectForTime()
        {
            GameObject balloon = null;
            Stage.Play(() =>
            {
                Stage.Playmat();
                var go = Stage.Go("BalloonStand");
                balloon = Stage.Go("Balloon", go);
                // The trigger listens for one event type, BuildingComplete.
                var trigger = Stage.Add<EventTrigger>(go, "eventsToListenFor", new System.Collections.Generic.List<EventString> { new EventString { type = "BuildingComplete" } });
                Stage.Add<TriggerableComponents>(go, "trigger", trigger, "triggerableComponents", new TriggerableComponent[]
                {
                    Stage.Add<ActivateObjectForTime>(go, "toActivate", new[] { balloon }, "deactivateAfterSeconds", 2f, "doNotTriggerIfActive", true),
                });
            });
            // The balloon, though made active, is expected to be inactive after Play's frame.
            Assert.False(balloon.activeSelf);

            EventDispatcher.Instance.SendEvent("BuildingComplete");
            Assert.True(balloon.activeSelf);
            // The second event comes at 1.5 s, while the balloon is still shown. With
            // doNotTriggerIfActive, the two-second timer is not restarted, so the balloon is
            // hidden by 2.2 s. A restarted timer would keep it up until 3.5 s.
            Engine.Run(1.5f);
            EventDispatcher.Instance.SendEvent("BuildingComplete");
            Engine.Run(0.7f);
            Assert.False(balloon.activeSelf);

            // Once its triggerable is destroyed, the trigger that stays shows nothing.
            UnityEngine.Object.Destroy(balloon.transform.parent.GetComponent<TriggerableComponents>());
            // Destroy takes effect at the end of a frame, so one frame is run before the event is
            // sent again.
            Engine.Step(Stage.Dt);
            EventDispatcher.Instance.SendEvent("BuildingComplete");
            Assert.False(balloon.activeSelf);
        }

        [Fact]
        public void Job13_EnterCollisionTrigger_CarDrivingInSendsTriggerableEvent()
        {
            PlaymatCar car = null;
            var heard = new System.Collections.Generic.List<object>();
            Stage.Play(() =>
            {
                Stage.Playmat();
                var station = Stage.Go("Station");
                // The station is a 4×4 box centred at z = 12, reaching from z = 10 to 14, and it
                // accepts only PlaymatCar.
                station.transform.position = new Vector3(0, 0, 12);
                Stage.Add<BoxCollider>(station, "size", new Vector3(4, 2, 4));
                var trigger = Stage.Add<EnterCollisionTrigger>(station, "allowedTypes", new[] { "PlaymatCar" });
                Stage.Add<TriggerableEvent>(station, "triggerElements", new System.Collections.Generic.List<TriggerableCustomEvent>
                {
                    new TriggerableCustomEvent { trigger = trigger, event_type = "CarAtStation", parameterType = ParameterType.STRING, params_str = "station" },
                });
                car = Stage.Car("Muck", Vector3.zero);
            });
            // The listener is added after Play, so only events from the drive below are collected.
            EventDispatcher.Instance.AddListener("CarAtStation", heard.Add);

            car.SetDestination(new Vector3(0, 0, 12));
            Engine.Run(4f);
            // Exactly one event, carrying the string "station", is expected from a car that drives
            // in and stays. Staying inside does not send it again.
            Assert.Equal(new object[] { "station" }, heard);
        }

        [Fact]
        public void Job13_Helicopter_TakesOffAndResetsOnlyWhenItsPadIsOffScreen()
        {
            Helicopter helicopter = null;
            Transform pad = null;
            Stage.Play(() =>
            {
                Stage.Playmat();
                // The prop is centred at (0, 1, 0), so a touch at Vector3.up lands on its middle.
                Stage.Prop("Helicopter", new Vector3(0, 1, 0), go =>
                {
                    pad = Stage.Go("Pad", go).transform;
                    var model = Stage.Go("Model", go);
                    // The pad is the startTransform, and it is whether this point is on screen
                    // that decides if the helicopter may reset. The helicopter checks every
                    // resetCheckTime second, after resetTime 3.
                    helicopter = Stage.Add<Helicopter>(go, "animator", model.AddComponent<Animator>(), "startTransform", pad, "resetTime", 3f, "resetCheckTime", 1f);
                    return new TriggerableComponent[] { helicopter };
                });
            });
            var animator = helicopter.GetComponentInChildren<Animator>();

            // These are two taps, but the history holds a single TakeOff: the second tap, made
            // while the helicopter is flying, adds nothing.
            Stage.Touch(Vector3.up, TouchPhase.Began);
            Stage.Touch(Vector3.up, TouchPhase.Ended);
            Stage.Touch(Vector3.up, TouchPhase.Began);
            Assert.Equal(new[] { "TakeOff" }, animator.history);
            // Four seconds is past resetTime, but the pad is still in view, so no Reset is
            // expected.
            Engine.Run(4f);
            Assert.Equal(new[] { "TakeOff" }, animator.history);
            // Moving the camera to x = 200 takes the pad out of view. Within 1.1 s, at least one
            // check runs and records Reset.
            Camera.main.transform.position = new Vector3(200, 30, -20);
            Engine.Run(1.1f);
            Assert.Equal(new[] { "TakeOff", "Reset" }, animator.history);
        }

        [Fact]
        public void Job13_Fish_TapMakesItJumpWithSplashAndSfx()
        {
            Transform fish = null;
            GameObject splash = null, reflection = null;
            Stage.Play(() =>
            {
                Stage.Playmat();
                // The pond prop is at the origin, so the touch at Vector3.zero hits it.
                Stage.Prop("Pond", new Vector3(0, 0, 0), go =>
                {
                    var mover = Stage.Go("Mover", go);
                    fish = Stage.Go("Fish", mover).transform;
                    reflection = Stage.Go("ReflectionContainer", go);
                    splash = Stage.Go("Splash", go);
                    return new TriggerableComponent[]
                    {
                        Stage.Add<FishAnimationScript>(go, "fish", fish.gameObject, "fishMoveContainer", mover.transform,
                            "fishReflectionContainer", reflection.transform, "fishReflection", Stage.Go("Reflection", reflection).transform,
                            "splashParticles", splash, "dripParticles", Stage.Go("Drips", go), "turnSeconds", 0.5f, "jumpPower", 0.3f,
                            "fishSound", Stage.Res<AudioClip>("Audio/SFX/sfx_fish")),
                    };
                });
            });
            Assert.False(splash.activeSelf);

            Stage.Touch(Vector3.zero, TouchPhase.Began);
            float highest = 0f;
            // The loop reads the fish's height first and then steps. The first read comes before
            // any jump frame and the last comes after the 89th step, for 90 readings in all.
            for (int frame = 0; frame < 90; frame++, Engine.Step(Stage.Dt)) highest = Math.Max(highest, fish.localPosition.y);
            Assert.Single(World.Saw("audio: sfx_fish on SFX"));
            Assert.True(splash.activeSelf);
            Assert.True(highest > 0.5f);
            // By the end of the three seconds the jump is over: the fish is back at height 0 and
            // the reflection container is hidden.
            Assert.Equal(0f, fish.localPosition.y);
            Assert.False(reflection.activeSelf);
        }

        [Fact]
        public void Job14_SceneFlow_SplashMenuPlaymatAndHomeThroughTheHeldLoad()
        {
            // The splash scene is expected to hand over to MainMenu between 1.9 and 2.1 s. The
            // play button appears a further 1.6 s later, with the menu theme looping.
            Stage.Start("Splash");
            Engine.Run(1.9f);
            Assert.Empty(World.Saw("scene: MainMenu"));
            Engine.Run(0.2f);
            Assert.Single(World.Saw("scene: MainMenu"));
            Assert.False(Stage.Find("PlayButton").activeSelf);
            Engine.Run(1.6f);
            Assert.True(Stage.Find("PlayButton").activeSelf);
            Assert.Single(World.Saw("audio: playmat_theme on MainMenu (loop)"));

            // Playmat is expected to load between 0.8 and 1.1 s after the press, and the
            // game-start voice-over plays with it.
            Stage.Press("PlayButton");
            Engine.Run(0.8f);
            Assert.Empty(World.Saw("scene: Playmat"));
            Engine.Run(0.3f);
            Assert.Single(World.Saw("scene: Playmat"));
            Assert.Single(World.Saw(Stage.Vo("all_game_start_bob_1")));

            bool sceneTimerFired = false, persistentTimerFired = false;
            // Two two-second timeouts are set, the second with true as its third argument. Across
            // the trip home, only that second one is expected to fire.
            Evdalor.DUCK.Utils.Timer.SetTimeout(2f, () => sceneTimerFired = true);
            Evdalor.DUCK.Utils.Timer.SetTimeout(2f, () => persistentTimerFired = true, true);
            Stage.Press("HomeButton");
            Engine.Run(0.2f);
            // The count is 2 because World.Saw still holds the report of the first menu load.
            Assert.Equal(2, World.Saw("scene: MainMenu").Count);
            Engine.Run(2f);
            Assert.False(sceneTimerFired);
            Assert.True(persistentTimerFired);

            // A load that launches when loaded ends once.
            var ended = CoreJobTests.Listen("SceneLoadEnded");
            var loader = Stage.Go("Loader").AddComponent<Assets.Scripts.Core.Scene.LoadSceneAsync>();
            // One frame runs between adding the loader and using it, so it has had its first
            // frame.
            Engine.Step(Stage.Dt);
            loader.LoadScene("MainMenu", true);
            Engine.Run(0.2f);
            // A single SceneLoadEnded is expected for one load started with true as its second
            // argument.
            Assert.Single(ended);
        }

        [Fact]
        public void Job18_ParentsArea_GateThenEulaPrivacyAndExitAd()
        {
            Stage.Start("MainMenu");
            Engine.Run(1.6f);
            Button forParents = Stage.Find("ForParentsButton").GetComponent<Button>();

            // While the gate is open, the For Parents button is not interactable and the listener
            // volume is 0.
            Stage.Press("ForParentsButton");
            Assert.False(forParents.interactable);
            Assert.Equal(0f, AudioListener.volume);
            // A birth year thirty years back passes the gate: the year text turns green, and after
            // 1.1 s the gate is gone and the parents' zone is open.
            Stage.TypeYear(DateTime.Now.Year - 30);
            Assert.Equal(Color.green, Stage.Find("YearText").GetComponent<Text>().color);
            Engine.Run(1.1f);
            Assert.Null(Stage.Find("ParentGate(Clone)"));
            Assert.True(Stage.Find("ParentZone").activeSelf);
            Assert.True(forParents.interactable);
            // With the zone open, the play button is expected to be disabled.
            Assert.False(Stage.Find("PlayButton").GetComponent<Button>().interactable);

            Stage.Press("PrivacySummaryButton");
            Stage.Press("PrivacyFullButton");
            // The two privacy buttons open their localised URLs in press order, and the first one
            // must start with "http".
            Assert.Equal(new[] { "url: " + LocalisationController.GetLocalisedText("privacy_url_summary"), "url: " + LocalisationController.GetLocalisedText("privacy_url_full") }, World.Saw("url: "));
            Assert.StartsWith("url: http", World.Saw("url: ")[0]);
            Stage.Press("EulaButton");
            Assert.True(Stage.Find("EulaGoogle").activeInHierarchy);
            // One press of Next reaches the page shown as "2/2".
            Stage.Press("EulaNextButton");
            Assert.Equal("2/2", Stage.Find("EulaPageNumber").GetComponent<Text>().text);
            Stage.Press("EulaCloseButton");
            Assert.False(Stage.Find("EULA").activeSelf);

            // Closing the zone shows the exit interstitial from the ad SDK and restores volume 1
            // and the play button.
            Stage.Press("ParentZoneCloseButton");
            Assert.Equal("BTBBC_EXIT_PARENT_PAGE", ChartboostSDK.Chartboost.VisibleInterstitial.Name);
            Assert.False(Stage.Find("ParentZone").activeSelf);
            Assert.Equal(1f, AudioListener.volume);
            Assert.True(Stage.Find("PlayButton").GetComponent<Button>().interactable);
        }

        [Fact]
        public void Job18_AdClick_WaitsForTheBirthYearGate()
        {
            Stage.Start("MainMenu");
            Engine.Run(1.6f);
            // An interstitial is shown at the location named "Default".
            ChartboostSDK.Chartboost.showInterstitial(ChartboostSDK.CBLocation.locationFromName("Default"));

            // The click is held back: the gate opens and no click counts as completed until a
            // valid year is typed and 1.1 s has passed.
            ChartboostSDK.Chartboost.SimulateClick();
            Assert.NotNull(Stage.Find("ParentGate(Clone)"));
            Assert.Null(ChartboostSDK.Chartboost.LastClickCompleted);
            Stage.TypeYear(DateTime.Now.Year - 40);
            Engine.Run(1.1f);
            Assert.Equal("Default", ChartboostSDK.Chartboost.LastClickCompleted.Name);
            Assert.Null(Stage.Find("ParentGate(Clone)"));
        }

        [Fact]
        public void Job19_BackButton_QuitPopupInMenuHomeInPlaymat()
        {
            Stage.Start("MainMenu");
            Engine.Run(1.6f);

            // Each Escape is sent as a key-up. The first opens the quit popup, and a second one
            // within 0.1 s closes it.
            Engine.KeyUp(KeyCode.Escape);
            Engine.Step(Stage.Dt);
            Assert.NotNull(Stage.Find("QuitPopup(Clone)"));
            Engine.KeyUp(KeyCode.Escape);
            Engine.Run(0.1f);
            Assert.Null(Stage.Find("QuitPopup(Clone)"));
            // A third Escape opens the popup again. The popup is still there after Yes, because
            // QuitNoButton is found and pressed next.
            Engine.KeyUp(KeyCode.Escape);
            Engine.Step(Stage.Dt);
            Stage.Press("QuitYesButton");
            Assert.Single(World.Saw("quit"));

            Stage.Press("QuitNoButton");
            Stage.Press("PlayButton");
            Engine.Run(1.1f);
            Assert.Single(World.Saw("scene: Playmat"));
            // In the playmat, Escape goes home instead, which is the second MainMenu report.
            Engine.KeyUp(KeyCode.Escape);
            Engine.Run(0.1f);
            Assert.Equal(2, World.Saw("scene: MainMenu").Count);
        }

        [Fact]
        public void Job22_DebugMenuButton_ShowsMenuWhoseReloadSceneReloads()
        {
            Stage.Start("MainMenu");
            Engine.Step(Stage.Dt);
            // The debug button is an instantiated prefab, found by its "(Clone)" name after one
            // frame.
            GameObject debugButton = Stage.Find("DebugMenuButton(Clone)");

            debugButton.GetComponent<Button>().onClick.Invoke();
            Assert.NotNull(Stage.Find("DebugMenu"));
            Stage.Press("Reload Scene");
            Assert.Equal(2, World.Saw("scene: MainMenu").Count);
            Assert.Null(Stage.Find("DebugMenu"));
            // The button must survive the reload. The != test matters here, because Unity's
            // overloaded equality treats a destroyed object as null and Assert.NotNull would not
            // see that.
            Assert.True(debugButton != null);
        }

        [Fact]
        public void Job20_UiHelpers_FadeFpsLinkFollowerAndImageRandomizer()
        {
            BaseFadeableButton fade = null, shownOnStart = null;
            FPSCounter fps = null;
            LaunchExternalLink link = null;
            RectTransform follower = null;
            ImageRandomizer randomizer = null;
            Transform tracked = null;
            Stage.Play(() =>
            {
                Stage.Playmat();
                var canvas = Stage.Go("Canvas");
                canvas.AddComponent<RectTransform>().sizeDelta = new Vector2(1920, 1080);
                var button = Stage.Go("Fading", canvas);
                // fadeTime 0.5 and isHiddenOnStart make the object start inactive and fade fully
                // in or out in half a second.
                fade = Stage.Add<BaseFadeableButton>(button, "btnCanvasGroup", button.AddComponent<CanvasGroup>(), "fadeTime", 0.5f, "isHiddenOnStart", true);
                var shown = Stage.Go("Shown", canvas);
                shownOnStart = Stage.Add<BaseFadeableButton>(shown, "btnCanvasGroup", shown.AddComponent<CanvasGroup>(), "fadeTime", 0.5f);
                var counter = Stage.Go("Fps", canvas);
                Stage.Go("Label", counter).AddComponent<Text>();
                // The counter writes into the Text on its child Label and refreshes every half
                // second.
                fps = Stage.Add<FPSCounter>(counter, "refreshRate", 0.5f);
                link = Stage.Add<LaunchExternalLink>(Stage.Go("Link", canvas), "url", "https://example.com/more");
                tracked = Stage.Go("Tracked").transform;
                var label = Stage.Go("CarLabel", canvas);
                follower = label.AddComponent<RectTransform>();
                // The label follows the tracked object, which sits at the world origin, on a
                // 1920×1080 canvas.
                Stage.Add<WorldObjectFollowingUiComponent>(label, "objectToTrack", tracked.gameObject, "containingCanvas", canvas.AddComponent<Canvas>());
                var picture = Stage.Go("Picture", canvas);
                picture.AddComponent<Image>();
                // The two sprites are named a and b, so the randomizer's picks can be told apart
                // by name.
                randomizer = Stage.Add<ImageRandomizer>(picture, "sprites", new System.Collections.Generic.List<Sprite> { new Sprite("a"), new Sprite("b") });
            });
            CanvasGroup group = fade.GetComponent<CanvasGroup>();
            Assert.False(fade.gameObject.activeSelf);

            bool shown = false, hidden = false;
            // Show activates the object at once. A quarter second in, alpha is near half, and by
            // 0.55 s the callback has run and alpha is 1.
            fade.Show(() => shown = true);
            Engine.Run(0.25f);
            Assert.True(fade.gameObject.activeSelf);
            Assert.InRange(group.alpha, 0.4f, 0.6f);
            Engine.Run(0.3f);
            Assert.True(shown);
            Assert.Equal(1f, group.alpha);
            // Hide runs its callback and deactivates the object within 0.6 s.
            fade.Hide(() => hidden = true);
            Engine.Run(0.6f);
            Assert.True(hidden);
            Assert.False(fade.gameObject.activeSelf);
            // One not hidden on start stays shown until told to hide.
            Assert.True(shownOnStart.gameObject.activeSelf);
            Assert.Equal(1f, shownOnStart.GetComponent<CanvasGroup>().alpha);

            // The reading of 30 is the rate that Dt stands for.
            Assert.Equal("FPS: 30", fps.GetComponentInChildren<Text>().text);
            link.LaunchLink();
            Assert.Single(World.Saw("url: https://example.com/more"));
            Vector3 v = Camera.main.WorldToViewportPoint(tracked.position);
            // Viewport coordinates run from 0 to 1, and the canvas is centred: x maps to x*1920 −
            // 960 and y to y*1080 − 540. The viewport centre (0.5, 0.5) goes to (0, 0) and the
            // corner (1, 1) to (960, 540).
            Assert.Equal(new Vector2(v.x * 1920 - 960, v.y * 1080 - 540), follower.anchoredPosition);
            var seen = new System.Collections.Generic.HashSet<string>();
            // Each name is read before the next ChooseImage, so the first reading is the sprite
            // set during Play's frame. Across 40 readings both a and b must appear.
            for (int i = 0; i < 40; i++, randomizer.ChooseImage()) seen.Add(randomizer.GetComponent<Image>().sprite.name);
            Assert.Equal(new[] { "a", "b" }, seen.OrderBy(n => n));
        }

        [Fact]
        public void Job20_PlaymatPopupAutoHidesAndIndicatorHighlights()
        {
            Stage.Start("Playmat");
            Engine.Step(Stage.Dt);
            Animator popup = Stage.Find("BobSuccessPopup").GetComponent<Animator>();
            IndicatorHighlight indicator = Stage.Find("Indicator").GetComponent<IndicatorHighlight>();

            // MissionCompleted should show the popup with a pop sound, then hide it on its own
            // between 0 and 3.1 s later.
            EventDispatcher.Instance.SendEvent("MissionCompleted");
            Assert.Equal(new[] { "Show" }, popup.history);
            Assert.Single(World.Saw("audio: sfx_pop on BobSuccessPopup"));
            Engine.Run(3.1f);
            Assert.Equal(new[] { "Show", "Hide" }, popup.history);

            // Two calls in a row are made, but only one pop is expected.
            indicator.PlayCorrectSound();
            indicator.PlayCorrectSound();
            Assert.Single(World.Saw("audio: sfx_pop on Indicator"));
            indicator.Animate();
            Assert.True(indicator.GetComponent<Animation>().isPlaying);
            indicator.StopAnimation();
            Assert.False(indicator.GetComponent<Animation>().isPlaying);
        }

        [Fact]
        public void Job21_VisualBehaviours_FaceCameraRotateWaveSteerColourAndHide()
        {
            Transform board = null, indicator = null, spinner = null, axle = null;
            WaveUpdateComponent wave1 = null, wave2 = null;
            NavMeshAgent agent = null;
            CarColorRandomizer painted = null;
            PlaymatCar paintedCar = null;
            RendererVisibilityController visibility = null;
            var red = new Material { name = "Red" };
            var blue = new Material { name = "Blue" };
            Stage.Play(() =>
            {
                Stage.Playmat();
                board = Stage.Add<BillBoardLookAtCamera>(Stage.Go("Billboard")).transform;
                indicator = Stage.Add<CarIndicatorLookAtCamera>(Stage.Go("CarIndicator")).transform;
                // The indicator starts at x = −15, z = −64.3, in line with the camera's z of −20
                // plus the existing comment's 44.3.
                indicator.position = new Vector3(-15, 0, -64.3f);
                spinner = Stage.Add<ContinuousRotationBehaviour>(Stage.Go("Windmill"), "rotationSpeed", new Vector3(0, 90, 0)).transform;
                var waves = Stage.Go("Waves");
                wave1 = Stage.Add<WaveUpdateComponent>(Stage.Go("Wave1", waves));
                wave2 = Stage.Add<WaveUpdateComponent>(Stage.Go("Wave2", waves));
                foreach (var w in new[] { wave1, wave2 }) // wave materials start unseen: a wave not yet shown keeps alpha 0
                    w.GetComponent<Renderer>().sharedMaterial = new Material { name = "Wave", color = new Color(1, 1, 1, 0) };
                Stage.Add<WavePairAnimatorScript>(waves, "moveAmount", 0.5f, "speed", 2f, "wave1", wave1, "wave2", wave2, "maxAlpha", 0.8f);
                var digger = Stage.Go("Digger");
                // The agent drives along +x toward (20, 0, 0) at speed 1, and the wheel controller
                // reads it to steer the front axle.
                agent = Stage.Add<NavMeshAgent>(digger, "speed", 1f);
                axle = Stage.Go("FrontAxle", digger).transform;
                Stage.Add<WheelAxisController>(digger, "frontAxel", axle, "agent", agent, "maxTurnAngle", 5f);
                // The painted car is created inactive. It only receives the horn sprite that
                // matches the paint chosen for it.
                paintedCar = Stage.Add<PlaymatCar>(Stage.Go("PaintedCar", null, false));
                var body = Stage.Go("Body");
                // The body has two material slots, and only index 1, the paint, is swapped.
                Stage.Add<MeshRenderer>(body).sharedMaterials = new[] { new Material { name = "Trim" }, new Material { name = "Paint" } };
                painted = Stage.Add<CarColorRandomizer>(body, "materials", new System.Collections.Generic.List<Material> { red, blue }, "targetMaterialIndex", 1,
                    "hornSprites", new System.Collections.Generic.List<Sprite> { new Sprite("horn_red"), new Sprite("horn_blue") }, "car", paintedCar);
                visibility = Stage.Add<RendererVisibilityController>(Stage.Go("House"), "renderers", new Renderer[] { body.GetComponent<MeshRenderer>() });
            });
            Transform cam = Camera.main.transform;

            agent.SetDestination(new Vector3(20, 0, 0));
            Engine.Run(1f);
            Assert.True(Vector3.Dot(board.forward, cam.forward) > 0.9999f);
            Assert.True(Vector3.Dot(indicator.forward, cam.forward) > 0.9999f);
            // Camera 44.3 ahead (ratio 1): no z shift; the x shift is measured from where it stands, so it settles at 15k/(1+k).
            float k = 7.98f / 60f;
            // k is about 0.133, so 15k/(1+k) is about 1.76 and x settles near −13.24. The vectors
            // are compared as strings, so only the digits that ToString prints must match.
            Assert.Equal(new Vector3(-15 + 15 * k / (1 + k), 0, -64.3f).ToString(), indicator.position.ToString());
            // The windmill turns 90 degrees a second, so its yaw should equal 90 times the elapsed
            // game time to one decimal.
            Assert.Equal(90f * Time.time, spinner.localEulerAngles.y, 1);
            Assert.InRange(wave2.transform.localPosition.z, 0f, 1f);
            // The waves have faded in from alpha 0, but neither goes above maxAlpha 0.8.
            Assert.True(wave1.GetComponent<Renderer>().material.color.a <= 0.8f && wave2.GetComponent<Renderer>().material.color.a <= 0.8f);
            // The axle ends up facing +x, the direction the agent drove.
            Assert.True(Vector3.Dot(axle.forward, Vector3.right) > 0.99f);

            string paint = painted.GetComponent<MeshRenderer>().materials[1].name;
            // Unity names an instanced material after its source with a suffix added, so
            // StartsWith and Split(' ')[0] compare only the base name. Red goes with horn_red and
            // any other paint with horn_blue.
            Assert.Equal(paint.StartsWith("Red") ? "horn_red" : "horn_blue", paintedCar.hornSprite.name);
            Assert.Equal("Trim", painted.GetComponent<MeshRenderer>().materials[0].name.Split(' ')[0]);
            // The visibility controller switches the body's renderer off and on again even though
            // it lives on the House object.
            visibility.DisableRenderers();
            Assert.False(painted.GetComponent<MeshRenderer>().enabled);
            visibility.EnableRenderers();
            Assert.True(painted.GetComponent<MeshRenderer>().enabled);
        }
    }
}
