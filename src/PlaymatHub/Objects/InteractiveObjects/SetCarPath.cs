/*
 * On trigger, sends a car with a PlaymatCar and carAI along a path through the serialized
 * waypoints at speedLimit. A new tracker is made on each trigger. With an empty list the last
 * tracker is reused, and nothing happens if there is none.
 */
using Assets.Scripts.Core.TriggerSystem.NonUseable;
using Assets.Scripts.PlaymatHub.Objects.PlayableObjects;
using Assets.Scripts.PlaymatHub.Waypoints;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Objects.InteractiveObjects
{
	public class SetCarPath : TriggerableComponent
	{
		private WaypointPathTracker tracker;

        [SerializeField, Tooltip("The path to follow")]
        private List<Waypoint> waypoints = new List<Waypoint>();

        [SerializeField, Tooltip("The speed limit")]
		private float speedLimit = -1;

		public override void OnTrigger(object parameters)
		{
            if (waypoints.Count > 0)
            {
                tracker = new WaypointPath(waypoints).GenerateTracker();
            }

            // A null parameter gives a null car; a non-GameObject parameter makes this cast throw.
            var car = (GameObject)parameters;

			if (car == null || tracker == null) { return; }

			var playCar = car.GetComponent<PlaymatCar>();
			if (playCar != null && playCar.carAI != null)
				playCar.carAI.FollowPath(tracker, speedLimit);					
		}
	}
}
