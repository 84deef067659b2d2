/*
 * Registers with a TriggerObject in Awake and unregisters in OnDestroy. Each trigger it receives
 * sends a StartBuild event with the serialized building name.
 */
using UnityEngine;
using Assets.Scripts.Core.Events;
using Evdalor.DUCK.Singleton;
using Assets.Scripts.PlaymatHub.Controllers;
using Assets.Scripts.Core.TriggerSystem.NonUseable;
using static Assets.Scripts.PlaymatHub.Controllers.BuildingZoneController;

namespace Assets.Scripts.PlaymatHub.Objects
{
	public class TriggerableStartBuilding : MonoBehaviour, ITriggerable
	{
		[SerializeField] BuildingNames buildingName;

		[SerializeField]
		private TriggerObject trigger;

		public void Awake()
		{
			// The trigger field must be assigned in the editor, or registration fails here.
			trigger.AddTriggerable(this);
		}

		public void OnDestroy()
		{
			trigger.RemoveTriggerable(this);
		}

		public void HandleTrigger(TriggerObject sourceTrigger, object parameters = null)
		{
			// The source trigger and parameters are not used; the event carries only the building
			// name.
			EventDispatcher.Instance.SendEvent("StartBuild", buildingName);
		}
	}
}
