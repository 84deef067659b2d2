// Stand-in for the Unity engine (UnityEngine.Animator, AnimatorStateInfo): plain, no state machine; keeps the
// parameters, the fired triggers and played states, and the time since the last Play.
using System.Collections.Generic;

namespace UnityEngine
{
	public class Animator : Behaviour
	{
		public float speed = 1f;

		private Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
		private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
		private List<string> m_History = new List<string>();
		private string m_State = "";
		private float m_StateTime;

		// Triggers fired and states played, oldest first.
		public IReadOnlyList<string> history { get { return m_History; } }

		// The state last started with Play ("" before any).
		public string currentState { get { return m_State; } }

		public void SetTrigger(string name)
		{
			m_History.Add(name);
			Engine.Report("animator: " + name + " on " + gameObject.name);
		}

		public void SetBool(string name, bool value)
		{
			bool old;
			if (m_Bools.TryGetValue(name, out old) && old == value) return;
			m_Bools[name] = value;
			Engine.Report("animator: " + name + " = " + (value ? "true" : "false") + " on " + gameObject.name);
		}

		public bool GetBool(string name)
		{
			bool value;
			return m_Bools.TryGetValue(name, out value) && value;
		}

		public void SetFloat(string name, float value) { m_Floats[name] = value; }

		public float GetFloat(string name)
		{
			float value;
			return m_Floats.TryGetValue(name, out value) ? value : 0f;
		}

		public void Play(string stateName)
		{
			m_State = stateName;
			m_StateTime = 0f;
			m_History.Add(stateName);
			Engine.Report("animator: play " + stateName + " on " + gameObject.name);
		}

		// One unit of normalizedTime per second of (speed-scaled) time since the last Play.
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex)
		{
			return new AnimatorStateInfo(m_State, m_StateTime);
		}

		internal override void EngineTick(float deltaTime)
		{
			m_StateTime += deltaTime * speed;
		}
	}

	public struct AnimatorStateInfo
	{
		private string m_Name;
		private float m_NormalizedTime;

		internal AnimatorStateInfo(string name, float normalizedTime)
		{
			m_Name = name;
			m_NormalizedTime = normalizedTime;
		}

		public float normalizedTime { get { return m_NormalizedTime; } }

		public bool IsName(string name) { return m_Name == name; }
	}
}
