/*
 * Per-channel sound settings: an on/off flag and a volume value.
 */
using UnityEngine;
namespace Evdalor.DUCK.Audio {
    public struct SoundSettingsParameters {
        public string channel;
        public bool enableAudio;
        public float volume;
    }
}
