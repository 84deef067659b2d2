/*
 * Spins objToSpin about its local y axis for moveTime seconds after a trigger, adding speed
 * degrees per frame, then slowing linearly to zero over the final slowDownTime.
 */
using Assets.Scripts.Core.TriggerSystem.NonUseable;
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Objects.InteractiveObjects
{
	public class Spinner : TriggerableComponent
	{
		// The object that will move.
		[SerializeField] private Transform objToSpin;

		[SerializeField] private float speed;
		[SerializeField] private float moveTime;
		[Range(0.01f, 1)]
		[SerializeField] private float slowDownAmount;

		[SerializeField] private bool doNotTriggerIfActive;

		// Parameters for animation
		private float remainingAnimTime;
		private Vector3 rotation;
		private float slowDownTime;
		private const float minSlowDownTime = 0.01f;

		public override void OnTrigger(object parameters)
		{
			if (doNotTriggerIfActive && remainingAnimTime > 0) { return; }
			remainingAnimTime = moveTime;
		}

		private void Start()
		{
			rotation = objToSpin.localEulerAngles;
			// Slowdown length is moveTime × (1 − slowDownAmount), e.g. 4 and 0.25 give 3 seconds,
			// kept between 0.01 and moveTime.
			slowDownTime = Mathf.Clamp(moveTime - (moveTime*slowDownAmount), minSlowDownTime, moveTime);
		}

		private void Update()
		{
			if (remainingAnimTime > 0)
			{
				// Full speed for the first moveTime − slowDownTime seconds (1 s above), then speed
				// × remaining / slowDownTime.
				var curSpeed = (moveTime - remainingAnimTime) < (moveTime - slowDownTime) ?
					speed :
					speed * (remainingAnimTime / slowDownTime);

				remainingAnimTime -= Time.deltaTime;
				rotation.y += curSpeed;
				objToSpin.localEulerAngles = rotation;
			}
		}
	}
}
