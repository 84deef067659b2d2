/*
 * Defines the payload type for sound effects and the two static signals that components dispatch
 * to request voice-overs and sound effects.
 */
using Assets.Scripts.PlaymatHub.Controllers;
using Assets.Scripts.PlaymatHub.Objects;
using Evdalor.DUCK.Signals;
using UnityEngine;

namespace Assets.Scripts.PlaymatHub
{
	public class SFXObject
	{
		public AudioClip Clip;
	}
	public class SoundTriggerEventList : ScriptableObject
	{
		public static readonly Signal<VoiceOverObject> PlayVoiceOver = new Signal<VoiceOverObject>();
		public static readonly Signal<SFXObject> PlaySFX = new Signal<SFXObject>();
	}
}
