/*
 * Shows a set of objects when triggered and hides them once a deactivateAfterSeconds countdown in
 * Update runs out. A trigger while the countdown is running is ignored, restarts the countdown and
 * re-toggles the objects, or only re-shows them without extending the time, depending on the two
 * flags.
 */
using UnityEngine;
using Assets.Scripts.Core.TriggerSystem.NonUseable;

namespace Assets.Scripts.PlaymatHub.Objects.InteractiveObjects
{	
	public class ActivateObjectForTime : TriggerableComponent
	{
		[SerializeField] private GameObject[] toActivate;			

		[SerializeField] private float deactivateAfterSeconds = 10f;

		[SerializeField] private bool deactivateFirstIfActive;

		[SerializeField] private bool doNotTriggerIfActive;

		// Parameters for animation
		private float timeRemaining;

		private bool isActive;

		public override void OnTrigger(object parameters)
		{
			if (timeRemaining > 0)
			{				
				if (doNotTriggerIfActive) { return; }
				if (deactivateFirstIfActive) { Activate(); }
			}
			else
			{				
				Activate();
			}

			SetObjectsActiveState(true);
		}

		private void Start()
		{						
			SetObjectsActiveState(false);
		}

		private void Activate()
		{
			timeRemaining = deactivateAfterSeconds;
			isActive = true;
		}

		/// <summary>
		/// Toggles the activated objects.
		/// </summary>
		private void SetObjectsActiveState(bool state)
		{		
			foreach (var item in toActivate)
			{				
				// Turning an already active item off before on re-runs its activation.
				if (state && item.activeSelf && deactivateFirstIfActive)
				{
					item.SetActive(false);
				}

				item.SetActive(state);
			}
		}														

		private void Update()
		{

			// The countdown keeps going below zero while idle; isActive makes the hiding happen
			// once per activation.
			timeRemaining -= Time.deltaTime;
			if (timeRemaining <= 0 && isActive)
			{
				SetObjectsActiveState(false);
				isActive = false;
			}
		}


	}
}
