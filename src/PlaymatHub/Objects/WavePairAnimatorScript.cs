/*
 * Drives two waves from one sine wave with a random per-instance phase; wave1 is out of phase and
 * offset by 0.75, and Start gives both the same moveAmount and maxAlpha.
 */
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Objects {
    public class WavePairAnimatorScript : MonoBehaviour {
        private const float WAVE_1_SHIFT_AMOUNT = 0.75f;

        [SerializeField] private float moveAmount;
        [SerializeField] private float speed;

        private float phase;
        [SerializeField]
        WaveUpdateComponent wave1;
        [SerializeField]
        WaveUpdateComponent wave2;

        [Range(0, 1)]
        [SerializeField]
        float maxAlpha = 1f;

        private void Start() {
            wave1.OutOfPhase = true;
            wave1.MoveAmount = moveAmount;
            wave2.MoveAmount = moveAmount;
            wave1.MaxAlpha = maxAlpha;
            wave2.MaxAlpha = maxAlpha;

            phase = Random.value;
        }

        private void Update() {
            // The result lies between -1 and 1, so wave1 receives -0.25 to 1.75.
            float cos = Mathf.Sin(speed * Time.time + phase * Mathf.PI * 2);
            wave1.WaveUpdate(cos + WAVE_1_SHIFT_AMOUNT);
            wave2.WaveUpdate(cos);
        }
    }
}
