/*
 * Registers with a TriggerObject in Awake and unregisters in OnDestroy. Each trigger sends a
 * StartObstacleRemoval event carrying the linked zone controller's ObstacleId.
 */
using UnityEngine;
using Assets.Scripts.Core.Events;
using Evdalor.DUCK.Singleton;
using Assets.Scripts.PlaymatHub.Controllers;
using Assets.Scripts.Core.TriggerSystem.NonUseable;

namespace Assets.Scripts.PlaymatHub.Objects
{
	public class TriggerableStartObstacleRemoval : MonoBehaviour, ITriggerable
	{
		[SerializeField]
		private ObstacleZoneController obstacleZoneController;

		[SerializeField]
		private TriggerObject trigger;
		
		public void Awake()
		{
			trigger.AddTriggerable(this);
		}

		public void OnDestroy()
		{
			trigger.RemoveTriggerable(this);
		}

		public void HandleTrigger(TriggerObject sourceTrigger, object parameters = null)
		{
			// ObstacleId is read when the trigger fires, so the value current at that time is
			// sent.
			EventDispatcher.Instance.SendEvent("StartObstacleRemoval", obstacleZoneController.ObstacleId);
		}
	}
}
