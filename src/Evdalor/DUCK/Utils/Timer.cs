using System;
using Evdalor.DUCK.Singleton;
using UnityEngine;

namespace Evdalor.DUCK.Utils
{
	/// <summary>
	/// Driven by the service's OnUpdate. Duration above zero marks a started timer, and Reset puts
	/// it back to zero.
	/// </summary>
	public class Timer
	{

		/// <summary>
		/// Event invoked when Timer reaches target time and looping is enabled.
		/// </summary>
		public event Action<int> OnRestart;

		private int loopCount;

		private readonly MonoBehaviourService monoService;

		private Action onEnd;

		private bool isPersistent;

		/// <summary>
		/// Creates a timer and starts a time-out .
		/// </summary>
		/// <param name="duration">Duration of the timer.</param>
		/// <param name="callback">Function to call on timer time-out.</param>
		/// <param name="isPersistent">If true, Timer doesn't get cleaned up on level load.</param>
		public static Timer SetTimeout(float duration, Action callback, bool isPersistent = false)
		{
			var newTimer = new Timer(isPersistent);
			newTimer.Start(duration, callback);

			return newTimer;
		}

		public Timer(bool isPersistent = false)
		{
			this.isPersistent = isPersistent;

			Reset();

			monoService = MonoBehaviourService.Instance;

			// Non-persistent timers stop and unsubscribe when the service raises OnCleanUp.
			if(!isPersistent)
			{
				monoService.OnCleanUp += OnCleanUpHandler;
			}
		}

		public float Duration {get; private set;}

		public float ElapsedTime { get; private set;}

		public bool IsLooping { get; set; }

		public int LoopsCompleted { get; private set; }

		public float Speed { get; private set; }

		/// <summary>
		/// Returns if the timer is currently running.
		/// </summary>
		public bool IsRunning { get; private set; }

		/// <summary>
		/// Returns if the timer is currently paused.
		/// </summary>
		public bool IsPaused { get; private set; }

		/// <summary>
		/// Sets the amount of times to loop.
		/// </summary>
		/// <param name="endLoopAmount">Count of times to loop before stopping. Less than 0 is infinite.</param>
		public void SetLoopCountEnd(int endLoopAmount)
		{
			// Stop clears both the loop flag and the count, so they must be set again after a
			// Stop.
			IsLooping = true;

			loopCount = endLoopAmount;
		}

		/// <summary>
		/// Starts the timer.
		/// </summary>
		/// <param name="duration">Target Time in seconds.</param>
		/// <param name="callback">Function To call on finish</param>
		public void Start(float duration,Action callback)
		{
			if(callback == null)
			{
				throw new ArgumentNullException("callback","Callback can't be null");
			}

			// Duration stays above zero until Stop, so calling Start again on a paused or running
			// timer throws.
			if(this.Duration > 0)
			{
				throw new Exception("Timer has already been started call Continue if attempting to unpause timer");
			}

			if(duration <= 0)
			{
				throw new ArgumentException("Finish Time cannot be below or equal to zero","duration");
			}

			onEnd = callback;

			ElapsedTime = 0;
			this.Duration = duration;

			monoService.OnUpdate += OnUpdateHandler;

			IsPaused = false;
			IsRunning = true;

		}

		/// <summary>
		/// Stops the timer and resets all values to 0.
		/// </summary>
		public void Stop()
		{
			Reset();

			monoService.OnUpdate -= OnUpdateHandler;
		}


		/// <summary>
		/// Pauses the timer.
		/// </summary>
		public void Pause()
		{
			if(this.Duration > 0)
			{
				IsPaused = true;
				IsRunning = false;
				monoService.OnUpdate -= OnUpdateHandler;
			}
		}

		/// <summary>
		/// Continues the timer if paused.
		/// </summary>
		public void Continue()
		{
			// After completion Duration is zero, so Continue does nothing; nor on a running timer.
			if(IsPaused && this.Duration > 0 && ElapsedTime < this.Duration)
			{
				IsPaused = false;
				IsRunning = true;
				monoService.OnUpdate += OnUpdateHandler;
			}
		}

		/// <summary>
		/// Restarts the timer.
		/// </summary>
		public void Restart()
		{
			// This only rewinds the time and does not resume a paused timer.
			if(this.Duration > 0)
				ElapsedTime = 0;
		}

		/// <summary>
		/// Changes the speed of the timer.
		/// </summary>
		/// <param name="newSpeed">Speed of the timer measured in seconds. Default is 1</param>
		public void SetSpeed(float newSpeed)
		{
			// Stop resets Speed to 1.
			if(newSpeed <= 0)
			{
				throw new ArgumentException("Speed of timer cannot be or below zero","newSpeed");
			}

			Speed = newSpeed;
		}

		private void OnUpdateHandler()
		{
			if(this.Duration > 0)
			{
				// Speed scales game time. At Speed 2 a 3 s timer ends after 1.5 s.
				ElapsedTime += Speed * Time.deltaTime;

				if(ElapsedTime >= this.Duration)
				{
					// A looping timer's callback runs before the loop step, so it sees ElapsedTime at
					// or past Duration and LoopsCompleted not yet incremented. Any other timer is
					// stopped before its callback, so the callback may start it again.
					if(IsLooping)
					{
						onEnd();
						LoopUpdate();
					}
					else
					{
						Action callback = onEnd;
						Stop();
						callback();
					}
				}

			}
			else
			{
				// A handler still subscribed after Duration has been reset unsubscribes itself
				// here.
				Stop();
			}

		}

		private void LoopUpdate()
		{
			LoopsCompleted++;

			ElapsedTime = 0;

			// A positive count stops after that many completions: with 3, onEnd runs three times
			// and OnRestart after the first two. Negative loops forever. Zero stops after the
			// first.
			if((loopCount > 0 && LoopsCompleted < loopCount) || loopCount < 0)
			{
				OnRestart.SafeInvoke(LoopsCompleted);
			}
			else
			{
				Stop();
			}

		}

		private void Reset()
		{
			this.ElapsedTime = 0;
			this.Duration = 0;
			this.IsLooping = false;
			this.LoopsCompleted = 0;
			this.loopCount = 0;
			this.Speed = 1;
			this.IsPaused = false;
			this.IsRunning = false;
		}

		private void OnCleanUpHandler()
		{
			Debug.Log("Clean up timer");

			Stop();

			monoService.OnCleanUp -= OnCleanUpHandler;
			monoService.OnUpdate -= OnUpdateHandler;
		}
	}

}
