using System.Collections.Generic;
using System.Linq;
using Evdalor.DUCK.Utils;
using UnityEngine;
using Assets.Scripts.PlaymatHub.Controllers;

namespace Assets.Scripts.PlaymatHub.Objects
{
	/// <summary>
	/// Switches on random obstacles in child zones, keeping at most maxObstacles active.
	/// </summary>
	public class ObstacleSpawner : MonoBehaviour
	{
		[Range(0, 10)]
		[Tooltip("Max obstacles allowed on the map.")]
		[SerializeField] private int maxObstacles = 3;

		/// <summary>
		/// The minimum possible time before spawning the next random obstacle.
		/// </summary>
		[Range(0, 60)]
		[SerializeField] float minSpawnDelay = 1;

		/// <summary>
		/// The maximum possible time before spawning the next random obstacle.
		/// </summary>
		[Range(0, 60)]
		[SerializeField] float maxSpawnDelay = 10;

		List<ObstacleZoneController> controllers;

		int activatedObstaclesCount;

		private void Awake()
		{
			// Ids are child indices, so they follow the hierarchy order.
			controllers = GetComponentsInChildren<ObstacleZoneController>().ToList();
			for (var i = 0; i < controllers.Count; i++)
			{
				controllers[i].ObstacleId = i;
				controllers[i].OnHotSpotComplete += HandleZoneComplete;
			}
		}

		private void Start()
		{
			SpawnRandomObstacle();
		}

		/// <summary>
		/// Starts a timer to spawn the next random obstacle. Does nothing if the max number of obstacles has been reached.
		/// </summary>
		private void SpawnRandomObstacle()
		{
			// Return if the maximum number of obstacles has been reached
			if (activatedObstaclesCount >= maxObstacles) { return; }


            // Each attempt waits a random delay between minSpawnDelay and maxSpawnDelay.
            float spawnTimerLen = Random.Range(minSpawnDelay, maxSpawnDelay);
            Timer.SetTimeout(spawnTimerLen, () =>
            {
	            // Only empty zones off screen can get an obstacle, so none appears in view.
	            var viableControllers = controllers.Where(controller =>
	                !controller.transform.IsInViewOf(Camera.main) && !controller.HasObstacleActivated).ToList();

	            if (viableControllers.Count > 0)
	            {
	                var randomController = viableControllers.Random();
	                randomController.ActivateOne();
	                activatedObstaclesCount++;
	            }

	            // Reschedules whether or not one was placed; the loop stops at the maximum and
	            // HandleZoneComplete restarts it.
	            SpawnRandomObstacle();
            });
		}

		/// <summary>
		/// Spawn a new random obstacle once one has been cleared.
		/// </summary>
		private void HandleZoneComplete()
		{
			// Frees a slot when a zone is cleared; restarts the loop only if it had stopped at the maximum,
			// so one loop runs.
			if (activatedObstaclesCount-- >= maxObstacles) { SpawnRandomObstacle(); }
		}
	}	
}
