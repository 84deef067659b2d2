#pragma warning disable 1591

namespace Assets.Scripts.Core.Scene
{
    using Assets.Scripts.Core.Events;
    using Evdalor.DUCK.Singleton;
    using UnityEngine;

    /// <summary>
    /// Base for loading logic. A "LoadScene" event carrying a scene name starts a held async load,
    /// and the start and end hooks run around it.
    /// </summary>
    public abstract class LoadSceneListener : EventListener
    {
        private LoadSceneAsync sceneLoaderScript;

        //Add additional functionality to respond to the scene loading start
        protected abstract void LoadSceneStart(string sceneName);

        //Add additional functionality to respond to the scene loading end
        protected abstract void LoadSceneEnd();

        public void Start()
        {
            //Add aync loader to the gameObject
            sceneLoaderScript = gameObject.AddComponent<LoadSceneAsync>();
            GenericSingleton<EventDispatcher>.Instance.AddListener("LoadScene", OnLoadScene);
        }

        public override void RemoveListeners()
        {
            var eventDispatcher = GenericSingleton<EventDispatcher>.Instance;
            eventDispatcher.RemoveListener("LoadScene", OnLoadScene);
            eventDispatcher.RemoveListener("SceneLoadEnded", OnLoadEnd);
        }

        //Loads a scene from a string name
        private void OnLoadScene(object parameters)
        {
            // The payload must be a string, or the cast throws InvalidCastException. A null
            // payload passes the cast and is ignored.
            string sceneName = (string)parameters;

            if (!string.IsNullOrEmpty(sceneName))
            {
                var eventDispatcher = GenericSingleton<EventDispatcher>.Instance;
                // Further LoadScene requests are ignored until OnLoadEnd subscribes again, so only
                // one load runs at a time.
                eventDispatcher.RemoveListener("LoadScene", OnLoadScene);
                // The default is held mode, so the scene activates only when someone sends
                // LaunchScene.
                sceneLoaderScript.LoadScene(sceneName);

                LoadSceneStart(sceneName);

                //Wait for end load event to continue on
                eventDispatcher.AddListener("SceneLoadEnded", OnLoadEnd);
            }
        }

        private void OnLoadEnd(object parameters)
        {
            var eventDispatcher = GenericSingleton<EventDispatcher>.Instance;

            //change to loading scene
            eventDispatcher.RemoveListener("SceneLoadEnded", OnLoadEnd);
            // Runs once the scene is loaded but before it activates.
            LoadSceneEnd();

            //Load scene requested
            eventDispatcher.AddListener("LoadScene", OnLoadScene);
        }
    }
}
