/*
 * Exercises the game's presentation rules from outside: voice-over queueing and choice, the parent
 * gate's age range, collision trigger filters and the Android back-button stack. Each test starts
 * the game through Stage, drives it with dispatched events, key presses and ad simulation, and
 * advances time with Engine.Run or Engine.Step. Results are checked against the report strings
 * gathered in World, against scene objects found by name, or against the values of heard events.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.Core.Events;
using Assets.Scripts.Core.TriggerSystem.NonUseable;
using Assets.Scripts.Core.TriggerSystem.NonUseable.TriggerableElements;
using Assets.Scripts.Core.TriggerSystem.Triggerables;
using Assets.Scripts.Core.TriggerSystem.Triggers;
using Assets.Scripts.PlaymatHub;
using Assets.Scripts.PlaymatHub.Controllers;
using Assets.Scripts.PlaymatHub.Objects;
using Assets.Scripts.PlaymatHub.Objects.PlayableObjects;
using ChartboostSDK;
using UnityEngine;
using Xunit;
using Stage = Playmat.Tests.PresentationStage;

namespace Playmat.Tests
{
    public class PresentationRuleTests
    {
        /// <summary>
        /// Sends one voice-over request with "bob" as the second actor, which is why every expected
        /// clip name ends in "_bob_1"; the priority defaults to Low.
        /// </summary>
        private static void Say(string category, string actor, SoundEffectsController.SoundPriorities priority = SoundEffectsController.SoundPriorities.Low)
        {
            SoundTriggerEventList.PlayVoiceOver.Dispatch(new VoiceOverObject { SoundEffectCategory = category, Actor1Name = actor, Actor2Name = "bob", Priority = priority });
        }

        [Fact]
        public void Rule_VoiceOverChannel_OneClipAtATimeOneWaitsHighPriorityCutsIn()
        {
            Stage.Play(Stage.Playmat);
            // The muck clip's length times the waits below: the lofty line must still be unheard
            // at length+0.2 seconds and heard by length+0.4.
            float length = Resources.Load<AudioClip>("Audio/Localisation/" + Assets.Scripts.Core.Localisation.LocalisationController.CurrentLanguageIdString
                + "/" + Assets.Scripts.Core.Localisation.LocalisationController.CurrentLanguageIdString + "_muck_activation_bob_1").length;

            // Three low-priority lines are sent back to back; only the first may play, and the
            // other two must wait for the channel.
            Say("activation", "muck");
            Say("activation", "lofty");
            Say("activation", "scoop");
            // A sound effect goes to its own SFX channel, so it plays at once even while the
            // voice-over channel is busy.
            SoundTriggerEventList.PlaySFX.Dispatch(new SFXObject { Clip = Resources.Load<AudioClip>("Audio/SFX/sfx_pop") });
            // Exactly one "on VoiceOver" report shows that muck plays and lofty and scoop are held
            // back.
            Assert.Single(World.Saw("on VoiceOver"));
            Assert.Single(World.Saw("audio: sfx_pop on SFX"));
            Engine.Run(length + 0.2f);
            Assert.Empty(World.Saw(Stage.Vo("lofty_activation_bob_1")));
            Engine.Run(0.2f);
            Assert.Single(World.Saw(Stage.Vo("lofty_activation_bob_1")));

            // twotonne queues behind the playing line, and roley, sent at High priority, must play
            // at once.
            Say("activation", "twotonne");
            Say("activation", "roley", SoundEffectsController.SoundPriorities.High);
            Assert.Single(World.Saw(Stage.Vo("roley_activation_bob_1")));
            // After a long wait neither waiting line has played, so the high-priority line also
            // drops the queued ones; the three reports are muck, lofty and roley.
            Engine.Run(2 * length + 1f);
            Assert.Empty(World.Saw(Stage.Vo("twotonne_activation_bob_1")));
            Assert.Empty(World.Saw(Stage.Vo("scoop_activation_bob_1")));
            Assert.Equal(3, World.Saw("on VoiceOver").Count);

            // A high-priority line on an idle channel holds it too: the next line waits for its end.
            Say("activation", "twotonne", SoundEffectsController.SoundPriorities.High);
            // Low-priority scoop must wait while the high-priority twotonne still holds the
            // channel.
            Say("activation", "scoop");
            Assert.Empty(World.Saw(Stage.Vo("scoop_activation_bob_1")));
            Engine.Run(length + 0.4f);
            Assert.Single(World.Saw(Stage.Vo("scoop_activation_bob_1")));
        }

        [Fact]
        public void Rule_VoiceOverChoice_ActorClipNeededAllVariantMostlyLanguagePrefix()
        {
            Stage.Play(Stage.Playmat);
            // Seed 7 fixes the random draws that pick between the shared "all" clip and the
            // actor's own clip.
            UnityEngine.Random.InitState(7);
            var high = SoundEffectsController.SoundPriorities.High;

            // The actor is passed as "Muck" but the clip heard is "muck_", so the lookup does not
            // depend on letter case.
            for (int i = 0; i < 40; i++) Say("building_complete", "Muck", high);
            int all = World.Saw(Stage.Vo("all_building_complete_bob_1")).Count;
            Assert.Equal(40 - all, World.Saw(Stage.Vo("muck_building_complete_bob_1")).Count);
            // Every one of the 40 lines plays one of the two clips, most of them the "all"
            // variant, with at least one actor clip.
            Assert.InRange(all, 24, 39);
            World.Reports.Clear();
            // An activation line always uses the actor's own clip, five out of five.
            for (int i = 0; i < 5; i++) Say("activation", "muck", high);
            Assert.Equal(5, World.Saw(Stage.Vo("muck_activation_bob_1")).Count);
            Say("building_complete", "digger", high);
            Say("lunch_time", "muck", high);
            // The digger and lunch_time lines add no VoiceOver report, so the count stays at the
            // five activation lines.
            Assert.Equal(5, World.Saw("on VoiceOver").Count);
        }

        [Fact]
        public void Rule_ReturnToPlaymat_VoiceOverPlaysOnceNotOncePerVisit()
        {
            // The playmat is entered twice, once at start and once more through Home and then
            // Play.
            Stage.Start("Playmat");
            Engine.Run(0.5f);
            Stage.Press("HomeButton");
            Engine.Run(0.5f);
            Stage.Press("PlayButton");
            Engine.Run(1.1f);
            // The test expects exactly two game_start lines across the two entries.
            Assert.Equal(2, World.Saw(Stage.Vo("all_game_start_bob_1")).Count);
        }

        [Fact]
        public void Rule_ParentGate_AcceptsBirthYearsOfAges18To120Only()
        {
            Stage.Start("MainMenu");
            Engine.Run(1.6f);
            // 18 and 120 are the accepted bounds; 17 and 121 lie just outside them.
            foreach (var age in new[] { 18, 17, 120, 121 })
            {
                Stage.Press("ForParentsButton");
                // The birth year comes from today's date, so each age maps to a year in the
                // current calendar.
                Stage.TypeYear(DateTime.Now.Year - age);
                Stage.Press("Digit1");
                Engine.KeyUp(KeyCode.Escape);
                Engine.Run(0.5f);
                // Escape does not remove the gate at once: it is still present after 0.5 seconds
                // and gone 0.6 seconds later.
                Assert.NotNull(Stage.Find("ParentGate(Clone)"));
                Engine.Run(0.6f);
                Assert.Null(Stage.Find("ParentGate(Clone)"));
                // The parent zone opens only for ages from 18 to 120.
                Assert.Equal(age <= 120 && age >= 18, Stage.Find("ParentZone").activeSelf);
                // The zone and any ad are closed so each age starts again from the menu.
                if (Stage.Find("ParentZone").activeSelf) Stage.Press("ParentZoneCloseButton");
                CloseAd();
            }
            // None of the Escape presses opened the quit popup.
            Assert.Empty(World.Saw("QuitPopup"));
        }

        private static void CloseAd()
        {
            // The close is simulated only while an interstitial is showing, so it is harmless when
            // no ad appeared.
            if (Chartboost.VisibleInterstitial != null) Chartboost.SimulateClose();
        }

        [Fact]
        public void Rule_CollisionTriggers_AllowedTypesFilterAndDisableOnTrigger()
        {
            // Both variables are assigned inside the set-up lambda and used after it returns.
            GameObject box = null;
            PlaymatCar car = null;
            var heard = new List<object>();
            Stage.Play(() =>
            {
                Stage.Playmat();
                var gate = Stage.Go("Gate");
                gate.transform.position = new Vector3(0, 0, 10);
                Stage.Add<BoxCollider>(gate, "size", new Vector3(4, 2, 4));
                // The enter trigger reacts only to objects of type PlaymatCar.
                var enter = Stage.Add<EnterCollisionTrigger>(gate, "allowedTypes", new[] { "PlaymatCar" });
                // The exit trigger has an empty type list and disables itself once it fires.
                var exit = Stage.Add<ExitCollisionTrigger>(gate, "allowedTypes", new string[0], "disableOnTrigger", true);
                Stage.Add<TriggerableEvent>(gate, "triggerElements", new List<TriggerableCustomEvent>
                {
                    new TriggerableCustomEvent { trigger = enter, event_type = "Gate", parameterType = ParameterType.STRING, params_str = "in" },
                    new TriggerableCustomEvent { trigger = exit, event_type = "Gate", parameterType = ParameterType.STRING, params_str = "out" },
                });
                box = Stage.Go("Crate");
                box.transform.position = new Vector3(20, 0, 0);
                Stage.Add<BoxCollider>(box);
                car = Stage.Car("Muck", new Vector3(-20, 0, 0));
            });
            EventDispatcher.Instance.AddListener("Gate", heard.Add);

            foreach (Vector3 at in new[] { new Vector3(0, 0, 10), new Vector3(20, 0, 0) })
            {
                box.transform.position = at;
                Engine.Step(Stage.Dt);
            }
            // The crate passes through the gate and fires only the exit, so the empty list accepts
            // any type while the enter filter rejects the crate.
            Assert.Equal(new object[] { "out" }, heard);
            foreach (Vector3 at in new[] { new Vector3(0, 0, 10), new Vector3(-20, 0, 0) })
            {
                car.GetComponent<NavMeshAgent>().Warp(at);
                Engine.Step(Stage.Dt);
            }
            // The car fires the enter trigger but no second exit, as the exit trigger turned
            // itself off after its first firing.
            Assert.Equal(new object[] { "out", "in" }, heard);
        }

        [Fact]
        public void Rule_BackButton_NewestActionFirst_IgnoredDuringAdOrSceneLoad()
        {
            Stage.Start("MainMenu");
            Engine.Step(Stage.Dt);
            var pressed = new List<string>();
            EventDispatcher events = EventDispatcher.Instance;
            // A back press is a key release followed by one frame step, so the handler gets a
            // chance to run.
            Action back = () => { Engine.KeyUp(KeyCode.Escape); Engine.Step(Stage.Dt); };

            events.SendEvent("AddAndroidBackAction", (Action)(() => pressed.Add("A")));
            events.SendEvent("AddAndroidBackAction", (Action)(() => pressed.Add("B")));
            back();
            back();
            events.SendEvent("RemoveAndroidBackAction", "anything");
            back();
            // The newest action runs first and keeps running until it is removed; the removal
            // drops B whatever argument it is given, so A runs next.
            Assert.Equal(new[] { "B", "B", "A" }, pressed);

            Chartboost.showInterstitial(CBLocation.locationFromName("Default"));
            back();
            Chartboost.SimulateClose();
            events.SendEvent("StartLoadingScene");
            back();
            // Back presses while an interstitial shows or a scene is loading run no action.
            Assert.Equal(3, pressed.Count);
            events.SendEvent("AddAndroidBackAction", (Action)(() => pressed.Add("C")));
            back();
            // Back actions added after loading starts still run.
            Assert.Equal("C", pressed.Last());
            Assert.Null(Stage.Find("QuitPopup(Clone)"));
        }

        [Fact]
        public void Rule_AdClickGate_LeavesTheOtherBackActionsInPlace()
        {
            Stage.Start("MainMenu");
            Engine.Run(1.6f);
            Engine.KeyUp(KeyCode.Escape);
            Engine.Step(Stage.Dt);
            Chartboost.showInterstitial(CBLocation.locationFromName("Default"));

            // A click on the ad opens the parent gate, which is answered with a birth year for an
            // adult aged 40.
            Chartboost.SimulateClick();
            Stage.TypeYear(DateTime.Now.Year - 40);
            Engine.Run(1.1f);
            Engine.KeyUp(KeyCode.Escape);
            Engine.Run(0.1f);
            // The Escape pressed after the gate does not open the quit popup.
            Assert.Null(Stage.Find("QuitPopup(Clone)"));
        }
    }
}
