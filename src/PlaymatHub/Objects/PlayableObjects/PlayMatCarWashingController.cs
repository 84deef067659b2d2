/*
 * Marks a car as dirty at random when that car is selected, and clears the mark when a car wash
 * event names it. Both events arrive through the shared event dispatcher with the car's name as
 * payload. isActive records that a wash is pending, so selecting the car again while dirty changes
 * nothing, and a wash counts only while the car is dirty.
 */
namespace Assets.Scripts.PlaymatHub.Objects.PlayableObjects
{
    using Core.Events;
    using PlaymatHub.Controllers;
    using UnityEngine;

    public class PlayMatCarWashingController : EventListener
    {
        [SerializeField]
        private PlaymatCar car;

        [SerializeField]
        private GameObject carwashIndicatorObj;

        /// <summary>
        /// Random.Range with ints excludes the upper bound, so a value of 4 gives a 1 in 4 chance
        /// of being dirty and a value of 1 makes every selection dirty.
        /// </summary>
        [SerializeField]
        private int chanceOfBeingDirty;

        private bool isActive;

        private readonly EventDispatcher eventDispatcher =
            Evdalor.DUCK.Singleton.GenericSingleton<EventDispatcher>.Instance;

        private void Start()
        {
            this.eventDispatcher.AddListener("PlaymatCarSelected", this.CheckIfDirty);
            this.eventDispatcher.AddListener("CarWashed", this.CarWashTriggered);
            // Hiding at start leaves the indicator off until a selection rolls dirty.
            this.HideCarWashIndicator();
        }

        private void CheckIfDirty(object obj)
        {
            if (this.isActive)
            {
                return;
            }

            // A payload that is not a string becomes null and fails the name check.
            string name = obj as string;
            if (name != this.car.carName)
            {
                return;
            }

            bool dirty = Random.Range(0, this.chanceOfBeingDirty) == 0;
            if (dirty)
            {
                this.ShowCarWashIndicator();
            }
        }

        private void ShowCarWashIndicator()
        {
            if (this.isActive)
            {
                return;
            }

            this.carwashIndicatorObj.SetActive(true);
            var voiceOverObject = new VoiceOverObject
            {
                SoundEffectCategory = "dirty_vechicle",
                Actor1Name = "all",
                Actor2Name = "bob",
                Priority = SoundEffectsController.SoundPriorities.High
            };
            SoundTriggerEventList.PlayVoiceOver.Dispatch(voiceOverObject);
            // Set after the voice over, and the guard above then blocks a second indicator and
            // voice over until a wash clears it.
            this.isActive = true;
        }

        private void HideCarWashIndicator()
        {
            this.carwashIndicatorObj.SetActive(false);
        }

        private void CarWashTriggered(object obj)
        {
            string name = obj as string;
            if (name != this.car.carName || !this.isActive)
            {
                return;
            }

            // MissionCompleted is sent only when a wash clears a pending indicator.
            this.eventDispatcher.SendEvent("MissionCompleted", null);
            this.HideCarWashIndicator();
            this.isActive = false;
        }

        public override void RemoveListeners()
        {
            this.eventDispatcher.RemoveListener("CarWashed", this.CarWashTriggered);
            this.eventDispatcher.RemoveListener("PlaymatCarSelected", this.CheckIfDirty);
        }
    }
}
