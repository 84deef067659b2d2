/*
 * A popup that survives scene loads and registers DestroyPopup as the Android back action from
 * Awake. Quit exits the app; DestroyPopup sends the removal event with a null payload and destroys
 * the popup.
 */
using Assets.Scripts.Core.Events;
using Evdalor.DUCK.Singleton;
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Objects.UI {
    public class QuitPopup : MonoBehaviour {
        public System.Action BackButtonAction;
        private readonly EventDispatcher eventDispatcher = EventDispatcher.Instance;

        private void Awake() {
            DontDestroyOnLoad(gameObject);
            BackButtonAction = DestroyPopup;
            eventDispatcher.SendEvent("AddAndroidBackAction", BackButtonAction);
        }

        public void Quit() { 
            Application.Quit();
        }

        public void DestroyPopup() {
            eventDispatcher.SendEvent("RemoveAndroidBackAction", null);
            Destroy(gameObject);
        }
    }
}
