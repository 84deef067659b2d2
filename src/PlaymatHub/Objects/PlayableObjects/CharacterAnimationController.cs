namespace Assets.Scripts.PlaymatHub.Objects.PlayableObjects
{
    using Core.Events;
    using UnityEngine;

    /// <summary>
    /// Controller for Animation events and setting animator parameters.
    /// </summary>
    public class CharacterAnimationController : EventListener
    {
        /// <summary>
        /// Seconds the eyes are held open after a Celebrate action before StopOverridingEyeBlend is
        /// invoked.
        /// </summary>
        public float celebrateLength = 2.867f;

        /// <summary>
        /// Multiplied by Time.deltaTime as the Lerp factor. Lerp clamps it to 1, so at 50 any frame
        /// longer than 0.02 s jumps straight to the target weight.
        /// </summary>
        public float eyeSpeed = 50.0f;

        /// <summary>
        /// Normalized time of the current layer 0 state after which idle eyes close. With 0.6 and
        /// 0.8 they stay shut between 60% and 80% of the clip.
        /// </summary>
        public float eyeStartBlink = 0.6f;

        public float eyeStopBlink = 0.8f;

        public SkinnedMeshRenderer eyesModel;

        /// <summary>
        /// Animator for controlling Local Avatar animation properties.
        /// </summary>
        [SerializeField]
        private Animator animator;

        /// <summary>
        /// Should this controller listen for and fire animation events.
        /// </summary>
        [SerializeField]
        private bool receiveAnimationEvents;

        /// <summary>
        /// Current target eye blend value.
        /// </summary>
        private float currentEyeBlend;

        /// <summary>
        /// Is the eye blend being overriden.
        /// </summary>
        private bool overrideEyeTarget;

        /// <summary>
        /// Target eye blend amount.
        /// </summary>
        private float targetEyeBlendAmount = 100.0f;

        /// <summary>
        /// Is the character sleeping or waking up.
        /// </summary>
        private bool isSleeping;

        /// <summary>
        /// On start of script set the animator parameters.
        /// </summary>
        private void Start()
        {
            // The idle pose is set before the first UpdateCarSpeed call arrives.
            this.animator.SetFloat("Speed", 0.0f);
            if (this.receiveAnimationEvents)
            {
                // RemoveListeners checks the same flag, so adding and removing the listener stay
                // paired.
                Evdalor.DUCK.Singleton.GenericSingleton<EventDispatcher>.Instance.AddListener("CharacterAction", this.OnCharacterAction);
            }
        }

        /// <summary>
        /// Unregister from the CharacterAction animation event.
        /// </summary>
        public override void RemoveListeners()
        {
            if (this.receiveAnimationEvents)
            {
                Evdalor.DUCK.Singleton.GenericSingleton<EventDispatcher>.Instance.RemoveListener("CharacterAction", this.OnCharacterAction);
            }
        }

        /// <summary>
        /// Called by the car to update the speed of the walking.
        /// </summary>
        /// <param name="currentSpeed">Current speed of the car.</param>
        /// <param name="maxSpeed">Maximum speed of the car.</param>
        public void UpdateCarSpeed(float currentSpeed, float maxSpeed)
        {
            // Speed as a fraction of the maximum, clamped to 0..1. For example, 1.5 of 3 gives
            // 0.5, and anything above the maximum gives 1.
            float walkSpeed = Mathf.Clamp01(currentSpeed / maxSpeed);
            if (this.animator != null)
            {
                this.animator.SetFloat("Speed", walkSpeed);
                this.HandleEyeMovement(walkSpeed);
            }
        }

        /// <summary>
        /// Trigger an action programatically.
        /// </summary>
        /// <param name="action">Action to set.</param>
        public void TriggerAction(string action)
        {
            this.OnCharacterAction(action);
        }

        /// <summary>
        /// Updates the eye blend position and sets the shader property.
        /// </summary>
        public void Update()
        {
            if (this.eyesModel != null)
            {
                // Eases the weight toward the target every frame. A target change therefore blends
                // in rather than snapping, unless the factor reaches 1.
                this.currentEyeBlend = Mathf.Lerp(this.currentEyeBlend, this.targetEyeBlendAmount, this.eyeSpeed * Time.deltaTime);
                this.eyesModel.SetBlendShapeWeight(0, this.currentEyeBlend);
            }
        }

        /// <summary>
        /// Handle character action event.
        /// Set the character parameters to match the given action if not null or empty.
        /// </summary>
        /// <param name="parameters">params string[]</param>
        private void OnCharacterAction(object parameters)
        {
            // A non-string payload makes this cast throw. A null payload passes the cast and is
            // ignored below.
            string action = (string)parameters;
            if (!string.IsNullOrEmpty(action))
            {
                this.HandleCharacterAction(action);
            }
        }

        /// <summary>
        /// Set the eye target and if the character is asleep using floats for animator.
        /// </summary>
        /// <param name="eyeBlendTarget">Target Eye Blend Value.</param>
        /// <param name="asleep">Asleep status.</param>
        private void SetCharacterParameters(float eyeBlendTarget, bool asleep)
        {
            this.isSleeping = asleep;
            this.targetEyeBlendAmount = eyeBlendTarget;
        }

        /// <summary>
        /// Set the character parameters depending on the action string.
        /// </summary>
        /// <param name="action">One of (Sleep, Awake, Celebrate)</param>
        private void HandleCharacterAction(string action)
        {
            if (this.animator != null)
            {
                switch (action)
                {
                    case "Celebrate":
                        // Keeps the current sleep state but opens the eyes. overrideEyeTarget
                        // stops HandleEyeMovement from changing the target until the invoked
                        // method runs.
                        this.SetCharacterParameters(100.0f, this.isSleeping);
                        this.overrideEyeTarget = true;
                        this.Invoke("StopOverridingEyeBlend", this.celebrateLength);
                        this.animator.Play("Celebrate");
                        break;
                    case "Sleep":
                        this.SetCharacterParameters(0.0f, true);
                        this.animator.SetBool("Sleep", true);
                        break;
                    case "Awake":
                        this.SetCharacterParameters(100.0f, false);
                        this.animator.SetBool("Sleep", false);
                        break;
                }
            }
            else
            {
                // Without an animator, actions are dropped and this controller stops receiving
                // CharacterAction events.
                this.RemoveListeners();
            }
        }

        /// <summary>
        /// Invoked celebrateLength seconds after a Celebrate, lets HandleEyeMovement set the eye target again.
        /// </summary>
        private void StopOverridingEyeBlend()
        {
            this.overrideEyeTarget = false;
        }

        /// <summary>
        /// Handle the movement of the eyes.
        /// </summary>
        /// <param name="carSpeedPercentage">Speed percentage</param>
        private void HandleEyeMovement(float carSpeedPercentage)
        {
            if (this.eyesModel != null && !this.overrideEyeTarget)
            {
                // Above 10% of maximum speed the eyes stay open, whatever the sleep or blink
                // state.
                if (carSpeedPercentage > 0.1f)
                {
                    this.targetEyeBlendAmount = 100.0f;
                }
                else if (this.isSleeping)
                {
                    this.targetEyeBlendAmount = 0.0f;
                }
                else
                {
                    // The animator is not null-checked here. This is only reached through
                    // UpdateCarSpeed, which has already checked it.
                    float animationTime = this.animator.GetCurrentAnimatorStateInfo(0).normalizedTime;
                    if (animationTime > this.eyeStartBlink && animationTime < this.eyeStopBlink)
                    {
                        this.targetEyeBlendAmount = 0.0f;
                    }
                    else
                    {
                        this.targetEyeBlendAmount = 100.0f;
                    }
                }
            }
        }
    }
}
