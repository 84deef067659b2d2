/*
 * Describes a voice-over request: a category string, two actor name slots, and a
 * SoundEffectsController priority.
 */
using Assets.Scripts.PlaymatHub.Controllers;

namespace Assets.Scripts.PlaymatHub.Objects {
    public struct VoiceOverObject {
        public string SoundEffectCategory;
        public string Actor1Name;
        public string Actor2Name;
        public SoundEffectsController.SoundPriorities Priority;
    }
}
