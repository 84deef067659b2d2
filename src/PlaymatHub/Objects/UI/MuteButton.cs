/*
 * Sets the global AudioListener volume to 1 or 0, so disabling mutes all audio.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.PlaymatHub.Objects.UI {
    public class MuteButton : DualStateButton {
        protected override void ActOnStateChange(bool isEnabled) {
            AudioListener.volume = isEnabled ? 1 : 0;
        }
    }
}
