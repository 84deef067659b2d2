namespace Assets.Scripts.PlaymatHub.Objects.PlayableObjects
{
    using Evdalor.DUCK.Utils;
    using UnityEngine;

    public class PlaymatCarHorn : MonoBehaviour
    {
        /// <summary>
        /// Write-only. It must be set before SoundHorn or StopHorn is called.
        /// </summary>
        public AudioSource horn2DAudioSource
        {
            private get;
            set;
        }

        /// <summary>
        /// Audio for car horn honk.
        /// </summary>
        public AudioClip hornClip;

        [SerializeField]
        private AudioClip hornClipStart;

        [SerializeField]
        private AudioClip hornClipMiddle;

        [SerializeField]
        private AudioClip hornClipEnd;

        private bool isSounding;

        private Timer middleTimer;

        public void SoundHorn()
        {
            this.horn2DAudioSource.loop = false;
            this.horn2DAudioSource.Stop();
            this.horn2DAudioSource.clip = this.hornClipStart;
            this.horn2DAudioSource.Play();
            // After the start clip's length, the middle clip loops until StopHorn is called. A
            // timeout still pending from an earlier press is stopped, so it cannot cut this one short.
            if (this.middleTimer != null)
            {
                this.middleTimer.Stop();
            }

            this.middleTimer = Timer.SetTimeout(this.hornClipStart.length, this.PlayMiddle);
            this.isSounding = true;
        }

        public void StopHorn()
        {
            this.horn2DAudioSource.loop = false;
            // Plays the end clip even if the horn was not sounding.
            this.horn2DAudioSource.clip = this.hornClipEnd;
            this.horn2DAudioSource.Play();
            this.isSounding = false;
        }

        private void PlayMiddle()
        {
            // The flag check keeps a StopHorn that ran before the timeout from being replaced by
            // the loop. The clip check avoids restarting a loop that is already playing.
            if (this.isSounding && this.horn2DAudioSource.clip != this.hornClipMiddle)
            {
                this.horn2DAudioSource.loop = true;
                this.horn2DAudioSource.clip = this.hornClipMiddle;
                this.horn2DAudioSource.Play();
            }
        }
    }
}
