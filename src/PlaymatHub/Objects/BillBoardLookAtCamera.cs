/*
 * Each LateUpdate turns the object to face along the main camera's forward direction, so it stays
 * parallel to the view instead of pointing at the camera's position.
 */
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Objects
{
    public class BillBoardLookAtCamera : MonoBehaviour
    {
        private Transform lookAtTarget;

        void Start()
        {
            lookAtTarget = Camera.main.transform;
        }

        void LateUpdate()
        {
            Vector3 targetPos = transform.position + lookAtTarget.rotation * Vector3.forward;
            transform.LookAt(targetPos);
        }
    }
}
