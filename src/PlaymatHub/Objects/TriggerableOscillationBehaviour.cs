/*
 * Moves objToMove back and forth along oscillationSize as a sine wave, completing cycles
 * oscillations in duration seconds. It then returns the object to where it was when triggered.
 * Triggers during an oscillation are ignored.
 */
using Assets.Scripts.Core.TriggerSystem.NonUseable;
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Objects
{

	public class TriggerableOscillationBehaviour : TriggerableComponent
	{
		[SerializeField] GameObject objToMove;

		[SerializeField] Vector3 oscillationSize;
		[SerializeField] float cycles;
		[SerializeField] float duration;

		private float speed;
		private float remainingAnimTime;		
		private Vector3 initialPos;
		private float startTime;
		private bool isActive;

		public override void OnTrigger(object parameters)
		{
			if (isActive) { return; }
			// Cycles per second, e.g. 3 cycles in 1.5 s is 2 per second.
			speed = cycles / duration;
			remainingAnimTime = duration;
			initialPos = objToMove.transform.localPosition;
			startTime = Time.time;
			isActive = true;
		}

		private void Oscillate()
		{
			var amount = Mathf.Sin((Time.time - startTime) * 2 * Mathf.PI * speed);
			var relPos = oscillationSize * amount;
			var pos = initialPos + relPos;
			objToMove.transform.localPosition = pos;
		}

		private void Update()
		{
			if (remainingAnimTime > 0)
			{
				remainingAnimTime -= Time.deltaTime;
				Oscillate();
			}
			else if (isActive)
			{
				isActive = false;
				// Snaps back because the last sine sample is rarely exactly zero.
				objToMove.transform.localPosition = initialPos;
			}
		}		
	}
}
