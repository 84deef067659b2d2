/*
 * Toggles between two sprites on each touch and tells the subclass the new state.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.PlaymatHub.Objects.UI {
    public abstract class DualStateButton : MonoBehaviour {

        [SerializeField] private Sprite enabledSprite;
        [SerializeField] private Sprite disabledSprite; 
        [SerializeField] private Image buttonImage;

        /// <summary>
        /// Starts enabled, so the first touch switches to the disabled sprite and passes false.
        /// </summary>
        private bool isButtonEnabled = true;

        public void OnTouch() {
            isButtonEnabled = !isButtonEnabled;
            buttonImage.sprite = isButtonEnabled ? enabledSprite : disabledSprite;
            ActOnStateChange(isButtonEnabled);
        }

        protected abstract void ActOnStateChange(bool enabled);
    }
}
