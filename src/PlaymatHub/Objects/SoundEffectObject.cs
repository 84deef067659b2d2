/*
 * Serializable wrapper that holds a single effect name string.
 */
using System;

namespace Assets.Scripts.PlaymatHub.Objects {
    [Serializable]
    public struct SoundEffectObject {
        public string EffectName;
    }
}
