using Evdalor.DUCK.Signals;

namespace Evdalor.DUCK.Audio
{
	/// <summary>
	/// The signals between the game and the SoundController.
	/// </summary>
	public static class AudioEventList
	{
		/// <summary>
		/// Plays the clip on the named channel.
		/// </summary>
		public static readonly Signal<ChangeAudioParameters> ChangeAudio = new Signal<ChangeAudioParameters>();

		/// <summary>
		/// Stops the named channel.
		/// </summary>
		public static readonly Signal<string> StopAudio = new Signal<string>();

		/// <summary>
		/// Dispatched by the SoundController when a channel that was playing falls silent.
		/// </summary>
		public static readonly Signal<AudioFinishedParameters> AudioFinished = new Signal<AudioFinishedParameters>();
	}
}
