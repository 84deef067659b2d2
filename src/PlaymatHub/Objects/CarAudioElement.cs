/*
 * Serializable link from a car name to an array of audio clips.
 */
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Objects {
    [System.Serializable]
    public struct CarAudioElement {
        public string carName;
        public AudioClip[] clips;
    }
}
