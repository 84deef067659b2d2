/*
 * Drives an indicator's CanvasGroup through a small state machine. Show fades it in, Hide waits
 * fadeOutDelay seconds in a coroutine and then fades out, and FadeOut (also run on each ZoneSolved
 * event) fades out at once. Update advances whichever fade is running, and CheckFade moves to the
 * next state when its time is up, so the order of the state enum matters. Once the linked building
 * zone is solved, Show is refused and a finished fade-out sends DeactivateZone. A hide asked for
 * during a fade-in is remembered and replayed when the fade-in ends.
 */
using System.Collections;
using Assets.Scripts.Core.Events;
using Assets.Scripts.PlaymatHub.Objects.Zones;
using Evdalor.DUCK.Singleton;
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Objects.UI {
    public class BobActionButton : MonoBehaviour {
        /// <summary>
        /// CheckFade steps the state by one, so FadeIn must sit just before Showing and FadeOut
        /// just before Hidden; reordering breaks the fades.
        /// </summary>
        private enum state {FadeIn, Showing, FadeOutDelay, FadeOut, Hidden};

        [SerializeField] private BuildingZone buildingZone;
        [SerializeField] private float fadeInTime = 1.0f;
        [SerializeField] private float fadeOutTime = 1.0f;
        [SerializeField] private float fadeOutDelay = 2.0f;
        private CanvasGroup indicatorCanvasGroup;
        private state indicatorState;
        private float fadeTarget;
        private float fadeTime;
        private float fadeTimeMax;
        private float oldAlpha;
        private IEnumerator delayCoroutine;
        /// <summary>
        /// Set when a hide arrives during a fade-in, and read once the fade-in reaches Showing.
        /// </summary>
        private bool autoFadeOut = false;

        private void Start() {
            EventDispatcher.Instance.AddListener("ZoneSolved", FadeIndicator);
            ResetCarIndicator();
        }

        public void ResetCarIndicator() {
            gameObject.SetActive(true);
            indicatorState = state.Hidden;
            indicatorCanvasGroup = GetComponent<CanvasGroup>();
            TurnOffIndicator();
        }
        
        private void Update() {
            switch (indicatorState) {
                case state.FadeIn:
                case state.FadeOut:
                    fadeTime += Time.deltaTime;
                    Fade();
                    CheckFade();
                    break;
            }
        }

        public void FadeOut() {
            if (!CheckStateForHiding()) {
                return;
            }

            StartFadeOut();
        }

        public void Hide() {
            if (!CheckStateForHiding()) {
                return;
            }

            // With no fade-out time the indicator switches off at once, skipping the delay as
            // well.
            if (fadeOutTime > 0) {
                StartFadeOutSequence();
            }

            else {
                TurnOffIndicator();
            }
        }

        public void Show() {
            if (buildingZone && buildingZone.IsSolved) {
                return;
            }
            
            if (indicatorState == state.Showing || indicatorState == state.FadeIn) {
                return;
            }

            // Cancels a pending delayed fade-out so it cannot fade out the indicator being shown
            // now.
            if (delayCoroutine != null) {
                StopCoroutine(delayCoroutine);
            }

            gameObject.SetActive(true);
            if (fadeInTime > 0) {
                StartFadeIn();
            }
            else {
                indicatorState = state.Showing;
                indicatorCanvasGroup.alpha = 1;
            }
        }

        private bool CheckStateForHiding() {
            // Returns true only from Showing or FadeOut; during FadeIn it flags autoFadeOut and
            // refuses, while FadeOutDelay and Hidden are already heading to or at hidden.
            switch (indicatorState) {
                case state.FadeOutDelay:
                case state.Hidden:
                    return false;
                case state.FadeIn:
                    autoFadeOut = true;
                    return false;
                default:
                    return true;
            }
        }

        private void CheckFade() {
            // With a 1 s fade and 0.4 s frames, the third frame reaches 1.2 s, passes this check
            // and advances the state.
            if (fadeTime <= fadeTimeMax) {
                return;
            }

            indicatorState += 1;
            switch (indicatorState) {
                case state.Hidden:
                    gameObject.SetActive(false);
                    
                    //deactivate the zone if we are hiding the indicator due to having completed it
                    if (buildingZone && buildingZone.IsSolved) {
                        EventDispatcher.Instance.SendEvent("DeactivateZone", gameObject);
                    }
                    break;
                case state.Showing:
                    // The replayed hide only happens if the zone is solved by now; otherwise
                    // autoFadeOut stays set.
                    if (autoFadeOut && buildingZone && buildingZone.IsSolved) {
                        autoFadeOut = false;
                        
                        StartFadeOutSequence();
                    }
                    break;
            }
        }

        private void StartFadeIn() {
            gameObject.SetActive(true); //since this may be coming from deactivation of the object we need to activate it first
            oldAlpha = indicatorCanvasGroup.alpha;
            indicatorCanvasGroup.alpha = 0;

            fadeTimeMax = fadeInTime;
            fadeTime = 0;
            indicatorState = state.FadeIn;
            fadeTarget = 1;
        }

        private void StartFadeOutSequence() {
            if (fadeOutDelay > 0) {
                indicatorState = state.FadeOutDelay;
                delayCoroutine = DelayFadeOut();
                StartCoroutine(delayCoroutine);
            }

            else {
                StartFadeOut();
            }
        }

        private void StartFadeOut() {
            oldAlpha = indicatorCanvasGroup.alpha;

            fadeTimeMax = fadeOutTime;
            fadeTime = 0;
            indicatorState = state.FadeOut;
            fadeTarget = 0;
        }

        private void Fade() {
            indicatorCanvasGroup.alpha = Mathf.Lerp(oldAlpha, fadeTarget, fadeTime / fadeTimeMax);
        }

        private IEnumerator DelayFadeOut() {
            yield return new WaitForSeconds(fadeOutDelay);
            StartFadeOut();
            // Cleared after the fade starts so Show finds no coroutine left to stop.
            delayCoroutine = null;
        }

        private void TurnOffIndicator() {
            indicatorState = state.Hidden;
            indicatorCanvasGroup.alpha = 0;
            // Inactive objects get no Update calls, so nothing runs until Show or
            // ResetCarIndicator reactivates it.
            gameObject.SetActive(false);
        }

        private void FadeIndicator(object o = null) {
            FadeOut();
        }
        
        private void OnDestroy() {
            // Removes the handler added in Start so the dispatcher no longer calls into this
            // destroyed component.
            EventDispatcher.Instance.RemoveListener("ZoneSolved", FadeIndicator);
        }
    }
}
