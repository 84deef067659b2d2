/*
 * Checks the core rules of the event dispatcher, timers, data storage, touch triggers,
 * touchable-object observer, touch input limit and localisation by driving the game's singletons
 * and asserting on what they report. Most tests begin with World.Reset or StartScene, then read
 * each singleton through its Instance property, so they see a freshly reset world. The scene,
 * finger and listener helpers come from CoreJobTests through the static import. The localisation
 * test sets language environment variables and the UI culture, then reads the result by reflection
 * from a copy of the game assembly loaded into a collectible load context. It restores those
 * settings and waits for that context to unload before returning.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.Loader;
using Assets.Scripts;
using Assets.Scripts.Core.Events;
using Assets.Scripts.Core.Input;
using Assets.Scripts.Core.TouchableObjects;
using Assets.Scripts.Core.TouchableObjects.NavMesh;
using Assets.Scripts.Core.TriggerSystem.Triggers;
using Evdalor.DUCK.Utils;
using Scripts.Core.Helpers;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;
using static Playmat.Tests.CoreJobTests;

namespace Playmat.Tests
{
    /// <summary>The rules that jobs 1-5, 16, 17 and 24 rest on.</summary>
    public class CoreRuleTests
    {
        [Fact]
        public void EventDispatcher_RemovalDuringASendTakesEffectAtTheNextSend()
        {
            World.Reset();
            EventDispatcher dispatcher = EventDispatcher.Instance;
            var calls = new List<string>();
            Action<object> second = p => calls.Add("second");
            // The variable is declared before it is assigned so the lambda can refer to itself
            // when it removes itself.
            Action<object> first = null;
            first = p =>
            {
                calls.Add("first");
                dispatcher.RemoveListener("E", first);
                dispatcher.RemoveListener("E", second);
            };
            dispatcher.AddListener("E", first);
            dispatcher.AddListener("E", second);
            // Adding second twice still yields a single call per send, as the call list below
            // shows.
            dispatcher.AddListener("E", second);

            // During this send first removes both listeners, yet second still runs, because
            // removal is deferred until the next send.
            Assert.True(dispatcher.SendEvent("E"));
            Assert.Equal(new[] { "first", "second" }, calls);
            // The removal is still pending here, so second is still reported; the next send
            // applies it, finds no listeners and returns false without adding to the list.
            Assert.True(dispatcher.ListenerExists("E", second));
            Assert.False(dispatcher.SendEvent("E"));
            Assert.Equal(2, calls.Count);
            Assert.False(dispatcher.ListenerExists("E", second));

            // Removed and added again before the next send: it stays.
            dispatcher.AddListener("G", second);
            // A removal followed by an add before any send cancels out, so the send to G calls
            // second and the count becomes 3.
            dispatcher.RemoveListener("G", second);
            dispatcher.AddListener("G", second);
            Assert.True(dispatcher.SendEvent("G"));
            Assert.Equal(3, calls.Count);

            // RemoveEvent is at once.
            dispatcher.AddListener("F", second);
            // Unlike RemoveListener, RemoveEvent applies at once, so neither the event nor its
            // listener survives to the send.
            dispatcher.RemoveEvent("F");
            Assert.False(dispatcher.EventExists("F"));
            Assert.False(dispatcher.SendEvent("F"));
            Assert.Equal(3, calls.Count);
        }

        [Fact]
        public void Timer_LoopCountsSpeedPauseErrorsAndSceneCleanUp()
        {
            StartScene();
            // The empty scene named "other" is loaded later to check which timers survive a scene
            // change.
            Engine.RegisterScene("other", () => { });

            var bad = new Timer();
            // A null callback, a zero duration or a zero speed throws; a second Start on a running
            // timer throws a plain Exception, and Stop then leaves it idle.
            Assert.Throws<ArgumentNullException>(() => bad.Start(1f, null));
            Assert.Throws<ArgumentException>(() => bad.Start(0f, () => { }));
            Assert.Throws<ArgumentException>(() => bad.SetSpeed(0f));
            bad.Start(1f, () => { });
            Assert.Throws<Exception>(() => bad.Start(1f, () => { }));
            bad.Stop();

            // Three loops: the callback three times, OnRestart after the first two; -1 loops until stopped.
            int ends = 0, forever = 0;
            var restarts = new List<int>();
            var three = new Timer();
            three.OnRestart += restarts.Add;
            // With 0.2 s loops, three ends take 0.6 s; OnRestart receives the loop numbers 1 and
            // 2. The endless timer fires about 2.1 / 0.2 = 10 times, and the range allows for
            // frame rounding.
            three.SetLoopCountEnd(3);
            three.Start(0.2f, () => ends++);
            var endless = new Timer();
            endless.SetLoopCountEnd(-1);
            endless.Start(0.2f, () => forever++);
            Engine.Run(2.1f);
            Assert.Equal(3, ends);
            Assert.Equal(new[] { 1, 2 }, restarts);
            Assert.InRange(forever, 9, 11);
            endless.Stop();
            // After Stop, a further second of running adds no calls.
            Engine.Run(1f);
            Assert.InRange(forever, 9, 11);

            // Speed 2 halves the time, Continue on a running timer changes nothing; a paused timer waits.
            int fast = 0, paused = 0;
            var quick = new Timer();
            // At speed 2 a 1 s timer ends after 0.5 s, so nothing has fired at 0.3 s and one call
            // has happened by 0.6 s.
            quick.SetSpeed(2f);
            quick.Start(1f, () => fast++);
            quick.Continue();
            Timer waiting = Timer.SetTimeout(0.5f, () => paused++);
            Engine.Run(0.3f);
            Assert.Equal(0, fast);
            // The 0.5 s timeout has run 0.3 s; paused, it gains nothing over the next 0.3 s, and
            // it fires only after Continue adds another 0.3 s.
            waiting.Pause();
            Engine.Run(0.3f);
            Assert.Equal(1, fast);
            Assert.Equal(0, paused);
            waiting.Continue();
            Engine.Run(0.3f);
            Assert.Equal(1, paused);

            // A scene change stops the timers that are not persistent.
            int kept = 0, dropped = 0;
            // The third argument marks the timer persistent, so it still fires after the scene
            // load below while the other does not.
            Timer.SetTimeout(0.5f, () => kept++, true);
            Timer.SetTimeout(0.5f, () => dropped++);
            SceneManager.LoadScene("other");
            Engine.Run(1f);
            Assert.Equal(1, kept);
            Assert.Equal(0, dropped);
            // No exception report may have been logged during any of these runs.
            Assert.DoesNotContain(World.Reports, r => r.StartsWith("exception"));
        }

        [Fact]
        public void DataStorage_FilesByStoredTypeAndSavesOnlyFlaggedValues()
        {
            // A GUID in the name gives each run its own file; the finally block deletes it even
            // when an assertion fails.
            string file = Path.Combine(Path.GetTempPath(), "playmat-ta-" + Guid.NewGuid().ToString("N") + ".json");
            try
            {
                World.Reset();
                DataStorageManager store = DataStorageManager.Instance;
                // A flagged value stored before any file is set creates no file, yet it is written
                // once a file is loaded, as the "early" check after the reload shows.
                store.UpdateValue("early", "before load", true);
                Assert.False(File.Exists(file));
                store.LoadFromDisk(file);

                // Filed by the value's own type, whatever the type argument said.
                store.UpdateValue<object>("k", 5, true);
                store.UpdateValue("k", "five");
                Assert.Equal(5, store.GetObject<int>("k"));
                Assert.Equal("five", store.GetObject<string>("k"));
                Assert.Null(store.GetObject<object>("k"));
                Assert.False(store.ObjectExists<object>("k"));
                // A null value is not stored; the empty-key call only has to complete without
                // throwing.
                store.UpdateValue<string>("nothing", null, true);
                store.UpdateValue("", "no key", true);
                Assert.False(store.ObjectExists<string>("nothing"));

                // A later update without the flag takes a value off the file; removing a saved one rewrites it.
                store.UpdateValue("flag", true, true);
                // The reload below confirms that both "flag" and "gone" are missing from the file.
                store.UpdateValue("flag", false);
                store.UpdateValue("gone", 1.5, true);
                store.RemoveObject<double>("gone");

                // With auto save off, a flagged value reaches the file only on SaveToDisk.
                store.DisableAutoSave();
                store.UpdateValue("late", 7L, true);
                // A new instance loads the file and finds no "late", proving nothing was written;
                // the earlier store reference still holds the value and writes it on SaveToDisk.
                World.Reset();
                DataStorageManager.Instance.LoadFromDisk(file);
                Assert.False(DataStorageManager.Instance.ObjectExists<long>("late"));
                store.SaveToDisk();

                World.Reset();
                store = DataStorageManager.Instance;
                store.LoadFromDisk(file);
                // A second load on the same instance only logs the warning; the values asserted
                // next come from the first file.
                store.LoadFromDisk(Path.Combine(Path.GetTempPath(), "other.json"));
                Assert.Single(World.Saw("warning: Already Loaded from disk"));
                Assert.Equal(5, store.GetObject<int>("k"));
                Assert.Equal("before load", store.GetObject<string>("early"));
                Assert.Equal(7L, store.GetObject<long>("late"));
                // The string "k" was stored without the flag, so only the int "k" reaches the
                // file.
                Assert.False(store.ObjectExists<string>("k"));
                Assert.False(store.ObjectExists<bool>("flag"));
                Assert.False(store.ObjectExists<double>("gone"));

                // A key saved under two types is written once; a save that fails leaves the file as it was.
                store.UpdateValue("k", "five", true);
                // Storing a Type with the flag throws; the reload afterwards still finds "late" as
                // 7, and exactly one of the two "k" entries.
                Assert.Throws<Exception>(() => store.UpdateValue("type", typeof(int), true));
                World.Reset();
                DataStorageManager.Instance.LoadFromDisk(file);
                Assert.Equal(7L, DataStorageManager.Instance.GetObject<long>("late"));
                Assert.True(DataStorageManager.Instance.ObjectExists<int>("k") ^ DataStorageManager.Instance.ObjectExists<string>("k"));

                // ClearAll empties the file too.
                store.ClearAll();
                // Resetting and reloading shows that the clear reached the file.
                World.Reset();
                DataStorageManager.Instance.LoadFromDisk(file);
                Assert.False(DataStorageManager.Instance.ObjectExists<int>("k"));
            }
            finally
            {
                File.Delete(file);
            }
        }

        [Fact]
        public void TouchTrigger_LimitDisableAndEnabledFlags_FirstFingerWinsUntilReleased()
        {
            TouchableNavMeshObject limited = null, once = null, off = null;
            StartScene(() =>
            {
                limited = MakeDraggable<TouchableNavMeshObject>("Limited", new Vector3(-6, 0.5f, 0));
                // Limited accepts only finger ids below 1; Once is set to disable after its first
                // trigger, and Off has its trigger turned off.
                limited.GetComponent<TouchTrigger>().touchLimit = 1;
                once = MakeDraggable<TouchableNavMeshObject>("Once", new Vector3(0, 0.5f, 0));
                Engine.SetField(once.GetComponent<TouchTrigger>(), "disableOnTrigger", true);
                off = MakeDraggable<TouchableNavMeshObject>("Off", new Vector3(6, 0.5f, 0));
                Engine.SetField(off.GetComponent<TouchTrigger>(), "triggerEnabled", false);
            });
            List<string> heard = Listen("ObjectTouched", "ObjectReleased");
            Vector2 atLimited = World.ScreenOf(limited.transform.position), atOnce = World.ScreenOf(once.transform.position);

            // Finger 1 is at the limit of 1; finger 0 grabs; the same finger id on a second object grabs that too.
            Touches(Finger(1, atLimited, TouchPhase.Began));
            Touches(Finger(1, atLimited, TouchPhase.Ended));
            Assert.Equal(TouchableObject.NO_TOUCH_INDEX, limited.TouchIndex);
            Touches(Finger(0, atLimited, TouchPhase.Began));
            Touches(Finger(0, atLimited, TouchPhase.Ended));

            // A trigger that disables on trigger passes its first touch only; a disabled one passes none.
            Touches(Finger(1, atOnce, TouchPhase.Began));
            Touches(Finger(0, atOnce, TouchPhase.Began));
            Assert.Equal(1, once.TouchIndex);
            Touches(Finger(0, atOnce, TouchPhase.Ended));
            Touches(Finger(1, atOnce, TouchPhase.Ended));
            // Once now has its trigger disabled and Off never had it enabled, so neither touch
            // adds an event, leaving exactly four.
            Touches(Finger(0, atOnce, TouchPhase.Began));
            Touches(Finger(0, World.ScreenOf(off.transform.position), TouchPhase.Began));
            Assert.Equal(new[] { "ObjectTouched Limited", "ObjectReleased Limited", "ObjectTouched Once", "ObjectReleased Once" }, heard);
        }

        [Fact]
        public void TouchableObjectObserver_PassesOnlyObservedTypesOfTouchables()
        {
            Watcher all = null, navMesh = null, other = null;
            TouchableNavMeshObject car = null;
            StartScene(() =>
            {
                car = MakeDraggable<TouchableNavMeshObject>("Car", new Vector3(0, 0.5f, 0));
                all = new GameObject("All").AddComponent<Watcher>();
                navMesh = new GameObject("NavMesh").AddComponent<Watcher>();
                // A watcher that lists "BASE" and the nav-mesh type records the car exactly as the
                // watcher with no list does; one that lists only "BASE" records nothing.
                navMesh.observe = new[] { "BASE", TouchableNavMeshObject.TOUCHABLE_TYPE };
                other = new GameObject("Other").AddComponent<Watcher>();
                other.observe = new[] { "BASE" };
            });

            // An event carrying a plain GameObject reaches none of the watchers.
            EventDispatcher.Instance.SendEvent("ObjectTouched", new GameObject("Plain"));
            Touches(Finger(0, World.ScreenOf(car.transform.position), TouchPhase.Began));
            Touches(Finger(0, World.ScreenOf(car.transform.position), TouchPhase.Ended));
            Assert.Equal(new[] { "NavMesh Car True", "NavMesh Car False" }, all.seen);
            Assert.Equal(all.seen, navMesh.seen);
            Assert.Empty(other.seen);

            // A destroyed observer hears nothing more.
            UnityEngine.Object.Destroy(all.gameObject);
            // One frame is stepped so the destruction takes effect before the next touch, which
            // only navMesh records.
            Engine.Step(Frame);
            Touches(Finger(0, World.ScreenOf(car.transform.position), TouchPhase.Began));
            Assert.Equal(3, navMesh.seen.Count);
            Assert.Equal(2, all.seen.Count);
        }

        [Fact]
        public void TouchInput_StopsAtTheFirstFingerAtOrAboveTheLimit()
        {
            StartScene();
            List<string> heard = Listen("TouchStart");
            // Finger 3 is at or above the starting limit, so processing stops there and finger 1
            // after it is never reported.
            Touches(Finger(0, Vector2.zero, TouchPhase.Began), Finger(3, Vector2.zero, TouchPhase.Began), Finger(1, Vector2.zero, TouchPhase.Began));
            Assert.Equal(new[] { "TouchStart 0" }, heard);

            // A limit set later reaches the input.
            TouchManager.Instance.SetTouchLimit(4);
            Touches(Finger(3, Vector2.zero, TouchPhase.Began));
            Assert.Equal(new[] { "TouchStart 0", "TouchStart 3" }, heard);
        }

        /// <summary>
        /// The localisation loads once per process, so each language is read by a fresh copy of the game's code in
        /// its own load context (the engine stand-in and Babelfish are shared). The copy is unloaded before the next
        /// test, or the engine would find its start-up method too.
        /// </summary>
        private static string[] LocaliseIn(string language, string lcAll, string lang, string culture)
        {
            // The three variables and the UI culture are saved first and restored in the finally
            // block, so a failed load cannot leak settings into other tests.
            string[] names = { "LANGUAGE", "LC_ALL", "LANG" };
            string[] saved = Array.ConvertAll(names, Environment.GetEnvironmentVariable);
            CultureInfo savedCulture = CultureInfo.CurrentUICulture;
            WeakReference unloaded;
            string[] result;
            try
            {
                Environment.SetEnvironmentVariable("LANGUAGE", language);
                Environment.SetEnvironmentVariable("LC_ALL", lcAll);
                Environment.SetEnvironmentVariable("LANG", lang);
                CultureInfo.CurrentUICulture = new CultureInfo(culture);
                result = LocaliseInFreshCopy(out unloaded);
            }
            finally
            {
                for (int i = 0; i < names.Length; i++) Environment.SetEnvironmentVariable(names[i], saved[i]);
                CultureInfo.CurrentUICulture = savedCulture;
            }
            // Up to 20 rounds of collection give the unloaded context a chance to be freed; if it
            // is still alive, the assertion fails.
            for (int i = 0; unloaded.IsAlive && i < 20; i++)
            {
                GC.Collect();
                GC.WaitForPendingFinalizers();
            }
            Assert.False(unloaded.IsAlive, "the fresh copy of the game did not unload");
            return result;
        }

        /// <summary>
        /// NoInlining keeps the context and the reflected types confined to this frame, so once it
        /// returns only the weak reference points at them.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        private static string[] LocaliseInFreshCopy(out WeakReference unloaded)
        {
            // The second argument makes the context collectible, which is what lets Unload free
            // it.
            var context = new AssemblyLoadContext("language", true);
            unloaded = new WeakReference(context);
            try
            {
                Type controller = context.LoadFromAssemblyPath(typeof(Main).Assembly.Location).GetType("Assets.Scripts.Core.Localisation.LocalisationController");
                return new[]
                {
                    (string)controller.GetProperty("CurrentLanguageIdString").GetValue(null),
                    (string)controller.GetMethod("GetLocalisedText").Invoke(null, new object[] { "play" }),
                    ((Sprite)controller.GetMethod("GetLocalisedSprite").Invoke(null, new object[] { "play_button_xx" })).name,
                };
            }
            finally
            {
                // Unload in the finally block runs even if a reflected call throws; the caller
                // then waits for the collection to complete.
                context.Unload();
            }
        }

        [Fact]
        public void Localisation_FirstSupportedDeviceLanguageElseEnglish_SpritesFallBack()
        {
            World.Reset();
            // French comes first in LANGUAGE but is skipped, so German, the next listed, is used;
            // it has text but no sprite, so the sprite falls back.
            Assert.Equal(new[] { "de", "Spielen", "play_button_fallback" }, LocaliseIn("fr_FR:de_DE:en_US", null, "en_US.UTF-8", "en-US"));
            // With only French set in every source, the controller falls back to English for both
            // the text and the sprite.
            Assert.Equal(new[] { "en", "Play", "play_button_en" }, LocaliseIn("fr_FR", "fr_FR.UTF-8", "fr_FR.UTF-8", "fr-FR"));
        }
    }
}
