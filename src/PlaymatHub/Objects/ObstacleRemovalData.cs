using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Objects
{
	/// <summary>
	/// Struct that holds additional data for a randomly spawnable obstacle.
	/// </summary>
	public class ObstacleRemovalData
	{
		/// <summary>
		/// Name of the car that's required to unblock the obstacle.
		/// </summary>
		public string RequiredCarName { get; set; }
		
		/// <summary>
		/// List of waypoints around the obstacle.
		/// </summary>
		public Transform[] AdjacentWaypoints { get; set; }
	}
}
