/*
 * Registers LoadMenu as the Android back action on Start; LoadMenu loads the MainMenu scene and
 * then sends the removal event with that same action.
 */
using Assets.Scripts.Core.Events;
using Evdalor.DUCK.Singleton;
using UnityEngine;
using UnityEngine.SceneManagement;

namespace Assets.Scripts.PlaymatHub.Objects.UI {
    public class SpringCityHomeButton : MonoBehaviour {
        public System.Action BackButtonAction;
        private readonly EventDispatcher eventDispatcher = EventDispatcher.Instance;

        private void Start() {
            BackButtonAction = LoadMenu;
            eventDispatcher.SendEvent("AddAndroidBackAction", BackButtonAction);
        }

        public void LoadMenu() {
            SceneManager.LoadScene("MainMenu");
            // SceneManager.LoadScene completes on a later frame, so this event is still sent
            // before the scene changes.
            eventDispatcher.SendEvent("RemoveAndroidBackAction", BackButtonAction);
        }
    }
}
