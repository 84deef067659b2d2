/*
 * Fadeable button that exposes its fade state and its Button, which RequireComponent guarantees
 * and Awake caches.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.PlaymatHub.Objects.UI {
    [RequireComponent(typeof(Button))]
    public class BuildButton : BaseFadeableButton {
        public FadeState BtnState => currentFadeState;
        public Button ButtonComponent => buttonComponent;
        
        private Button buttonComponent;

        private void Awake() {
            buttonComponent = gameObject.GetComponent<Button>();
        }
    }
}
