/*
 * Moves a fish around a circle centred on this component's position by pushing fishMoveContainer
 * forward each frame and turning it toward random target headings, while the fish child wiggles
 * side to side. A trigger makes it jump: the fish's local height follows a gravity arc while it
 * keeps moving forward, with splash and drip particles and a mirrored reflection below the water
 * plane. Update runs either Jump or Move, and Jump also calls Move, so the fish keeps travelling
 * and turning in the air. A jump asked for during a turn, or too far from the centre, is queued in
 * isGoingToJump and started by Move once the turn ends.
 */
using UnityEngine;
using Assets.Scripts.Core.TriggerSystem.NonUseable;

namespace Assets.Scripts.PlaymatHub.Objects
{
	public class FishAnimationScript : TriggerableComponent
	{
		#region Constants
		/// <summary>
		/// Taken from jumpSpeedY each frame, scaled by Time.deltaTime, so vertical speed drops by
		/// 0.9 per second.
		/// </summary>
		const float GRAVITY = .9F;
		/// <summary>
		/// Swim speeds are distances per frame after this scale, e.g. min 0.5 and max 1 give 0.05
		/// to 0.1.
		/// </summary>
		const float SPEED_SCALE = .1f;
		const float FISH_X_ROTATION_THRESHOLD = 1.0F;
		const float FISH_Y_ROTATION_THRESHOLD = 1.0F;
		/// <summary>
		/// Jump pitch is this times jumpSpeedY / jumpPower: -90 degrees at launch, 0 at the top of
		/// the arc, positive once falling.
		/// </summary>
		const float FISH_JUMP_ROTATION = -90.0f;
		const float SWIM_RADIUS_THRESHOLD = .1f;
		/// <summary>
		/// Extra distance the reflection sits below the mirrored height, e.g. a fish at y 2 is
		/// reflected at -3.
		/// </summary>
		const float REFLECTION_DEPTH = 1F;
		#endregion

		#region Vars defined in editor
		[SerializeField] private float swimRadius = 5;
		[SerializeField] private float maxSwimSpeed = 1;
		[SerializeField] private float minSwimSpeed = .5F;
		[SerializeField] private float speedDamping = 0.1f;
		/// <summary>
		/// Within limitTurnProportion × swimRadius of the centre (0.5 × 5 = 2.5) new headings
		/// spread over unlimitedTurn, farther out over limitedTurn.
		/// </summary>
		[Range(0, 1), SerializeField] private float limitTurnProportion = 0.5f;
		[Range(0, 360), SerializeField] private float unlimitedTurn = 360;
		[Range(0, 360), SerializeField] private float limitedTurn = 120;
		[SerializeField] private float wiggleSpeed = 10;
		[SerializeField] private float wiggleSize = 1;
		[SerializeField] private float jumpSpeedForward = .2F;
		/// <summary>
		/// A trigger jumps at once only within swimRadius × safeJumpAmount of the centre (5 × 0.33
		/// = 1.65).
		/// </summary>
		[SerializeField] private float safeJumpAmount = .33f;
		[SerializeField] private float landingSplashHeight = 1f;
		[Range(0, 1), SerializeField] private float directionChangeProbability = .01f;
		[SerializeField] private GameObject fish;
		[SerializeField] private Transform fishReflection;
		[SerializeField] private GameObject splashParticles;
		[SerializeField] private GameObject dripParticles;
		[SerializeField] private Transform fishMoveContainer;
		[SerializeField] private Transform fishReflectionContainer;
		[SerializeField] private float turnSeconds;
		[SerializeField] private float jumpPower;
		[SerializeField] private AudioClip fishSound;
		#endregion


		#region Vars
		private float targetRotationY;
		private float targetSpeed;
		private float currentSpeed;
		private Vector3 newRotation;
		/// <summary>
		/// True from GoInNewDirection until Move reaches the target heading; while set, no new
		/// direction is chosen and triggers are queued.
		/// </summary>
		private bool isRedirecting;
		private float turnTime;
		private Transform fishTransform;
		private bool isJumping;
		private float jumpSpeedY;
		private bool isGoingToJump;
		/// <summary>
		/// Makes sure the falling fish splashes a second time only once per jump.
		/// </summary>
		private bool isLanded;
		#endregion

