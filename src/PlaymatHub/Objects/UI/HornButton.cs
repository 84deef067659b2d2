/*
 * Shows, hides and swaps the horn button through animator bools in response to dispatcher events,
 * and sounds the horn on whichever car PlaymatCarController last selected. Pressing cancels any
 * pending hide. Releasing, or the StartHornButtonFadeTimer event, starts a hideDelay timer unless
 * a vehicle is still selected. currentCar remembers which car's sprite is shown, and the timer
 * clears it when it hides the button.
 */
using Assets.Scripts.Core.Events;
using Assets.Scripts.PlaymatHub.Controllers;
using Assets.Scripts.PlaymatHub.Objects.PlayableObjects;
using Evdalor.DUCK.Singleton;
using Evdalor.DUCK.Utils;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.Scripts.PlaymatHub.Objects.UI {
    public class HornButton : EventListener {
        [SerializeField] private Image hornButtonImage;
        [SerializeField] private Animator hornButtonAnimator;
        [SerializeField] private float animatorSpeed;
        [SerializeField] private float hideDelay = 5f;
        private Timer hideTimer;

        private readonly EventDispatcher eventDispatcher = EventDispatcher.Instance;
        private PlaymatCar currentCar;
        private bool isVehicleSelected;
        private bool isSwapping;

        protected void Start() {
            eventDispatcher.AddListener("ShowHornButton", VehicleSelected);
            eventDispatcher.AddListener("HideHornButton", HideHornButton);
            eventDispatcher.AddListener("StartHornButtonFadeTimer", StartHidingSequence);

            Debug.Log("Create hornBtn hide timer");
            hideTimer = new Timer(false);

            // Start the button out hidden
            HideHornButton();
        }

        public void HornPressed() {
            var car = PlaymatCarController.LastCarSelected;

            if (car) {
                car.CarHorn.SoundHorn();
                hornButtonAnimator.SetBool("Pressed", true);
            }

            // Stops a running hide timer so the button stays up while the horn sounds.
            if (hideTimer.IsRunning) {
                hideTimer.Stop();
            }
        }

        public void HornReleased() {
            // The car could have been destroyed by the time they stop pressing the button
            var car = PlaymatCarController.LastCarSelected;

            if (car) {
                car.CarHorn.StopHorn();
                hornButtonAnimator.SetBool("Released", true);
                // The hide timer starts only when the car still exists, and StartHideTimer also
                // requires that no vehicle is selected.
                StartHideTimer();
            }
        }

        private void HideHornButton(object obj = null) {
            hornButtonAnimator.SetBool("Hide", true);
        }

        private void ShowHornButton() {
            hornButtonAnimator.SetBool("Show", true);
        }

        private void VehicleSelected(object obj) {
            Debug.Log("ShowHornButton");
            var newCar = PlaymatCarController.LastCarSelected;

            // A new selection cancels any pending hide.
            if (hideTimer.IsRunning) {
                hideTimer.Stop();
            }

            isVehicleSelected = true;

            // With no car, or the same car, the shown sprite stays; a car with no horn sprite also
            // keeps the old one below, though it becomes currentCar.
            if (!newCar || newCar == currentCar) {
                return;
            }

            currentCar = newCar;
            var newHornSprite = newCar.hornSprite;

            if (newHornSprite != null) {
                isSwapping = true;
                // Function is called after the delay to give the appearance that the button is switching sprites
                HideHornButton();
                // The image is swapped only after the hide has had 0.2 s to play, and then the
                // show animation reveals it.
                Timer.SetTimeout(0.2f, () => {
                    isSwapping = false;
                    hornButtonImage.sprite = newHornSprite;
                    ShowHornButton();
                }, false);
            }
        }

        private void StartHidingSequence(object obj) {
            Debug.Log("StartHidingSequence");
            isVehicleSelected = false;
            StartHideTimer();
        }

        private void StartHideTimer() {
            // A running timer is not restarted, so the first request decides when the button
            // hides.
            if (!hideTimer.IsRunning && !isVehicleSelected) {
                hideTimer.Start(hideDelay, () => {
                    HideHornButton();
                    // Clearing currentCar lets the next selection of the same car pass the check
                    // in VehicleSelected and show the button again.
                    currentCar = null;
                });
            }
        }

        public override void RemoveListeners() {
            eventDispatcher.RemoveListener("ShowHornButton", VehicleSelected);
            eventDispatcher.RemoveListener("HideHornButton", HideHornButton);
            eventDispatcher.RemoveListener("StartHornButtonFadeTimer", StartHidingSequence);
        }

        private void Update() {
            animatorSpeed = hornButtonAnimator.speed;
        }
    }
}
