#pragma warning disable 1591

namespace Assets.Scripts.Core.Scene
{
    using Assets.Scripts.Core.Events;
    using Evdalor.DUCK.Singleton;
    using System.Collections;
    using UnityEngine;
    using UnityEngine.SceneManagement;

    /// <summary>
    /// Loads a scene in the background. Activation can be held until a LaunchScene event arrives.
    /// </summary>
    public class LoadSceneAsync : EventListener
    {
        /// <summary>
        /// Unity's async progress stops at 0.9 while activation is held, so 0.9 means loaded and
        /// waiting to activate.
        /// </summary>
        private const float LOADED_SCENE_PROGRESS = 0.9f;

        //allows us to launch the scene once the main scene is loaded.
        private AsyncOperation loadOperationObject;

        private bool allowedToLaunchScene;

        public void Start()
        {
            // Make sure we say we cannot load the scene initially and the loadOperationObject is null, these persist between scene changes otherwise.
            allowedToLaunchScene = false;
            // Reset at Start so state from a previous load is not carried over.
            loadOperationObject = null;
        }

        //Call this to load a scene async
        //launchSceneWhenLoaded: true will change the scene when load has finished(legacy), false will allow for a following event to pause the scene changing. Use the same event to resume.
        public void LoadScene(string sceneName, bool launchSceneWhenLoaded = false)
        {
            loadOperationObject = SceneManager.LoadSceneAsync(sceneName);
            StartSceneLoad(launchSceneWhenLoaded);
        }

        //Call this to load a scene async
        //launchSceneWhenLoaded: true will change the scene when load has finished(legacy), false will allow for a following event to pause the scene changing. Use the same event to resume.
        public void LoadScene(int sceneIndex, bool launchSceneWhenLoaded = false)
        {
            loadOperationObject = SceneManager.LoadSceneAsync(sceneIndex);
            StartSceneLoad(launchSceneWhenLoaded);
        }

        public override void RemoveListeners()
        {
            GenericSingleton<EventDispatcher>.Instance.RemoveListener("LaunchScene", OnLaunchScene);
        }

        private void StartSceneLoad(bool launchSceneWhenLoaded)
        {
            if (loadOperationObject != null)
            {
                // With false, the new scene waits at 0.9 until activation is allowed.
                loadOperationObject.allowSceneActivation = launchSceneWhenLoaded;

                //Listen for event to launch scene
                GenericSingleton<EventDispatcher>.Instance.AddListener("LaunchScene", OnLaunchScene);

                //Wait till scene is fully loaded
                StartCoroutine(WaitTillSceneLoaded());

                //Only check allowed to launch scene when we are doing an event based launch. This avoids another scene change being performed when we don't want it.
                if (!launchSceneWhenLoaded)
                {
                    // Only in held mode can a LaunchScene event release activation.
                    StartCoroutine(CheckAllowedToLaunchScene());
                }
            }
            else
            {
                // A null operation removes only this component. OnDestroy then flags the
                // LaunchScene listener for removal.
                Destroy(this);
            }
        }

        //Responds to the LaunchScene event with allowsLaunch being true to allow the scene to change
        private void OnLaunchScene(object parameters)
        {
            // A LaunchScene event that arrives before the wait starts is remembered, so activation
            // then happens at once.
            allowedToLaunchScene = true;
        }

        //Scene will not change until we receive an event to changes can occur
        private IEnumerator CheckAllowedToLaunchScene()
        {
            // Wait until allowed to load new scene - Now waits for event to be fired
            while (!allowedToLaunchScene)
            {
                yield return null;
            }

            if (loadOperationObject != null)
            {
                // Reset so a later held load waits for a new LaunchScene event.
                allowedToLaunchScene = false;
                loadOperationObject.allowSceneActivation = true;
            }
        }

        //Waits until the new scene has fully loaded and fires an event to signal this occurred.
        private IEnumerator WaitTillSceneLoaded()
        {
            // Wait until progress is 90%
            while (loadOperationObject.progress < LOADED_SCENE_PROGRESS)
            {
                yield return null;
            }

            GenericSingleton<EventDispatcher>.Instance.SendEvent("SceneLoadEnded");
        }
    }
}