		public override void OnTrigger(object parameters)
		{
			// A running jump ignores triggers unless another jump is already queued.
			if (isJumping && !isGoingToJump) { return; }

			if (isRedirecting)
			{
				isGoingToJump = true;
				return;
			}

			var offsetDistance = Vector3.Distance(fishMoveContainer.position, this.transform.position);
			// Too far out: turn straight toward the centre with no random spread and queue the
			// jump, so it starts heading inward.
			if (offsetDistance > swimRadius * safeJumpAmount)
			{
				GoInNewDirection(true);
				isGoingToJump = true;
			}
			else
				StartJump();									
		}

		private void StartJump()
		{
			isGoingToJump = false;
			isLanded = false;
			jumpSpeedY = jumpPower;
			isJumping = true;
			// Replaces the swim speed; Move's damping then pulls it back toward targetSpeed frame
			// by frame.
			currentSpeed = jumpSpeedForward;
			Splash();
			dripParticles.SetActive(true);
			// Places the reflection before showing it, so it does not appear at its old pose for a
			// frame.
			ReflectFish();
			fishReflectionContainer.gameObject.SetActive(true);

			var fishJumpData = new SFXObject { Clip = fishSound };
			SoundTriggerEventList.PlaySFX.Dispatch(fishJumpData);
		}

		private void Splash()
		{
			var waterPos = fishTransform.position;
			// Splash sits on the water surface at world y 0 under the fish, not at the fish's
			// height.
			waterPos.y = 0;
			splashParticles.transform.position = waterPos;
			// Turning it off and on re-runs its activation even if it was already showing.
			splashParticles.SetActive(false);
			splashParticles.SetActive(true);
		}

		private void Start()
		{
			fishReflectionContainer.gameObject.SetActive(false);
			splashParticles.SetActive(false);
			dripParticles.SetActive(false);
			// Cached here before GoInNewDirection and Update use it.
			fishTransform = fish.transform;
			newRotation = Vector3.zero;
			GoInNewDirection();
		}

		private void GoInNewDirection(bool towardsCenter = false)
		{
			if (isRedirecting) { return; }

			var offset = Vector3.Distance(fishMoveContainer.position, this.transform.position);
			// Picks the spread of the new heading; GoInNewDirection sets a heading from a spread
			// around the direction to the centre and normalises it into 0 to 360.
			var angleLimit = offset < limitTurnProportion * swimRadius ? unlimitedTurn : limitedTurn;
			var localEulers = fishMoveContainer.localEulerAngles;
			// LookAt turns the whole container; only its y angle is kept and the old pose is
			// restored.
			fishMoveContainer.LookAt(this.transform.position);
			var centerSeekingRotation = fishMoveContainer.localEulerAngles.y;
			fishMoveContainer.localEulerAngles = localEulers;
			targetRotationY = centerSeekingRotation;
			if (!towardsCenter)
				targetRotationY += Random.value * angleLimit - angleLimit / 2;
			// Wraps into 0 to 360: -10 becomes 350, 370 becomes 10, and 0 passes through 360 back
			// to 0.
			targetRotationY = targetRotationY > 0 ? targetRotationY : 360F + targetRotationY;
			targetRotationY = targetRotationY < 360F ? targetRotationY : targetRotationY - 360F;
			targetSpeed = (Random.value * (maxSwimSpeed - minSwimSpeed) + minSwimSpeed) * SPEED_SCALE;
			isRedirecting = true;
			turnTime = 0;
		}

		private void Update()
		{
			if (isJumping)
			{
				Jump();
			}
			else
				Move();
		}

