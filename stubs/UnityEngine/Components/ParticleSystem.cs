// Stand-in for the Unity engine (UnityEngine.ParticleSystem): plain, emits nothing; plays for `duration` seconds,
// started by Play() or, with playOnAwake, whenever its object becomes active.
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float duration = 5f;
		public bool loop;
		public bool playOnAwake = true;

		private bool m_Playing;
		private float m_Time;
		private int m_LastTick = -10;

		public bool isPlaying
		{
			get
			{
				if (!gameObject.activeInHierarchy) return false;
				CheckActivated();
				return m_Playing;
			}
		}

		public void Play()
		{
			m_Playing = true;
			m_Time = 0f;
			m_LastTick = Engine.frameCount;
			Engine.Report("particles: " + gameObject.name);
		}

		public void Stop()
		{
			m_Playing = false;
			m_Time = 0f;
		}

		// Not ticked last frame means the object was inactive (or new): it stopped then, and starts
		// again now if it plays on awake.
		private void CheckActivated()
		{
			if (m_LastTick >= Engine.frameCount - 1) return;
			m_LastTick = Engine.frameCount;
			Stop();
			if (playOnAwake) Play();
		}

		internal override void EngineTick(float deltaTime)
		{
			CheckActivated();
			m_LastTick = Engine.frameCount;
			if (!m_Playing) return;
			m_Time += deltaTime;
			if (m_Time < duration) return;
			if (loop && duration > 0f) m_Time %= duration;
			else Stop();
		}
	}
}
