/*
 * Packs the inspector-set category, actor names and priority into a VoiceOverObject and dispatches
 * it on the shared PlayVoiceOver signal. This happens from Start when playOnStart is set, or
 * whenever PlayVoiceOver is called.
 */
using Assets.Scripts.PlaymatHub.Controllers;
using Assets.Scripts.PlaymatHub.Objects;
using UnityEngine;

namespace Assets.Scripts.PlaymatHub
{
	public class VoiceOverPlayComponent : MonoBehaviour
	{
		[SerializeField]
		private string voiceOverCategory;
		[SerializeField]
		private string actor1Name;
		[SerializeField]
		private string actor2Name;
		[SerializeField]
		private bool playOnStart;
		[SerializeField]
		private SoundEffectsController.SoundPriorities priority;

		private void Start()
		{
			if( playOnStart )
			{
				PlayVoiceOver();
			}
		}

		public void PlayVoiceOver()
		{
			var voiceOverObject = new VoiceOverObject
			{
				SoundEffectCategory = voiceOverCategory,
				Actor1Name = actor1Name,
				Actor2Name = actor2Name,
				Priority = priority
			};

			SoundTriggerEventList.PlayVoiceOver.Dispatch( voiceOverObject );
		}
	}
}
