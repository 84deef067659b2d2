namespace Assets.Scripts.PlaymatHub.Objects.PlayableObjects
{
    using UnityEngine;

    /// <summary>
    /// Turns the axle transforms toward the NavMeshAgent's steering target.
    /// </summary>
    public class WheelAxisController : MonoBehaviour
    {
        public Transform frontAxel;

        public Transform rightAxel;

        public NavMeshAgent agent;

        /// <summary>
        /// Slerp factor is maxTurnAngle divided by the angle between the axle and its target. With 1
        /// and a 20 degree gap the axle moves 1/20 of the way per frame. At 0 degrees the factor is
        /// infinite and clamps to 1.
        /// </summary>
        public float maxTurnAngle = 1f;

        private Vector3 turnDirection;

        private Quaternion wheelDirection;

        private float wheelRotationAngle;
        
        public void LateUpdate()
        {
            if (this.agent != null)
            {
                this.WheelRotationUpdate();
            }
        }

        private void WheelRotationUpdate()
        {
            if (this.agent.steeringTarget != this.transform.position)
            {
                // agent.speed is the configured maximum, not the current velocity. Below 0.1 the
                // previous wheel direction is kept.
                if (this.agent.speed > 0.1f)
                {
                    this.turnDirection = (this.agent.steeringTarget - this.transform.position).normalized;
                    this.wheelDirection = Quaternion.LookRotation(this.turnDirection);
                }
            }
            else
            {
                // At the steering target the axles face straight ahead.
                this.wheelDirection = Quaternion.LookRotation(this.transform.forward);
            }

            this.LerpWheelRotation(this.frontAxel, this.wheelDirection);
            this.LerpWheelRotation(this.rightAxel, this.wheelDirection);
        }

        private void LerpWheelRotation(Transform wheel, Quaternion newRotation)
        {
            if (wheel != null)
            {
                // The angle is the axle's own gap to its target, not the body's.
                this.wheelRotationAngle = Quaternion.Angle(wheel.rotation, newRotation);
                wheel.rotation = Quaternion.Slerp(wheel.rotation, newRotation, this.maxTurnAngle / this.wheelRotationAngle);
            }
        }
    }
}
