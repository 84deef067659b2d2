/*
 * Plays a highlight sound, ignoring the request while it is still playing so repeated highlights
 * don't restart it.
 */
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Objects.UI {
    public class ButtonHighlightAudio : MonoBehaviour {
        [SerializeField] private AudioSource highlightSound;

        public void PlayHighlightSound() {
            if (!highlightSound.isPlaying) {
                highlightSound.Play();
            }
        }
    }
}
