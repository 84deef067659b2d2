/*
 * Plays a transition and then loads a named scene. The object hides itself in Start.
 * StartTransition shows it again, sends "StartLoadingScene", rewinds and plays every child
 * Animation, and schedules TransitionFinished after transitionLength. TransitionFinished then
 * loads sceneToLoadName.
 */
using UnityEngine;

using Evdalor.DUCK.Singleton;
using Evdalor.DUCK.Utils;

using Assets.Scripts.Core.Events;

namespace Assets.Scripts.Core.Scene
{
    public class SceneTransitionController : MonoBehaviour
    {
        [SerializeField]
        private float transitionLength;

        [SerializeField]
        private string sceneToLoadName;

        private Animation[] animations;

        private readonly EventDispatcher eventDispatcher = EventDispatcher.Instance;

        private void Awake()
        {
            // Collected in Awake, before Start deactivates the object, so every later transition
            // reuses this array.
            animations = gameObject.GetComponentsInChildren<Animation>();
        }

        private void Start()
        {
            gameObject.SetActive(false);
        }

        public void StartTransition()
        {
            gameObject.SetActive(true);

            eventDispatcher.SendEvent("StartLoadingScene", null);

            foreach (var animation in animations)
            {
                // Setting time 0 and speed 1 makes a repeated transition replay each clip from its
                // start.
                AnimationState state = animation[animation.clip.name];
                state.speed = 1f;
                state.time = 0f;

                animation.Play();
            }

            // The scene loads when this delay elapses, whether or not the animations have
            // finished.
            Timer.SetTimeout(transitionLength, TransitionFinished, false);
        }

        private void TransitionFinished()
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene(sceneToLoadName);
        }
    }
}
