/*
 * Lowers a flag by moveAmount on one trigger and raises it back on the next, each over moveTime
 * seconds. Start records the raised height, and triggers are ignored while a move is running,
 * meaning direction is nonzero.
 */
using UnityEngine;
using Assets.Scripts.Core.TriggerSystem.NonUseable;

namespace Assets.Scripts.PlaymatHub.Objects.InteractiveObjects
{	
	public class FlagPole : TriggerableComponent
	{		
		// The object that will move.
		[SerializeField] private Transform flag;

		[SerializeField] private float moveAmount;
		[SerializeField] private float moveTime;

		// Parameters for animation
		private int direction; // -1 for down, 1 for up
		private float moved;
		private float startPosY;

		private Vector3 pos;

		public override void OnTrigger(object parameters)
		{
			if (direction != 0) { return; }
			// If the flag is still above the lowered height it goes down, otherwise up.
			direction = flag.localPosition.y > startPosY - moveAmount ? -1 : 1;
		}

		private void Start()
		{
			pos = flag.localPosition;
			startPosY = flag.localPosition.y;
		}

		private void Update()
		{
			if (direction == 0) { return; }

			var currentMove = (moveAmount / moveTime) * Time.deltaTime;
			// The last step snaps to the exact end height instead of overshooting; e.g. moveAmount
			// 2 over moveTime 1 moves 2 units per second.
			if (moved + currentMove > moveAmount)
			{
				SetFlagY(startPosY - (direction == -1 ? moveAmount : 0.0F));
				direction = 0;
				moved = 0;
			}
			else
			{
				moved += currentMove;
				SetFlagY(flag.localPosition.y + currentMove * direction);
			}
		}

		/// <summary>
		/// Sets the object's Y position.
		/// </summary>
		private void SetFlagY(float newY)
		{
			pos.y = newY;
			flag.localPosition = pos;
		}
	}
}
