/*
 * Fades a button's CanvasGroup alpha between 0 and 1 over fadeTime seconds. It activates the
 * GameObject when a fade begins and deactivates it once a fade-out ends. Show and Hide set the
 * target and callback, StartFade arms the fade, and Update advances it each frame and picks the
 * end state from the target. currentFadeState is shared with subclasses, and a request matching
 * the current steady state is ignored.
 */
using System;
using Evdalor.DUCK.Utils;
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Objects.UI {
    public class BaseFadeableButton : MonoBehaviour {
        [SerializeField] private CanvasGroup btnCanvasGroup;
        [SerializeField] private float fadeTime = 0.5f;
        [SerializeField] private bool isHiddenOnStart;

        private const float fadeInAlphaTarget = 1f;
        private const float fadeOutAlphaTarget = 0f;
        private float fadeTarget;
        private float initialAlpha;
        private float fadeTimePassed;

        protected FadeState currentFadeState = FadeState.Showing;
        private Action fadeInFinishedAction;
        private Action fadeOutFinishedAction;

        public virtual void Show(Action callback = null) {
            if (currentFadeState == FadeState.Showing) {
                return;
            }

            fadeInFinishedAction = callback;
            fadeTarget = fadeInAlphaTarget;
            // If a fade is already running, StartFade keeps its clock and starting alpha, so the
            // new target takes over mid-fade and finishes fadeTime after the first fade began.
            StartFade();
        }

        public virtual void Hide(Action callback = null) {
            if (currentFadeState == FadeState.Hidden) {
                return;
            }

            fadeOutFinishedAction = callback;
            fadeTarget = fadeOutAlphaTarget;
            StartFade();
        }

        // Base implementation of the Start method
        // If this is instead a virtual void just override and always call the parent's base at the end of the Start method
        protected virtual void Start() {
            // A button hidden here starts inactive at alpha 0, so the next Show fades it in from
            // 0.
            if (isHiddenOnStart) {
                btnCanvasGroup.alpha = fadeOutAlphaTarget;
                currentFadeState = FadeState.Hidden;
                gameObject.SetActive(false);
            }
        }

        private void StartFade() {
            if (currentFadeState != FadeState.Fading) {
                fadeTimePassed = 0;
                initialAlpha = btnCanvasGroup.alpha;
                currentFadeState = FadeState.Fading;
                gameObject.SetActive(true);
            }
        }

        public enum FadeState {Fading, Showing, Hidden}

        private void Update() {
            if (currentFadeState != FadeState.Fading) {
                return;
            }

            fadeTimePassed += Time.deltaTime;
            // Mathf.Lerp clamps its factor to 1, so 0.6 s into a 0.5 s fade gives 1.2, read as 1,
            // and alpha sits exactly on the target.
            btnCanvasGroup.alpha = Mathf.Lerp(initialAlpha, fadeTarget, fadeTimePassed / fadeTime);

            if (fadeTimePassed <= fadeTime) {
                return;
            }

            currentFadeState = fadeTarget == fadeInAlphaTarget ? FadeState.Showing : FadeState.Hidden;
            if (currentFadeState == FadeState.Hidden) {
                gameObject.SetActive(false);
                fadeOutFinishedAction.SafeInvoke();
            }

            else {
                fadeInFinishedAction.SafeInvoke();
            }
        }
    }
}
