namespace Assets.Scripts.PlaymatHub.Objects.PlayableObjects
{
    using System.Linq;
    using Core.TriggerSystem;
    using Core.TriggerSystem.Triggers;
    using UnityEngine;

    /// <summary>
    /// Fires only for listed cars. It can also require the car to face the trigger's direction and
    /// to be dragged.
    /// </summary>
    public class PlaymatEnterCollisionTrigger : EnterCollisionTrigger
    {
        [SerializeField] protected bool isOneWay;
        /// <summary>
        /// 0.5 accepts cars whose heading is less than 60 degrees from the trigger's heading.
        /// </summary>
        [SerializeField] private float directionTolerance = 0.5f; // Value from -1 to 1 indicating tolerance of direction, where 0 is perpendicular and 1 is exactly the same direction. 
        /// <summary>
        /// Compared to carName ignoring case. An empty array lets no car trigger.
        /// </summary>
        public string[] carsAllowedToTrigger;

        /// <summary>
        /// When false, cars that are not being dragged can also trigger.
        /// </summary>
        public bool playerControlled = true;

        public override void OnTrigger(object parameters)
        {
            if (this.CheckTrigger(parameters))
            {
                base.OnTrigger(parameters);
            }
        }
        
        /// <summary>
        /// Checks if trigger has collided with an allowed car, has the right speed and has the right direction.
        /// </summary>
        /// <param name="parameters">Collision object.</param>
        /// <returns>True if parameters are correct, false otherwise.</returns>
        protected bool CheckTrigger(object parameters)
        {
            // Checking if parameter is a gameObject
            GameObject carObject = parameters as GameObject;
            // Unity's bool conversion also rejects destroyed objects.
            if (!carObject)
            {
                return false;
            }

            // Checking if object is a car
            PlaymatCar carScript = carObject.GetComponent<PlaymatCar>();
            if (!carScript)
            {
                return false;
            }

            // Checking for invalid game objects and car scripts
            if (carObject == null || carScript == null)
            {
                return false;
            }

            // Checking whether this is a one way trigger and the car hasn't got the right direction
            if (this.isOneWay && !this.IsDirectionCorrect(carScript))
            {
                return false;
            }

            // Checking if the car is allowed to trigger
            if (this.carsAllowedToTrigger.All(carName => !string.Equals(carName, carScript.carName, System.StringComparison.CurrentCultureIgnoreCase)))
            {
                return false;
            }

            // Checking if trigger is dragging the car
            if (!carScript.IsDragging && this.playerControlled)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Returns a Vector3 object with normalized x and z containing the direction of the transform as the angle.
        /// </summary>
        /// <param name="angle">The angle to convert</param>
        /// <returns>A Vector3 with normalized x and z, 0 for y</returns>
        public Vector3 GetNormalizedDirectionFromAngle(float angle)
        {
            // Yaw becomes a unit vector on XZ: 0 degrees gives (0, 0, 1) and 90 degrees gives (1,
            // 0, 0).
            float angleInRad = angle * Mathf.Deg2Rad;
            float x = Mathf.Sin(angleInRad);
            float z = Mathf.Cos(angleInRad);
            return new Vector3(x, 0, z);
        }

        /// <summary>
        /// Checks whether the car has the right direction according to the trigger.
        /// </summary>
        /// <param name="car">The car controller.</param>
        /// <returns>True if the directions are matching.</returns>
        protected bool IsDirectionCorrect(PlaymatCar car)
        {
            Vector3 carDirection = this.GetNormalizedDirectionFromAngle(car.gameObject.transform.eulerAngles.y);
            Vector3 triggerDirection = this.GetNormalizedDirectionFromAngle(this.transform.eulerAngles.y);

            // Both vectors have unit length, so the dot product is the cosine of the yaw
            // difference.
            float dotProduct = Vector3.Dot(carDirection, triggerDirection);

            return dotProduct > this.directionTolerance;   
        }
    }
}
