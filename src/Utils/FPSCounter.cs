/*
 * Shows the average frame rate over each refreshRate-second window in a child Text, and can cap
 * the frame rate once at startup.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.Utils
{
    public class FPSCounter : MonoBehaviour
    {
        [SerializeField][Range(0.1f, 5f)] private float refreshRate = 0.5f;
        [SerializeField] private bool enableFramesCap;
        [Range(5,300)][SerializeField] private int targetFPS = 30;

        private Text text;

        private int frames;
        private float timer;

        private void Awake()
        {
            text = GetComponentInChildren<Text>();
        }

        private void Start()
        {
            // Applied once in Start, so toggling the flag later has no effect.
            if (enableFramesCap)
                Application.targetFrameRate = targetFPS;
        }

        private void Update()
        {
            // Unscaled time keeps the reading correct when Time.timeScale is changed or set to
            // zero.
            timer += Time.unscaledDeltaTime;
            frames++;

            if (timer >= refreshRate)
            {
                // For example, 15 frames over 0.5 seconds displays "FPS: 30".
                text.text = string.Format("FPS: {0:0.#}", frames / timer);
                // Time past refreshRate is dropped rather than carried over to the next window.
                timer = frames = 0;
            }
        }
    }
}
