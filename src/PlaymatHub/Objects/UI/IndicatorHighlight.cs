/*
 * Caches its AudioSource and Animation in Awake and plays or stops them only when they are not
 * already in that state, so repeated calls don't restart the sound or animation.
 */
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Objects.UI {
    public class IndicatorHighlight : MonoBehaviour {
        private AudioSource correctSound;
        private Animation animation;

        private void Awake() {
            correctSound = GetComponent<AudioSource>();
            animation = GetComponent<Animation>();
        }

        public void PlayCorrectSound() {
            if (!correctSound.isPlaying) {
                correctSound.Play();
            }
        }

        public void Animate() {
            if (!animation.isPlaying) {
                animation.Play();
            }
        }

        public void StopAnimation() {
            if (animation.isPlaying) {
                animation.Stop();
            }
        }
    }
}
