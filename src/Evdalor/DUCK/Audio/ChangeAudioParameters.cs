/*
 * Serializable pair naming an audio channel and the clip for it.
 */
using UnityEngine;
namespace Evdalor.DUCK.Audio {
    [System.Serializable]
    public struct ChangeAudioParameters {
        public string channel;
        public AudioClip clip;
    }
}
