namespace Evdalor.DUCK.Audio
{
	/// <summary>
	/// Payload of AudioEventList.AudioFinished.
	/// </summary>
	public struct AudioFinishedParameters
	{
		/// <summary>
		/// The name of the channel whose clip ended.
		/// </summary>
		public string Channel;
	}
}
