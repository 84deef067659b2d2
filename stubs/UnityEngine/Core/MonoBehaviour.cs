// Stand-in for the Unity engine (UnityEngine.MonoBehaviour, Coroutine, WaitForSeconds): plain.
// Messages (Awake, Start, Update ...) are found by name and sent by Engine; coroutines run after Update.
using System.Collections;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;          // Awake was sent
		internal bool enableNotified;  // OnEnable was sent and OnDisable not yet
		internal bool started;         // Start was sent

		public MonoBehaviour()
		{
		}

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutine(this, routine, null); }

		public void StopCoroutine(Coroutine routine) { Engine.StopCoroutine(this, null, routine); }

		public void Invoke(string methodName, float time) { Engine.Invoke(this, methodName, time); }
	}

	public sealed class Coroutine
	{
		internal MonoBehaviour owner;
		internal IEnumerator routine;
		internal int resumeFrame;
		internal double resumeTime;
		internal bool done;
	}

	public sealed class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
}
