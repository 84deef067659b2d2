using Assets.Scripts.Core.TriggerSystem.NonUseable;
using Evdalor.DUCK.Utils;
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Objects.InteractiveObjects
{	
	public class Helicopter : TriggerableComponent
	{
		[SerializeField] private AudioSource rotaStartAudioSource;
		[SerializeField] private AudioSource rotaLoopAudioSource;

		[SerializeField] private Animator animator;
		[SerializeField] private Transform startTransform;

		[SerializeField] private float resetTime = 10.0f;
		[SerializeField] private float resetCheckTime = 2.0f;

		/// <summary>
		/// True while parked at the start spot.
		/// </summary>
		private bool isWaiting = true;

		/// <summary>
		/// Plays the rota start up sound.
		/// </summary>
		public void PlayRotaStartUpSound()
		{
			rotaStartAudioSource.Play();
		}

		/// <summary>
		/// Plays the rota loop sound.
		/// </summary>
		public void PlayRotaLoopSound()
		{
			rotaLoopAudioSource.Play();
		}

		/// <summary>
		/// Executes the helicopter's animation. Makes the helicopter leave and return.
		/// </summary>
		public override void OnTrigger(object parameters)
		{
			// Only a parked helicopter takes off; further taps wait for Reset.
			if (isWaiting)
			{
				animator.SetTrigger("TakeOff");
				Timer.SetTimeout(resetTime, CheckForReset);
				isWaiting = false;
			}
		}

		/// <summary>
		/// Checks whether the helicopter should come back..
		/// </summary>
		void CheckForReset()
		{
			// It comes back only once its start spot is off screen. The first check is after
			// resetTime, then one every resetCheckTime seconds.
			if (startTransform.IsInViewOf(Camera.main))
			{
				Timer.SetTimeout(resetCheckTime, CheckForReset);
			}
			else
			{
				animator.SetTrigger("Reset");
				isWaiting = true;
			}
		}
	}
}
