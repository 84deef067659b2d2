namespace Evdalor.DUCK.Audio
{
	/// <summary>
	/// Describes one audio channel for the SoundController.
	/// </summary>
	public class AudioChannelElement
	{
		/// <summary>
		/// Set on channels that play one clip at a time, so that their callers hold the next clip
		/// back until AudioFinished.
		/// </summary>
		public bool oneShotWait;

		/// <param name="name">The channel's name, used by ChangeAudio, StopAudio and AudioFinished.</param>
		/// <param name="loop">True if the channel's clips loop (music).</param>
		public AudioChannelElement(string name, bool loop)
		{
			Name = name;
			Loop = loop;
		}

		public string Name { get; private set; }

		public bool Loop { get; private set; }
	}
}