		private void Jump()
		{
			var localPos = fishTransform.localPosition;

			// The next step would go below the water, so the fish lands at 0, the jump ends and
			// the reflection is hidden.
			if (localPos.y + jumpSpeedY < 0)
			{
				localPos.y = 0;
				isJumping = false;
				fishReflectionContainer.gameObject.SetActive(false);
			}
			else
			{
				// First frame of falling below landingSplashHeight: stop dripping and splash
				// again.
				if (jumpSpeedY < 0 && localPos.y + jumpSpeedY < landingSplashHeight && !isLanded)
				{
					isLanded = true;
					dripParticles.SetActive(false);
					Splash();
				}

				localPos.y += jumpSpeedY * (1 + Time.deltaTime);
				var jumpRotation = Vector3.zero;
				jumpRotation.x = FISH_JUMP_ROTATION * (jumpSpeedY / jumpPower);
				fishTransform.localEulerAngles = jumpRotation;
			}
			fishTransform.localPosition = localPos;

			jumpSpeedY -= GRAVITY * Time.deltaTime;

			// Keeps forward travel and turning going during the jump.
			Move();

			if (isJumping)
				ReflectFish();
		}

		private void ReflectFish()
		{
			fishReflectionContainer.transform.position = fishMoveContainer.position;
			fishReflectionContainer.transform.rotation = fishMoveContainer.rotation;

			var eulerRot = fishTransform.localEulerAngles;
			eulerRot.x *= -1;
			fishReflection.localEulerAngles = eulerRot;
			var reflectionPos = fishTransform.position;
			// Mirrors the world height about y 0, then drops it by REFLECTION_DEPTH.
			reflectionPos.y *= -1;
			reflectionPos.y -= REFLECTION_DEPTH;
			fishReflection.position = reflectionPos;
		}

		private void Move()
		{
			var eulerRotation = fishTransform.localEulerAngles;
			eulerRotation.z = 0;
			eulerRotation.y = 0;

			if (eulerRotation.x > FISH_X_ROTATION_THRESHOLD && !isJumping)
			{
				// After a jump, the pitch is shrunk to a small value, e.g. 40 × 0.016 ≈ 0.64, and
				// written back below.
				eulerRotation.x *= Time.deltaTime;// rotate down
			}

			if (!isJumping)
			{
				eulerRotation.y = wiggleSize * (currentSpeed / maxSwimSpeed) * Mathf.Sin(wiggleSpeed * Time.time); // wiggle
				fishTransform.localEulerAngles = eulerRotation;
			}

			if (currentSpeed != targetSpeed)
			{
				// Closes speedDamping of the gap each frame, e.g. 0.2 toward 0.08 with 0.1 gives
				// 0.188.
				currentSpeed += (targetSpeed - currentSpeed) * speedDamping;
			}

			// While turning, the fish does not move forward; t = turnTime / turnSeconds grows
			// until LerpAngle reaches the target.
			if (Mathf.Abs(fishMoveContainer.localEulerAngles.y - targetRotationY) > FISH_Y_ROTATION_THRESHOLD)// rotate fish
			{
				turnTime += Time.deltaTime;
				newRotation = Vector3.zero;
				newRotation.y = Mathf.LerpAngle(fishMoveContainer.localEulerAngles.y, targetRotationY, turnTime / turnSeconds);
				fishMoveContainer.localEulerAngles = newRotation;
			}
			else
			{								
				// Heading reached: a queued jump starts, then the fish is pulled back inside the
				// radius, changes direction at random, or moves forward.
				if (isGoingToJump)
					StartJump();
				isRedirecting = false;
				var distanceFromCenter = Vector3.Distance(fishMoveContainer.position, this.transform.position);
				var overshoot = distanceFromCenter - swimRadius;		
				if (overshoot > SWIM_RADIUS_THRESHOLD)
				{
					// Steps back by the overshoot, e.g. distance 5.3 with radius 5 moves back 0.3,
					// then picks a new heading.
					fishMoveContainer.position += fishMoveContainer.forward * -(distanceFromCenter - swimRadius);
					GoInNewDirection();
				}
				else if (Random.value > 1 - directionChangeProbability && !isJumping)
				{
					GoInNewDirection();
				}
				else
					fishMoveContainer.position += fishMoveContainer.forward * currentSpeed; // move forward
				
			}
		}
	}
}
