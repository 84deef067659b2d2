// Stand-in for the Unity engine (UnityEngine.AudioSource, AudioListener, UnityEngine.Audio.AudioMixerGroup): plain, plays
// nothing; a clip counts as playing for its length (from activation with playOnAwake) and each start is reported to the host.
namespace UnityEngine
{
	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public bool loop;
		public float volume = 1f;
		public bool playOnAwake = true;
		public Audio.AudioMixerGroup outputAudioMixerGroup;

		private bool m_Playing;
		private float m_Time;
		private float m_OneShotLeft;
		private int m_LastTick = -10;

		public bool isPlaying { get { return (m_Playing || m_OneShotLeft > 0f) && enabled && gameObject.activeInHierarchy; } }

		// Seconds into the current clip.
		public float time { get { return m_Time; } }

		public void Play()
		{
			if (clip == null || !enabled || !gameObject.activeInHierarchy) return;
			m_Playing = true;
			m_Time = 0f;
			m_LastTick = Engine.frameCount;
			Report(clip);
		}

		public void Stop()
		{
			m_Playing = false;
			m_Time = 0f;
			m_OneShotLeft = 0f;
		}

		public void PlayOneShot(AudioClip oneShot) { PlayOneShot(oneShot, 1f); }

		public void PlayOneShot(AudioClip oneShot, float volumeScale)
		{
			if (oneShot == null || !enabled || !gameObject.activeInHierarchy) return;
			m_OneShotLeft = Mathf.Max(m_OneShotLeft, oneShot.length);
			m_LastTick = Engine.frameCount;
			Report(oneShot);
		}

		private void Report(AudioClip played)
		{
			string muted = AudioListener.volume <= 0f || volume <= 0f ? " (muted)" : "";
			Engine.Report("audio: " + played.name + " on " + gameObject.name + (loop && played == clip ? " (loop)" : "") + muted);
		}

		internal override void EngineTick(float deltaTime)
		{
			// Missed a frame: the source was inactive or disabled, which stops it; it starts again with playOnAwake.
			if (m_LastTick < Engine.frameCount - 1)
			{
				Stop();
				if (playOnAwake) Play();
			}
			m_LastTick = Engine.frameCount;
			if (m_OneShotLeft > 0f) m_OneShotLeft -= deltaTime;
			if (!m_Playing) return;
			m_Time += deltaTime;
			float length = clip != null ? clip.length : 0f;
			if (m_Time < length) return;
			if (loop && length > 0f) m_Time %= length;
			else Stop();
		}
	}

	public class AudioListener : Behaviour
	{
		private static float s_Volume = 1f;

		// Global volume, 0 mutes (the host sees "(muted)" on what plays).
		public static float volume { get { return s_Volume; } set { s_Volume = value; } }
	}
}

namespace UnityEngine.Audio
{
	public class AudioMixerGroup : Object
	{
	}
}
