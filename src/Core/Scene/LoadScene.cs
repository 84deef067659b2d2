/*
 * Loads a scene by name and announces it on the shared dispatcher.
 */
#pragma warning disable 1591

namespace Assets.Scripts.Core.Scene
{
    using Assets.Scripts.Core.Events;
    using Evdalor.DUCK.Singleton;
    using UnityEngine;
    using UnityEngine.SceneManagement;

    public class LoadScene : MonoBehaviour
    {
        private readonly EventDispatcher eventDispatcher = GenericSingleton<EventDispatcher>.Instance;

        public void LoadNamedScene(string name)
        {
            // The scene switch takes effect on the next frame, so the event below is still handled
            // in the current scene.
            SceneManager.LoadScene(name);
            eventDispatcher.SendEvent("StartLoadingScene");
        }
    }
}
