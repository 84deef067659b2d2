/*
 * Keeps a car's indicator parallel to the camera view, and each frame moves it from its starting
 * position according to how far the camera is from it. It shifts sideways with the camera's x
 * distance and pulls in along z as the camera comes closer.
 */
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Objects
{
    public class CarIndicatorLookAtCamera : MonoBehaviour
    {
        private const float MAX_DIST_Z = 44.3f;
        private const float MIN_DIST_Z = 11.7f;

        private const float MAX_DIST_X = 30f;
        private const float MIN_DIST_X = -30f;

        private const float X_Z_ADJUST = 1.4f;
        private const float X_ADJUST = 7.98f;
        private const float Z_ADJUST = -3.3f;

        private Vector3 initialPos;

        private Transform lookAtTarget;

        void Start()
        {
            lookAtTarget = Camera.main.transform;
            initialPos = transform.position;
        }

        void LateUpdate()
        {
            Vector3 targetPos = transform.position + lookAtTarget.rotation * Vector3.forward;
            transform.LookAt(targetPos);

            // Measured from the current position, which already includes last frame's offset, not
            // from initialPos.
            float dist_x = lookAtTarget.position.x - transform.position.x;
            float dist_z = lookAtTarget.position.z - transform.position.z;

            // 0 when the camera is 11.7 units away in z, 1 at 44.3, and not clamped. For example,
            // a distance of 28 gives (28 - 11.7) / 32.6 = 0.5.
            float ratio = (dist_z - MIN_DIST_Z) / (MAX_DIST_Z - MIN_DIST_Z);

            Vector3 finalPosition = initialPos;
            // The x distance is scaled by the 60-unit width and by a factor falling from 1.4 to
            // 1.0 as ratio goes from 0 to 1. For example, dist_x 30 and ratio 0.5 give 7.98 × 0.5
            // × 1.2 ≈ 4.79.
            finalPosition.x += X_ADJUST * (dist_x / (MAX_DIST_X - MIN_DIST_X) * (-0.4f * ratio + X_Z_ADJUST));

            // The z shift is -3.3 at ratio 0 and 0 at ratio 1.
            finalPosition.z += (1 - ratio) * Z_ADJUST;

            transform.position = finalPosition;
        }
    }
}
