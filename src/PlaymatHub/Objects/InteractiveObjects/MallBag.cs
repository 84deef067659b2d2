/*
 * Animates a bag when triggered: objToBounce squashes and hops on a sine wave that fades over
 * moveTime. The content object is reset low and small, then grows back over refillTime. Each
 * trigger restarts the bounce, but the refill restarts only after the previous one has finished.
 * Start captures the rest pose that Bounce builds on.
 */
using System;
using Assets.Scripts.Core.TriggerSystem.NonUseable;
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Objects.InteractiveObjects
{
	public class MallBag : TriggerableComponent
	{
		[SerializeField] private float jumpMultiplier = 2.5f;
		[SerializeField] private float rotationMultiplier = 10f;
		[SerializeField] private float leanMultiplier = 5f;
		[SerializeField] private float objScale = .4f;
		[SerializeField] private float maxContentY = 1.0f;
		[SerializeField] private float minContentY = 1.0f;
		[SerializeField] private float maxContentScale = 1.0f;
		[SerializeField] private float refillTime = 3.0f;

		// The object that will move.
		[SerializeField] Transform objToBounce;
		[SerializeField] float objHeight;				
		[SerializeField] float speed;

		[Range(0.01F, 1)]
		[SerializeField] float scaleAmount ;
		[SerializeField] float moveTime;
		[SerializeField] GameObject content;
		[SerializeField] float minContentScale;

		// Parameters for animation
		private float remainingRefillTime;
		private float remainingAnimTime;
		private float initialScaleY;
		private float startTime;
		private Vector3 rotation;
		private Vector3 initialPos;


		public override void OnTrigger(object parameters)
		{			
			remainingAnimTime = moveTime;			
			startTime = Time.time;
			StartContent();
		}

		private void StartContent()
		{
			// A refill in progress is not reset by further triggers.
			if (remainingRefillTime > 0) { return; }
					
			// reset
			var tmp = content.transform.localPosition;
			tmp.y = minContentY;
			content.transform.localPosition = tmp;

			tmp = Vector3.one * minContentScale;
			// Only x and z scale with the content; y stays 1.
			tmp.y = 1;
			content.transform.localScale = tmp;

			remainingRefillTime = refillTime;
		}

		private void Start()
		{
			rotation = objToBounce.localEulerAngles;
			initialScaleY = objToBounce.localScale.y;
			initialPos = objToBounce.localPosition;
		}

		private void Update()
		{
			if (remainingAnimTime > 0)
			{
				Bounce();
				remainingAnimTime -= Time.deltaTime;
			}

			if (remainingRefillTime > 0)
			{
				Refill();
				remainingRefillTime -= Time.deltaTime;
			}
		}

		private	void Refill()
		{
			// t goes from 0 at reset toward 1 as remainingRefillTime counts down.
			var newY = Mathf.Lerp(minContentY, maxContentY, 1.0f - (remainingRefillTime / refillTime));
			var tmp = content.transform.localPosition;
			tmp.y = newY;					
			content.transform.localPosition = tmp;

			// scale
			var newScale = Mathf.Lerp(minContentScale, maxContentScale, 1.0f - (remainingRefillTime / refillTime));
			tmp = Vector3.one * newScale;
			tmp.y = 1;
			content.transform.localScale = tmp;
		}

		private void Bounce()
		{			
			// Amplitude fades with remaining time, e.g. scaleAmount 0.5, half time left, sine 1,
			// objScale 0.4 gives 0.1.
			var curScaleAmount = scaleAmount * (remainingAnimTime / moveTime) * Mathf.Sin((Time.time - startTime) * speed) * objScale;

			// For a nonzero objHeight the objHeight factors cancel, so newY = initialScaleY × (1 −
			// curScaleAmount), e.g. 1 and 0.1 give 0.9.
			var newY = initialScaleY * (1.0f - (curScaleAmount) * objHeight / objHeight);
			// Hop height grows with the scale change either way, e.g. objHeight 1, newY 0.9,
			// multiplier 2.5 gives 0.25.
			var jump = Mathf.Abs((objHeight - (objHeight * newY))) * jumpMultiplier;

			var scale = objToBounce.localScale;
			scale.y = newY;			
			objToBounce.localScale = scale;


			var newPos = objToBounce.localPosition;
			newPos.y = jump + initialPos.y;						
			objToBounce.localPosition = newPos;

			// Leans forward with hop height and rolls with the signed amplitude.
			rotation.x = jump * leanMultiplier;
			rotation.z = curScaleAmount * rotationMultiplier;
			objToBounce.localEulerAngles = rotation;
		}
	}
}
