/*
 * Sets up the background music, sound effects and voice-over channels, and a SoundController that
 * is given all three. CreateChannels must run before GetChannelRefByName, because the lookup reads
 * the dictionary that CreateChannels builds.
 */
using System.Collections.Generic;

using Evdalor.DUCK.Audio;

namespace Assets.Scripts.PlaymatHub
{
    public static class AudioChannels
    {
        public const string SOUND_EFFECTS = "SFX";
        public const string BACKGROUND_MUSIC = "BG";
        public const string VOICE_OVER = "VoiceOver";

        private static Dictionary<string, AudioChannelElement> channelsDictionary;

        public static SoundController SoundController { get; private set; }

        public static void CreateChannels()
        {
            // Calling this again replaces the dictionary and the controller with fresh instances.
            channelsDictionary = new Dictionary<string, AudioChannelElement>();

            AudioChannelElement music = new AudioChannelElement(BACKGROUND_MUSIC, true);
            channelsDictionary.Add(BACKGROUND_MUSIC, music);

            AudioChannelElement sfx = new AudioChannelElement(SOUND_EFFECTS, false);
            channelsDictionary.Add(SOUND_EFFECTS, sfx);

            // Only the voice-over channel sets oneShotWait.
            AudioChannelElement voiceOver = new AudioChannelElement(VOICE_OVER, false){ oneShotWait = true };
            channelsDictionary.Add(VOICE_OVER, voiceOver);

            SoundController = new SoundController(new AudioChannelElement[] { music, sfx, voiceOver });
        }

        public static AudioChannelElement GetChannelRefByName(string channelName)
        {
            AudioChannelElement channelRef = null;

            // An unknown channel name returns null instead of throwing.
            if (!channelsDictionary.ContainsKey(channelName))
            {
                return channelRef;
            }

            channelRef = channelsDictionary[channelName];

            return channelRef;
        }
    }
}
