// Stand-in for the Unity engine (legacy UnityEngine.Animation, AnimationState, AnimationClip): plain; the default clip's
// state runs its time at its speed, and the animation stops at the clip's end unless the clip loops.
namespace UnityEngine
{
	public class AnimationClip : Object
	{
		public float length = 1f;
		public bool isLooping;
	}

	public class AnimationState
	{
		internal AnimationClip clip;

		public float speed = 1f;
		public float time;

		public string name { get { return clip.name; } }
		public float length { get { return clip.length; } }
	}

	public class Animation : Behaviour
	{
		public AnimationClip clip;

		private AnimationState m_State;
		private bool m_Playing;

		public bool isPlaying { get { return m_Playing && enabled && gameObject.activeInHierarchy; } }

		// Only the default clip has a state here.
		public AnimationState this[string name]
		{
			get
			{
				if (clip == null || clip.name != name) return null;
				if (m_State == null || m_State.clip != clip) m_State = new AnimationState { clip = clip };
				return m_State;
			}
		}

		// Plays the default clip from its state's time (a playing clip is not rewound).
		public bool Play()
		{
			if (clip == null) return false;
			if (!m_Playing) Engine.Report("animation: " + clip.name + " on " + gameObject.name);
			m_Playing = true;
			return true;
		}

		public void Stop()
		{
			m_Playing = false;
			if (m_State != null) m_State.time = 0f;
		}

		internal override void EngineTick(float deltaTime)
		{
			if (!m_Playing || clip == null) return;
			AnimationState state = this[clip.name];
			state.time += deltaTime * state.speed;
			if (state.time >= 0f && state.time <= state.length) return;
			if (clip.isLooping && state.length > 0f)
			{
				state.time = Mathf.Repeat(state.time, state.length);
				return;
			}
			Stop();
		}
	}
}
