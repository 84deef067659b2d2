using Assets.Scripts.Core.Events;
using Assets.Scripts.Core.Scene;
using Evdalor.DUCK.Singleton;
using global::Scripts.Core.Helpers;

namespace Assets.Scripts.PlaymatHub.Controllers
{
    /// <summary>
    /// This classes listneres and overrides the LoadSceneListner to provide scene loading functionality.
    /// </summary>
    public class PlaymatSceneManager : LoadSceneListener
    {
        private PlaymatDataController dataController;
        private EventDispatcher dispatcher;

        /// <summary>
        /// Sets the data controller to the parsing object that is used to load in the data 
        /// that is placed on the scene.
        /// </summary>
        /// <param name="controller">Controller.</param>
        public void SetDataController(PlaymatDataController controller)
        {
            dataController = controller;
            // LoadSceneStart uses this field, so SetDataController must run first; the hub does
            // this in Awake.
            dispatcher = GenericSingleton<EventDispatcher>.Instance;

            // Loading starts immediately when the controller is assigned.
            dataController.LoadFile(PlaymatHubController.SceneName);
        }

        /// <summary>
        /// Removes the listeners.
        /// </summary>
        public override void RemoveListeners()
        {
            base.RemoveListeners();

            // Uses the singleton directly, so this works even if SetDataController never ran.
            GenericSingleton<EventDispatcher>.Instance.RemoveListener("LoadingScreenShowFinished", OnLoadingScreenShowFinished);
        }

        /// <summary>
        /// At the start of a load, add a listener to the LoadingScreenShowFinishedEvent.
        /// This is so we can launch the scene once the loading screen is completely presented.
        /// </summary>
        /// <param name="sceneName">Name of the scene that is being loaded.</param>
        protected override void LoadSceneStart(string sceneName)
        {
            // One-shot listener, removed in OnLoadingScreenShowFinished.
            dispatcher.AddListener("LoadingScreenShowFinished", OnLoadingScreenShowFinished);
            // The last scene is recorded before the save is sent.
            GenericSingleton<DataStorageManager>.Instance.UpdateValue("LastScene", PlaymatHubController.SceneName);
            dataController.SaveToJSON();
        }

        /// <summary>
        /// The LoadSceneEnd override.
        /// </summary>
        protected override void LoadSceneEnd()
        {
            return;
        }

        /// <summary>
        /// Called when the LoadingScreenFinished event is dispatched.
        /// This event is dispatched when the loading screen first shown, has finished showing (animation wise).
        /// </summary>
        /// <param name="parameters">Parameters.</param>
        private void OnLoadingScreenShowFinished(object parameters)
        {
            // Removed first, so a repeated event cannot launch the scene twice.
            dispatcher.RemoveListener("LoadingScreenShowFinished", OnLoadingScreenShowFinished);

            dispatcher.SendEvent("LaunchScene", null);
        }
    }
}
