using System;
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Objects
{
	/// <summary>
	/// Serialized so the inspector can set the sounds and zone type of one hotspot.
	/// </summary>
	[Serializable]
	public class HotspotSoundEffect
	{
		/// <summary>
		/// the sound that will play when the car does the correct action
		/// </summary>
		public CarAudioElement correctElement;

		/// <summary>
		/// the sound that plays when the car does the incorrect action
		/// </summary>
		public CarAudioElement[] incorrectAudioElement;

		/// <summary>
		/// The kind of zone this hotspot is on.
		/// </summary>
		public string zoneType;
	}
}
