/*
 * Shows a success popup with a sound whenever a building is completed, an obstacle is removed or a
 * mission is completed; the base popup picks images, triggers its animation and schedules the
 * auto-hide.
 */
using Assets.Scripts.Core.Events;
using Evdalor.DUCK.Singleton;
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Objects.UI {
    public class BobSuccessPopup : BasePopup {
        [SerializeField] private AudioSource popupSound;

        private void Start() {
            var eventDispatcher = EventDispatcher.Instance;
            eventDispatcher.AddListener("BuildingComplete", Show);
            eventDispatcher.AddListener("ObstacleRemoved", Show);
            eventDispatcher.AddListener("MissionCompleted", Show);
        }

        protected override void Show(object obj) {
            base.Show(obj);
            popupSound.Play();
        }

        /// <summary>
        /// Detaches all three handlers registered in Start.
        /// </summary>
        public override void RemoveListeners() {
            var eventDispatcher = EventDispatcher.Instance;
            eventDispatcher.RemoveListener("BuildingComplete", Show);
            eventDispatcher.RemoveListener("ObstacleRemoved", Show);
            eventDispatcher.RemoveListener("MissionCompleted", Show);
        }
    }
}
