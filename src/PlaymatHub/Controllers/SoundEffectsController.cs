/*
 * Turns play requests into calls on the shared audio signals. Start parses the voice-over file
 * names in the "voice_over" list of soundJson into a lookup by category, first actor and second
 * actor, and subscribes to the voice-over, SFX, audio-finished and wrong-hotspot events. A
 * voice-over request picks a random matching file, may swap it for the "all" variant, loads the
 * localised clip from Resources and passes it to PlayAudio. PlayAudio either plays at once,
 * replaces what is playing, or queues one clip per channel. The busy flags and the queue are
 * cleared and drained by HandleAudioFinished, so every busy flag relies on a later finished event
 * for its channel.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Evdalor.DUCK.Audio;
using Evdalor.DUCK.Signals;
using Evdalor.DUCK.Utils;
using SimpleJSON;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Assertions;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Assets.Scripts.Core.Localisation;
using Assets.Scripts.PlaymatHub.Objects;

namespace Assets.Scripts.PlaymatHub.Controllers
{
    public class SoundEffectsController : MonoBehaviour
    {
        private const String LOCALISED_AUDIO_PATH = "Audio/Localisation/";
		/// <summary>
		/// When an "all" variant exists it replaces the actor-specific clip if Random.value is
		/// below 0.8, so about four requests in five.
		/// </summary>
		private const float CHANCE_OF_PLAYING_ALL_CLIP = 0.8f;
		/// <summary>
		/// Seconds between a channel finishing and its queued clip starting.
		/// </summary>
		private const float DELAY_BETWEEN_QUEUED_SOUNDS = 0.3f;
		/// <summary>
		/// With a cap of 1, at most one clip waits per channel, and clips asked for while it waits
		/// are dropped.
		/// </summary>
		private const int MAX_QUEUED_SOUNDS = 1;

        [SerializeField]
        private TextAsset soundJson;

        [SerializeField]
        private AudioMixerGroup voiceOverMixerGroupMixer;

        private JSONNode soundData;
        /// <summary>
        /// Category, then first actor, then second actor, leading to every file name with that
        /// combination.
        /// </summary>
        private Dictionary<string, Dictionary<string, Dictionary<string, List<string>>>> voiceOverDictionary;
        /// <summary>
        /// Set only when PlayAudio starts a high-priority or oneShotWait clip and cleared by
        /// HandleAudioFinished. A channel with no entry counts as not busy.
        /// </summary>
        private Dictionary<string, bool> channelsBusy;
        /// <summary>
        /// Clips waiting for their channel to finish, keyed by channel name. Lists are created on
        /// demand by AddToSoundQueue.
        /// </summary>
        private Dictionary<string, List<AudioClip>> soundsQueue;
	    private Signal<ChangeAudioParameters> changeAudioSignal;
	    private Signal<string> stopAudioSignal;
	    private string language;

        public enum SoundPriorities
        {
            Low = 0,
            High = 1,
        }


	    private void Start()
	    {
		    // The language is read once here, and every clip path built later uses this value.
		    language = LocalisationController.CurrentLanguageIdString;
		    channelsBusy = new Dictionary<string, bool>();
		    soundsQueue = new Dictionary<string, List<AudioClip>>();
		    changeAudioSignal = AudioEventList.ChangeAudio;
		    stopAudioSignal = AudioEventList.StopAudio;
            voiceOverDictionary = new Dictionary<string, Dictionary<string, Dictionary<string, List<string>>>>();
            // soundJson must have a root "sound_data" object, and the file names are the children
            // of its "voice_over" entry.
            soundData = JSON.Parse(soundJson.text)["sound_data"];
            CreateVoiceOverLists(soundData["voice_over"]);
            SoundTriggerEventList.PlayVoiceOver.Add(ProcessVoiceOverObject);
            SoundTriggerEventList.PlaySFX.Add(ProcessSFXObject);
		    AudioEventList.AudioFinished.Add(HandleAudioFinished);
            HotSpotEvents.OnHotSpotIncorrect += HandleHotSpotIncorrect;
		    // If there is no channel named VoiceOver, the mixer group is not applied.
		    AudioChannelController voiceOverChannelCtrl = AudioChannels.SoundController.GetChannelByName("VoiceOver");
            if (voiceOverChannelCtrl != null)
            {
                AudioSource voiceOverAudioSource = voiceOverChannelCtrl.ChannelAudioSource;
                voiceOverAudioSource.outputAudioMixerGroup = voiceOverMixerGroupMixer;
            }
	    }

	    // The signals outlive the scene, so a destroyed controller must stop answering them.
	    private void OnDestroy()
	    {
		    SoundTriggerEventList.PlayVoiceOver.Remove(ProcessVoiceOverObject);
		    SoundTriggerEventList.PlaySFX.Remove(ProcessSFXObject);
		    AudioEventList.AudioFinished.Remove(HandleAudioFinished);
		    HotSpotEvents.OnHotSpotIncorrect -= HandleHotSpotIncorrect;
	    }

	    /// <summary>
	    /// Plays a "wrong_hotspot" line with the required car as first actor and "bob" as second
	    /// actor. usedCarName does not affect the choice.
	    /// </summary>
	    private void HandleHotSpotIncorrect(string requiredName, string usedCarName)
	    {
            var voiceOverObject = new VoiceOverObject();
		    voiceOverObject.SoundEffectCategory = "wrong_hotspot";
		    voiceOverObject.Actor1Name = requiredName;
		    voiceOverObject.Actor2Name = "bob";
		    ProcessVoiceOverObject(voiceOverObject);
	    }

	    /// <summary>
	    /// Names are split on '_'. The first part is actor 1, the second-to-last is actor 2, and
	    /// everything between is the category; the last part is left out of the key. For example
	    /// "x_wrong_hotspot_bob_2" files under category "wrong_hotspot", actor "x", actor "bob". A
	    /// name with fewer than three parts makes the category length negative.
	    /// </summary>
	    private void CreateVoiceOverLists(JSONNode sounds) {
            List<string> actorList = GetPropertiesAsList(typeof(ActorNames));
            foreach (JSONNode child in sounds.Childs)
            {
                var soundName = child.Value;
                string[] splitSoundName = soundName.Split('_');
                var actor1 = splitSoundName[0];
                var actor2 = splitSoundName[splitSoundName.Length - 2];
                var categoryList = new string[splitSoundName.Length - 3];
                Array.Copy(splitSoundName, 1, categoryList, 0, splitSoundName.Length - 3);
                var category = String.Join("_", categoryList);

                if (!voiceOverDictionary.ContainsKey(category)) {
                    voiceOverDictionary[category] = new Dictionary<string, Dictionary<string, List<string>>>();
                }

                if (!voiceOverDictionary[category].ContainsKey(actor1)) {
                    voiceOverDictionary[category][actor1] = new Dictionary<string, List<string>>();
                }

                if (!voiceOverDictionary[category][actor1].ContainsKey(actor2)) {
                    voiceOverDictionary[category][actor1][actor2] = new List<string>();
                }
                voiceOverDictionary[category][actor1][actor2].Add(soundName);
            }
        }

        /// <summary>
        /// Reads every public static field of the type and returns each value's ToString(), in
        /// reflection order.
        /// </summary>
        private List<string> GetPropertiesAsList(Type type)
        {
            return type.GetFields(BindingFlags.Static | BindingFlags.Public).Select(p=>p.GetValue(null).ToString()).ToList();
        }

        private void ProcessSFXObject(SFXObject obj)
        {
            PlayAudio(obj.Clip, "SFX");
        }

	    private void ProcessVoiceOverObject(VoiceOverObject voiceOverObject)
	    {
		    // Lookup keys are the file-name parts exactly as written, so after lowercasing only
		    // lower-case parts can match. This also changes the caller's object.
		    voiceOverObject.Actor1Name = voiceOverObject.Actor1Name.ToLower();
		    voiceOverObject.Actor2Name = voiceOverObject.Actor2Name.ToLower();
		    string audioPath = GetVoiceOverFilePath(voiceOverObject);
		    // With no actor-specific file, nothing plays, even if an "all" variant exists for the
		    // same category and second actor.
		    if (string.IsNullOrEmpty(audioPath))
		    {
			    return;
		    }

		    // Reuses the same object for the "all" lookup, so the caller's object ends up with
		    // Actor1Name "all".
		    voiceOverObject.Actor1Name = "all";
		    string allAudioPath = GetVoiceOverFilePath(voiceOverObject);
		    if (!string.IsNullOrEmpty(allAudioPath))
		    {
				if (UnityEngine.Random.value < CHANCE_OF_PLAYING_ALL_CLIP)
				{
					audioPath = allAudioPath;
				}
		    }

		    audioPath = LOCALISED_AUDIO_PATH + language + "/" + language + "_" + audioPath;
		    AudioClip clip = Resources.Load<AudioClip>(audioPath);

			// A file listed in the JSON but missing from Resources is skipped without playing
			// anything.
			if(clip == null)
			{
				return;
			}

			PlayAudio(clip, "VoiceOver", false, voiceOverObject.Priority);
	    }

        private string GetVoiceOverFilePath(VoiceOverObject voiceOverObject)
        {
            if (voiceOverDictionary.ContainsKey(voiceOverObject.SoundEffectCategory))
            {
                Dictionary<string, Dictionary<string, List<string>>> category = voiceOverDictionary[voiceOverObject.SoundEffectCategory];
                if (category.ContainsKey(voiceOverObject.Actor1Name))
                {
                    Dictionary<string, List<string>> actor1 = category[voiceOverObject.Actor1Name];
                    if (actor1.ContainsKey(voiceOverObject.Actor2Name))
                    {
                        List<string> fileNames = actor1[voiceOverObject.Actor2Name];
                        return fileNames.Random();
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// High priority clears the channel's queue, stops whatever is busy, plays the clip and
        /// marks the channel busy. Other requests on a channel flagged oneShotWait either play and
        /// mark it busy, or wait in the queue. All other channels play at once with no busy
        /// tracking. SFX always arrive here at Low priority.
        /// </summary>
        private void PlayAudio(AudioClip clip, string channelName, bool isFromQueue = false,  SoundPriorities priority = SoundPriorities.Low) {
            if (priority == SoundPriorities.High) {
                List<AudioClip> queue = null;
                if(soundsQueue.TryGetValue(channelName, out queue))
                {
                    // Cleared rather than removed, so the list is reused by later AddToSoundQueue
                    // calls.
                    soundsQueue[channelName].Clear();
                }

                if(CheckChannelIsBusy(channelName))
                {
                    stopAudioSignal.Dispatch(channelName);
                }
                changeAudioSignal.Dispatch(new ChangeAudioParameters{channel = channelName, clip = clip});
                SetChannelBusyState(channelName, true);
            } else if(AudioChannels.GetChannelRefByName(channelName).oneShotWait)
			    {
				    if(clip != null) 
				    {
						// The queue check stops a new clip from going ahead of one already
						// waiting. isFromQueue lets the dequeued clip through, but if the channel
						// is busy again that clip is discarded, not queued again.
						if (CheckChannelIsBusy(channelName) || (CheckHasQueue(channelName) && !isFromQueue))
					    {
						    if (!isFromQueue)
						    {
							    AddToSoundQueue(channelName, clip);
						    }
					    }
					    else
					    {
						    changeAudioSignal.Dispatch(new ChangeAudioParameters{channel = channelName, clip = clip});
						    SetChannelBusyState(channelName, true);
					    }
				    }
			    }
			    else 
				{
					changeAudioSignal.Dispatch(new ChangeAudioParameters{channel = channelName, clip = clip});
				}
        }

		/// <summary>
		/// The first clip to arrive while the queue has room wins, and later ones are ignored until
		/// it is taken out.
		/// </summary>
		private void AddToSoundQueue(string channelName, AudioClip clip)
		{
			if (!soundsQueue.ContainsKey(channelName))
			{
				soundsQueue[channelName] = new List<AudioClip>();
			}

			List<AudioClip> queue = soundsQueue[channelName];
			if (queue.Count < MAX_QUEUED_SOUNDS)
			{
				queue.Add(clip);
			}
		}

		private void SetChannelBusyState(string channelName, bool isBusy)
		{
			channelsBusy[channelName] = isBusy;
		}

		private bool CheckChannelIsBusy(string channelName)
		{
			if (channelsBusy.ContainsKey(channelName))
			{
				return channelsBusy[channelName];
			}

			return false;
		}

		/// <summary>
		/// Any finished clip on a channel clears its busy flag, then starts that channel's waiting
		/// clip, if any.
		/// </summary>
		private void HandleAudioFinished(AudioFinishedParameters audioParameters)
		{
			string channelName = audioParameters.Channel;
			SetChannelBusyState(channelName, false);
			PlayNextInQueue(channelName);
		}

		private bool CheckHasQueue(string channelName)
		{
			if (soundsQueue.ContainsKey(channelName))
			{
				return soundsQueue[channelName].Count > 0;
			}
			return false;
		}

		private void PlayNextInQueue(string channelName)
		{
			if (soundsQueue.ContainsKey(channelName))
			{
				List<AudioClip> queue = soundsQueue[channelName];
				var count = queue.Count;
				if (count > 0)
				{
					// Takes the last entry, which with a cap of 1 is the only one. It is removed
					// now, so during the 0.3 s delay CheckHasQueue is false and a new clip can
					// start first, in which case the delayed one finds the channel busy and is
					// dropped.
					var clip = queue[count - 1];
					queue.RemoveAt(count - 1);
					Timer.SetTimeout(DELAY_BETWEEN_QUEUED_SOUNDS, () =>
					{
						PlayAudio(clip, channelName, true);
					});
				}
			}
		}
    }
}
