/*
 * Moves a wave along local z and sets its material alpha from the value WavePairAnimatorScript
 * passes each frame, holding position and colour whenever the computed alpha is negative.
 */
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Objects {
    [RequireComponent(typeof(Renderer))]
    public class WaveUpdateComponent : MonoBehaviour {
        private bool outOfPhase;
        private float moveAmount;
        private Vector3 initialPos;
        private Material material;
        private Vector3 newPos = Vector3.zero;
        private float maxAlpha;

        public bool OutOfPhase { set { outOfPhase = value; } }
        public float MoveAmount { set { moveAmount = value; } }
        public float MaxAlpha { get { return maxAlpha; } internal set { maxAlpha = value; } }

        private void Start() {
            initialPos = transform.localPosition;
            material = GetComponent<Renderer>().material;
        }

        public void WaveUpdate(float timeCos) {
            // Maps -1..1 onto 0..2·moveAmount; with moveAmount 0.5 and input 0.5 this gives 0.75,
            // mirrored to 0.25 when out of phase.
            float currentPos = moveAmount * timeCos + moveAmount;
            newPos = initialPos;
            newPos.z = outOfPhase ? moveAmount - currentPos + moveAmount : currentPos;
            var c = material.color;
            float alpha = Mathf.Clamp((timeCos * maxAlpha), -maxAlpha, maxAlpha);
            // The in-phase wave therefore updates only while its input is at most 0, and the
            // out-of-phase one only while it is at least 0.
            alpha = outOfPhase ? alpha : -alpha;
            if (alpha >= 0) {
                transform.localPosition = newPos;
                var newColor = new Color(c.r, c.g, c.b, alpha);
                material.color = newColor;
            }
        }
    }
}
