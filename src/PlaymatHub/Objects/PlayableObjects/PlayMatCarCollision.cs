namespace Assets.Scripts.PlaymatHub.Objects.PlayableObjects
{
    using Evdalor.DUCK.Utils;
    using PlaymatHub.Controllers;
    using UnityEngine;

    /// <summary>
    /// The horn source's clip is copied from the car's horn in Start, so car and its CarHorn must
    /// be assigned by then.
    /// </summary>
    [RequireComponent(typeof(AudioSource))]
    public class PlayMatCarCollision : MonoBehaviour
    {
        public const string CAR_COLLISION = "CarCollision";

        /// <summary>
        /// Car the script is attached to.
        /// </summary>
        [SerializeField]
        private PlaymatCar car;

        /// <summary>
        /// Audiosource positioned at horn location
        /// </summary>
        [SerializeField]
        private AudioSource inWorldCarHornSource;

        /// <summary>
        /// State flag: Is the car colliding or not.
        /// </summary>
        private bool collided = false;

        /// <summary>
        /// Upper bound, in seconds, of the random wait before honking.
        /// </summary>
        [SerializeField]
        private float hornDelayMax = 0.5f;

        private void Start()
        {
            this.inWorldCarHornSource.clip = this.car.CarHorn.hornClip;
        }

        /// <summary>
        /// On enter of a carcollison prefab play car clip if not already playing.
        /// </summary>
        /// <param name="other">collider.</param>
        private void OnTriggerEnter(Collider other)
        {
            if (other.transform.tag == PlayMatCarCollision.CAR_COLLISION)
            {
                // A car being dragged plays a collision voice-over instead of its horn.
                if (this.car.IsDragging)
                {
                    var voiceOverObject = new VoiceOverObject
                    {
                        SoundEffectCategory = "collision",
                        Actor1Name = this.car.carName,
                        Actor2Name = "bob"
                    };
                    SoundTriggerEventList.PlayVoiceOver.Dispatch(voiceOverObject);
                }
                else if (!this.inWorldCarHornSource.isPlaying)
                {
                    // The float overload of Random.Range, so the wait is anywhere from 0 to
                    // hornDelayMax seconds.
                    float delay = Random.Range(0, this.hornDelayMax);
                    Timer.SetTimeout(delay, this.inWorldCarHornSource.Play);
                }
            }
        }
    }
}
