using System.Collections;
using System.Collections.Generic;
using Assets.Scripts.Core.Events;
using Evdalor.DUCK.Singleton;
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Objects.UI {
    /// <summary>
    /// Randomizes its images, fires the animator's Show trigger and hides again after autoHideDelay
    /// seconds. A delay of 0 or less leaves it shown until Hide is called.
    /// </summary>
    public abstract class BasePopup : EventListener {
        [SerializeField] private List<ImageRandomizer> imageRandomizers;
        [SerializeField] private Animator animator;
        [SerializeField] private float autoHideDelay = 3f;
        private IEnumerator hideCoroutine;

        protected virtual void Show(object obj) {
            ChooseImages();
            animator.SetTrigger("Show");

            if (autoHideDelay > 0) {
                // The coroutine belongs to this behaviour and stops if the object is deactivated
                // before the delay ends. One still pending from an earlier Show is stopped, so it
                // cannot hide this one early.
                if (hideCoroutine != null) {
                    StopCoroutine(hideCoroutine);
                }
                hideCoroutine = HideAfterTime();
                StartCoroutine(hideCoroutine);
            }
        }

        private IEnumerator HideAfterTime() {
            yield return new WaitForSeconds(autoHideDelay);
            Hide();
        }

        protected void Hide() {
            animator.SetTrigger("Hide");
        }

        private void ChooseImages() {
            foreach (var imageRandomizer in imageRandomizers) {
                imageRandomizer.ChooseImage();
            }
        }
    }
}
