/*
 * Shows its popup each time a ZoneSolved event arrives, and RemoveListeners detaches that same
 * handler.
 */
using Assets.Scripts.Core.Events;
using Evdalor.DUCK.Singleton;

namespace Assets.Scripts.PlaymatHub.Objects.UI {
    public class CanWeBuildItPopup : BasePopup {
        private void Start() {
            EventDispatcher.Instance.AddListener("ZoneSolved", Show);
        }

        public override void RemoveListeners() {
            EventDispatcher.Instance.RemoveListener("ZoneSolved", Show);
        }
    }
}
