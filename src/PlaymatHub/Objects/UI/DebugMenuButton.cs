/*
 * Pairs a debug-button view, whose Show and Hide do nothing, with a controller that wires the
 * button to open the debug menu and registers a Reload Scene action.
 */
using Evdalor.DUCK.UI;
using Evdalor.DUCK.UI.DebugMenu;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace Assets.Scripts.PlaymatHub.Objects.UI {
    public class DebugMenuButton : BaseView {
        public Button debugButton;

        public override void Hide() {
        }

        public override void Show() {
        }
    }

    public class DebugMenuButtonController : BaseViewController<DebugMenuButton> {
        protected override string ViewResourcePath { get { return "UI/DebugMenuButton"; } }

        public DebugMenuButtonController() {
            View.debugButton.onClick.AddListener(HandleDebugButtonClicked);

            // Reload scene
            DebugEvents.AddAction.Dispatch(new DebugMenuAction {debugAction = ReloadSceneHandler, text = "Reload Scene"});

            // Keeps the view across scene loads and hides it from the Hierarchy window, so one
            // button serves every scene.
            Object.DontDestroyOnLoad(View);
            View.gameObject.hideFlags = HideFlags.HideInHierarchy;
        }

        private static void HandleDebugButtonClicked() {
            DebugEvents.ShowMenu.Dispatch();
        }

        private static void ReloadSceneHandler() {
            // Reloads by the active scene's name, which starts that scene afresh.
            SceneManager.LoadScene(SceneManager.GetActiveScene().name);
        }
    }
}
