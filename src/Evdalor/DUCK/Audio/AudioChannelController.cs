using UnityEngine;

namespace Evdalor.DUCK.Audio
{
	/// <summary>
	/// Plays one channel's clips on its AudioSource and tells when the channel falls silent.
	/// </summary>
	public class AudioChannelController
	{
		/// <summary>
		/// True from a Play until the end of that sound has been reported.
		/// </summary>
		private bool isSounding;

		public AudioChannelController(AudioChannelElement channel, AudioSource audioSource)
		{
			Channel = channel;
			ChannelAudioSource = audioSource;
			ChannelAudioSource.loop = channel.Loop;
		}

		public AudioChannelElement Channel { get; private set; }

		public AudioSource ChannelAudioSource { get; private set; }

		/// <summary>
		/// Plays the clip. Music and oneShotWait channels play one clip at a time, from its start,
		/// replacing the one before; other channels play it over what they already play. A null
		/// clip stops the channel.
		/// </summary>
		public void Play(AudioClip clip)
		{
			if(clip == null)
			{
				Stop();
				return;
			}

			if(Channel.Loop || Channel.oneShotWait)
			{
				ChannelAudioSource.clip = clip;
				ChannelAudioSource.Play();
			}
			else
			{
				ChannelAudioSource.PlayOneShot(clip);
			}

			isSounding = true;
		}

		public void Stop()
		{
			ChannelAudioSource.Stop();
		}

		/// <summary>
		/// Returns true once when the sound started by Play is no longer playing, whether it ended
		/// or was stopped. Called once a frame.
		/// </summary>
		public bool CheckFinished()
		{
			if(isSounding && !ChannelAudioSource.isPlaying)
			{
				isSounding = false;
				return true;
			}

			return false;
		}
	}
}
