using System.Collections.Generic;
using Evdalor.DUCK.Utils;
using UnityEngine;

namespace Evdalor.DUCK.Audio
{
	/// <summary>
	/// Owns one AudioSource per channel, on a GameObject kept across scene loads, and plays the
	/// AudioEventList signals on them: ChangeAudio plays, StopAudio stops, and AudioFinished is
	/// dispatched when a playing channel falls silent. Only the latest SoundController listens: making
	/// one retires the one before it.
	/// </summary>
	public class SoundController
	{
		private static SoundController active;

		private readonly Dictionary<string, AudioChannelController> channels = new Dictionary<string, AudioChannelController>();

		private readonly GameObject audioObject;

		public SoundController(AudioChannelElement[] channelElements)
		{
			if(active != null)
			{
				active.Retire();
			}

			active = this;

			audioObject = new GameObject();
			audioObject.name = "SoundController";
			Object.DontDestroyOnLoad(audioObject);

			foreach(var channelElement in channelElements)
			{
				// One child per channel, named after it.
				var channelObject = new GameObject();
				channelObject.name = channelElement.Name;
				channelObject.transform.SetParent(audioObject.transform);

				channels[channelElement.Name] = new AudioChannelController(channelElement, channelObject.AddComponent<AudioSource>());
			}

			AudioEventList.ChangeAudio.Add(HandleChangeAudio);
			AudioEventList.StopAudio.Add(HandleStopAudio);
			MonoBehaviourService.Instance.OnUpdate += HandleUpdate;
		}

		/// <summary>
		/// Returns the channel's controller, or null for an unknown name.
		/// </summary>
		public AudioChannelController GetChannelByName(string channelName)
		{
			AudioChannelController channel;
			channels.TryGetValue(channelName, out channel);

			return channel;
		}

		private void HandleChangeAudio(ChangeAudioParameters parameters)
		{
			var channel = GetChannelByName(parameters.channel);

			if(channel != null)
			{
				channel.Play(parameters.clip);
			}
		}

		private void HandleStopAudio(string channelName)
		{
			var channel = GetChannelByName(channelName);

			if(channel != null)
			{
				channel.Stop();
			}
		}

		private void HandleUpdate()
		{
			foreach(var channel in channels.Values)
			{
				if(channel.CheckFinished())
				{
					AudioEventList.AudioFinished.Dispatch(new AudioFinishedParameters { Channel = channel.Channel.Name });
				}
			}
		}

		private void Retire()
		{
			AudioEventList.ChangeAudio.Remove(HandleChangeAudio);
			AudioEventList.StopAudio.Remove(HandleStopAudio);
			MonoBehaviourService.Instance.OnUpdate -= HandleUpdate;

			Object.Destroy(audioObject);
		}
	}
}
