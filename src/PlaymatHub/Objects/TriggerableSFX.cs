namespace Assets.Scripts.PlaymatHub.Objects
{
    using Core.TriggerSystem.NonUseable;
    using UnityEngine;

    /// <summary>
    /// Triggerable SFX - triggerable script to emit an sound.
    /// </summary>
    public class TriggerableSFX : TriggerableComponent
    {
        /// <summary>
        /// SFX to emit on trigger.
        /// </summary>
        [SerializeField]
        private AudioClip clip;

        /// <summary>
        /// Extended method from TriggerableComponent.
        /// </summary>
        /// <param name="parameters">Trigger parameters.</param>
        public override void OnTrigger(object parameters)
        {
            // With no clip assigned the trigger does nothing, and no event is sent.
            if (this.clip == null)
            {
                return;
            }

            // The clip is passed on through the PlaySFX event; this component holds no
            // AudioSource.
            var sfxObj = new SFXObject { Clip = this.clip };
            SoundTriggerEventList.PlaySFX.Dispatch(sfxObj);
        }
    }
}
