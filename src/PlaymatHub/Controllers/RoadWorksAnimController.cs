using Assets.Scripts.Core.Events;
using Assets.Scripts.PlaymatHub.Objects;
using Assets.Scripts.PlaymatHub.Objects.PlayableObjects;
using Assets.Scripts.PlaymatHub.Objects.Zones;
using Evdalor.DUCK.Singleton;
using Evdalor.DUCK.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.PlaymatHub.Controllers
{
    /// <summary>
    /// Road works animation controller.
    /// </summary>
    public class RoadWorksAnimController : MonoBehaviour
    {
        /// <summary>
        /// Multipliers of removeObstacleTime. With a 2 s smoke fade-in, the car heads off at 1 s,
        /// the obstacle hides at 2 s and the path triggers at 2.2 s.
        /// </summary>
        private const float PATH_TRIGGER_TIME_OFFSET = 1.1f;
        private const float SET_DESTINATION_TIME_OFFSET = 0.5f;

        // Game Object containing the particle effect.
        [SerializeField]
        private GameObject particleSmoke;

        // Time (seconds) for the smoke to completely fade in.
        [SerializeField]
        private float smokeImageFadeInTime;

        // Time (seconds) for the smoke to completely fade out.
        [SerializeField]
        private float smokeImageFadeOutTime;

        // Time (seconds) for the obstacle to be removed, from the point of activation.
        internal float removeObstacleTime;

        // Time (seconds) for the sign to fade in.
        [SerializeField]
        private float signFadeInTime;

        // Time (Seconds) for the sign to be visible before fading out once the signFadeInTime has elapsed.
        [SerializeField]
        private float signVisibleTime;

        // Time (seconds) delay before activating the rewards (coin explosion + building piece fly).
        [SerializeField]
        private float rewardDelay = 1.5f;

        // Time (seconds) for the sign to fade out once signFadeInTime and signVisibleTime has elapsed.
        [SerializeField]
        private float signFadeOutTime;

        [SerializeField]
        private CanvasGroup signCanvasGroup;

        [SerializeField]
        private CanvasGroup smokeCanvasGroup;

        // If the controller is controlling the animation.
        private bool isActive;

        // Time (seconds) since activation.
        private float activeTime;

        private ParticleSystem smokeParticleSystem;

        // The name of the vehicle that triggers the obstacle.
        private string vehicleName;

        /// <summary>
        /// On Awake, Deactivate then get required components.
        /// </summary>
        private void Awake()
        {
            // The particle object is disabled here, and Activate re-enables it.
            Deactivate();
            smokeParticleSystem = particleSmoke.GetComponent<ParticleSystem>();

            // The obstacle hides when the smoke alpha reaches 1.
            removeObstacleTime = smokeImageFadeInTime;
        }

        /// <summary>
        /// Activates the obstacle, triggering the animations and taking control of the current animation for it.
        /// </summary>
        /// <param name="obstacle">The obstacle triggering the animations.</param>
        public void Activate(ObstacleZone obstacle)
        {
            vehicleName = obstacle.GetRequiredCarName();
            
            activeTime = 0.0f;
            particleSmoke.SetActive(true);
            signCanvasGroup.gameObject.SetActive(true);
            smokeCanvasGroup.gameObject.SetActive(true);
            isActive = true;
            
            var car = obstacle.TriggerObject.GetComponent<PlaymatCar>();

            // Disabled first so the car can path to the obstacle's own position.
            obstacle.DisableNavMeshObstacle();

            if (car)
            {
                Timer.SetTimeout(removeObstacleTime * SET_DESTINATION_TIME_OFFSET, 
                    () => { car.SetDestination(obstacle.transform.position); });
            }

            Timer.SetTimeout(removeObstacleTime,
                () => { obstacle.HideObstacle(); });


            Timer.SetTimeout(removeObstacleTime * PATH_TRIGGER_TIME_OFFSET, 
                () => { obstacle.setCarPath.OnTrigger(obstacle.TriggerObject); });


            // Rewards are timed from the sign, not the smoke. For example, 0.5 + 2 + 1.5 = 4 s.
            float onObstacleRemovedSendDelay = signFadeInTime + signVisibleTime + rewardDelay;
            Timer.SetTimeout(onObstacleRemovedSendDelay, TriggerRewards);
        }

        public void Update()
        {
            if (isActive)
            {
                UpdateAnim();
            }
        }

        /// <summary>
        /// Triggers the building rewards
        /// </summary>
        private void TriggerRewards()
        {
            GenericSingleton<EventDispatcher>.Instance.SendEvent("ObstacleRemoved", null);
            GenericSingleton<EventDispatcher>.Instance.SendEvent("CharacterAction", "Celebrate");

            var voiceOverObject = new VoiceOverObject { SoundEffectCategory = "obstruction_removed", Actor1Name = vehicleName, Actor2Name = "bob" };
            SoundTriggerEventList.PlayVoiceOver.Dispatch(voiceOverObject);
        }


        /// Updates the animation.
        /// Calculates the alpha of the images.
        /// Particle system takes care of itself through lifetime variables.
        private void UpdateAnim()
        {
            // Uses scaled time, so the fades stop while the game is paused.
            activeTime += Time.deltaTime;

            // Smoke fade
            if (activeTime < smokeImageFadeInTime)
            {
                smokeCanvasGroup.alpha = Mathf.Lerp(0, 1, activeTime / smokeImageFadeInTime);
            }
            else
            {
                // Mathf.Lerp clamps t, so alpha stays at 0 after the fade-out ends.
                smokeCanvasGroup.alpha = Mathf.Lerp(1, 0, ((activeTime - smokeImageFadeInTime) / smokeImageFadeOutTime));
            }

            // Sign fade in/out 
            if (activeTime < signFadeInTime)
            {
                // Between fade-in and fade-out, alpha keeps its last value.
                signCanvasGroup.alpha = Mathf.Lerp(0, 1, activeTime / signFadeInTime);
            }
            else if (activeTime > signFadeInTime + signVisibleTime)
            {
                signCanvasGroup.alpha = Mathf.Lerp(1, 0, (activeTime - (signFadeInTime + signVisibleTime)) / signFadeOutTime);
            }

            // The end of the particle system, not the fade timers, decides when the animation
            // stops.
            if (!smokeParticleSystem.isPlaying)
            {
                Deactivate();
            }
        }

        /// <summary>
        /// Deactivates the particle system and images.
        /// </summary>
        private void Deactivate()
        {
            particleSmoke.SetActive(false);
            signCanvasGroup.gameObject.SetActive(false);
            smokeCanvasGroup.gameObject.SetActive(false);
            isActive = false;
        }
    }
}
