/*
 * Serializable pairing of car names with audio clips for inspector data.
 */
using System;
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Objects
{
	[Serializable]
	public class PassingSoundEffectElement
	{
		public string[] carsInvolved;
		public AudioClip[] audioClips;
	}
}
