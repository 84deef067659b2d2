/*
 * Keeps the clickable play button inactive until HandleOpenAnimationCompleted, which swaps it in
 * for the opening play button and starts the title music.
 */
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Objects.UI {
    public class MainMenu : MonoBehaviour {
        [SerializeField] private GameObject openingPlayButtonObject;
        [SerializeField] private GameObject clickablePlayButtonObject;
        [SerializeField] private AudioSource titleMusic;

        public void HandleOpenAnimationCompleted() {
            clickablePlayButtonObject.SetActive(true);
            openingPlayButtonObject.SetActive(false);
            titleMusic.Play();
        }

        private void Start() {
            clickablePlayButtonObject.SetActive(false);
        }
    }
}
