/*
 * Spins the object at rotationSpeed degrees per second on each local axis. It keeps its own
 * running angle vector, so it never reads back Euler angles that Unity may have re-normalised.
 */
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Objects
{
    public class ContinuousRotationBehaviour : MonoBehaviour
    {
        [SerializeField]
        private Vector3 rotationSpeed;
        Vector3 objRotation;

        void Start()
        {
            objRotation = transform.localEulerAngles;
        }

        void Update()
        {
            objRotation += rotationSpeed * Time.deltaTime;
            transform.localEulerAngles = objRotation;
        }
    }
}
