namespace Assets.Scripts.PlaymatHub.Objects.PlayableObjects
{
    using Core.Data;
    using Evdalor.DUCK.Utils;
    using PlaymatHub.Controllers;
    using SimpleJSON;
    using Core.Events;
    using UnityEngine;

    /// <summary>
    /// A draggable car driven by a NavMeshAgent. It hands control back to PlaymatCarAI after a drag
    /// and sleeps while left in a Parking-tagged zone.
    /// </summary>
    public class PlaymatCar : PlaymatBlockable
    {
        public const string UNNAMED_CAR = "NO NAME";

        public const string PARKING = "Parking";

        /// <summary>
        /// After an out-of-bounds release, EndDragging runs once the car is within this distance of
        /// the agent destination, or after OUT_OF_BOUNDS_DRAGGING_TIME seconds, whichever comes
        /// first.
        /// </summary>
        public const float OUT_OF_BOUNDS_DRAGGING_TARGET_RANGE = 1.0f;

        public const float OUT_OF_BOUNDS_DRAGGING_TIME = 2.0f;

        public bool willTriggerZones;

        public Sprite hornSprite;

        /// <summary>
        /// Name of the car.
        /// </summary>
        [Tooltip("Enter the name of the car e.g Scoop")]
        public string carName = UNNAMED_CAR;

        /// <summary>
        /// Car audio horn script.
        /// </summary>
        [SerializeField]
        private PlaymatCarHorn carHorn;

        /// <summary>
        /// Delay after user interaction to resume ai autpiloting.
        /// </summary>
        [SerializeField]
        private float resumeAIDelay = 5.0f;

        /// <summary>
        /// Animation controller.
        /// </summary>
        private CharacterAnimationController animationController;

        /// <summary>
        /// Timer for staying in redirect trigger area.
        /// </summary>
        private float timeInRedirectTrigger;

        /// <summary>
        /// Is the car currently touching the redirect trigger.
        /// </summary>
        private bool isInRedirectTrigger;

        /// <summary>
        /// Is the car currently in a parking zone.
        /// </summary>
        private bool isInParkingZone;

        private readonly EventDispatcher eventDispatcher =
            Evdalor.DUCK.Singleton.GenericSingleton<EventDispatcher>.Instance;

        private bool outOfBoundsDragging;

        public float Speed
        {
            get
            {
                return this.NavMeshAgent.velocity.magnitude;
            }
        }

        public bool IsParked { get; private set; }

        public PlaymatCarAI carAI { get; private set; }

        protected override void Awake()
        {
            base.Awake();

            this.carAI = this.GetComponent<PlaymatCarAI>();
            this.animationController = this.GetComponent<CharacterAnimationController>();
        }

        protected override void Start()
        {
            base.Start();

            this.markerRenderer.material.color = this.markerColour;
            this.markerRenderer.gameObject.SetActive(false);

            // An empty or unnamed car keeps its GameObject name. Otherwise the GameObject is
            // renamed to carName.
            if (string.IsNullOrEmpty(this.carName) || this.carName == PlaymatCar.UNNAMED_CAR)
            {
            }
            else
            {
                this.gameObject.name = this.carName;
            }

            // Sent after base.Start, so listeners receive a fully started car.
            this.eventDispatcher.SendEvent("PlaymatCarInitialised", this);
        }

        /// <summary>
        /// Returns the ai's PlaymatCarHorn.
        /// </summary>
        public PlaymatCarHorn CarHorn
        {
            get
            {
                return this.carHorn;
            }
        }

        /// <summary>
        /// Returns a JSON representation of the current state.
        /// </summary>
        /// <returns></returns>
        public override JSONNode ToJSON()
        {
            JSONNode result = JSON.Parse("{}");
            result["type"] = TOUCHABLE_TYPE;
            result["name"] = this.carName;
            JSONHelper.JSONNodeAddVector3(this.transform.position, "position", result);
            JSONHelper.JSONNodeAddVector3(this.transform.rotation.eulerAngles, "rotation", result);
            return result;
        }

        /// <summary>
        /// Forcibly stop dragging and the car AI.
        /// </summary>
        public void BreakTouchAndStop()
        {
            if (this.IsDragging)
            {
                // The drag is ended through the normal touch-end path first, so the AI resume and
                // parking logic run before the car is stopped.
                this.TouchEnded(null);
            }

            this.StopCar();
        }

        /// <summary>
        /// Set the destination of the car.
        /// </summary>
        /// <param name="target">Location to the set the navmesh agent to.</param>
        public void SetDestination(Vector3 target)
        {
            // While a scripted path is being followed, outside destinations are ignored.
            if (this.carAI && !this.carAI.isFollowingPath)
            {
                this.NavMeshAgent.SetDestination(target);
            }
        }

        /// <summary>
        /// Toggle off the navmesh agent until touch end.
        /// </summary>
        protected override void OnTouch()
        {
            // Cleared so a pending out-of-bounds timeout does not run EndDragging during this new
            // drag.
            this.outOfBoundsDragging = false;

            // While following a path the touch is ignored completely, and base.OnTouch is not run.
            if (this.carAI != null && this.carAI.isFollowingPath)
            {
                return;
            }

            base.OnTouch();

            this.NavMeshAgent.autoBraking = true;

            // Reset in case it was following a path
            if (this.carAI != null)
            {
                this.carAI.StopAI();
            }

            // The activation voice-over plays only when the selection moves to a different car.
            if (PlaymatCarController.LastCarSelected != this)
            {
                var voiceOverObject = new VoiceOverObject
                {
                    SoundEffectCategory = "activation",
                    Actor1Name = this.carName,
                    Actor2Name = "bob"
                };
                SoundTriggerEventList.PlayVoiceOver.Dispatch(voiceOverObject);
            }

            // The payload is the car name, which PlayMatCarWashingController compares against its
            // own car.
            this.eventDispatcher.SendEvent("PlaymatCarSelected", this.carName);
            PlaymatCarController.LastCarSelected = this;

            // Unity's bool conversion treats an unassigned or destroyed clip as false.
            this.eventDispatcher.SendEvent(this.CarHorn.hornClip ? "ShowHornButton" : "HideHornButton", null);
        }

        /// <summary>
        /// Allow the navmesh agent to traverse to previously set destination.
        /// </summary>
        protected override void TouchEnd(bool isInBounds)
        {
            this.eventDispatcher.SendEvent("StartHornButtonFadeTimer", null);

            // Released out of bounds: EndDragging is deferred until LateUpdate sees the car near
            // its destination, or until the timeout fires. A car following a path is left on it.
            if (!isInBounds && (this.carAI == null || !this.carAI.isFollowingPath))
            {
                Timer.SetTimeout(PlaymatCar.OUT_OF_BOUNDS_DRAGGING_TIME, this.EndOutOfBoundsDragging);
                this.outOfBoundsDragging = true;

                base.TouchEnd(isInBounds);

                return;
            }

            if (this.carAI != null && this.carAI.isFollowingPath)
            {
                return;
            }

            base.TouchEnd(isInBounds);

            this.EndDragging();
        }

        /// <summary>
        /// Ends dragging, resume ai.
        /// </summary>
        private void EndDragging()
        {
            // Clears the drag destination so the car stops where it was released.
            this.NavMeshAgent.ResetPath();

            // Resume Car AI
            if (this.carAI != null)
            {
                this.carAI.ResumeAI(this.resumeAIDelay);
            }

            // Unpark
            if (this.IsParked && !this.isInParkingZone)
            {
                this.UnPark();
            }

            // Car is in parking zone
            if (this.isInParkingZone)
            {
                this.Park();
            }
        }

        /// <summary>
        /// Put the car to bed.
        /// </summary>
        private void Park()
        {
            if (this.carAI != null)
            {
                // Cancels the recovery timer that ResumeAI started in EndDragging, so a parked car
                // does not drive off.
                this.carAI.StopAI();
            }

            this.StopCar();
            this.animationController.TriggerAction("Sleep");

            this.IsParked = true;

            var voiceOverObject = new VoiceOverObject
            {
                SoundEffectCategory = "bedtime",
                Actor1Name = this.carName,
                Actor2Name = "bob"
            };
            SoundTriggerEventList.PlayVoiceOver.Dispatch(voiceOverObject);
        }

        /// <summary>
        /// Wake the car up.
        /// </summary>
        private void UnPark()
        {
            if (this.carAI != null)
            {
                // No delay is given, so RecoverAIDelay is used.
                this.carAI.ResumeAI();
            }

            this.animationController.TriggerAction("Awake");

            this.IsParked = false;
        }

        /// <summary>
        /// Check for collision entering the parking zone
        /// </summary>
        /// <param name="other"></param>
        private void OnTriggerEnter(Collider other)
        {
            if (other.transform.tag == PlaymatCar.PARKING)
            {
                this.isInParkingZone = true;
            }
        }

        /// <summary>
        /// Check for exit of parking zone collider.
        /// </summary>
        /// <param name="other">Other collider.</param>
        private void OnTriggerExit(Collider other)
        {
            if (other.transform.tag == PlaymatCar.PARKING)
            {
                this.isInParkingZone = false;

                // If the car was parked and was lifted, wake it up
                if (this.IsParked)
                {
                    // Leaving the zone wakes the car at once, even while it is still being
                    // dragged.
                    this.UnPark();
                }
            }
        }

        /// <summary>
        /// Stops the car moving, sets destination to current position.
        /// </summary>
        public void StopCar()
        {
            // Warping to its own position clears the agent's movement. ResetPath then drops its
            // destination.
            this.NavMeshAgent.Warp(this.transform.position);
            this.NavMeshAgent.ResetPath();
        }

        /// <summary>
        /// Called after update, updates car speed and animations.
        /// </summary>
        private void LateUpdate()
        {
            if (this.outOfBoundsDragging && Vector3.Distance(this.NavMeshAgent.destination, this.transform.position) < PlaymatCar.OUT_OF_BOUNDS_DRAGGING_TARGET_RANGE)
            {
                this.EndOutOfBoundsDragging();
            }

            // The agent's configured speed is the maximum used to scale the animation.
            this.animationController.UpdateCarSpeed(this.Speed, this.NavMeshAgent.speed);
        }

        /// <summary>
        /// End Out of bounds dragging and pickup what would have happened.
        /// </summary>
        private void EndOutOfBoundsDragging()
        {
            // Whichever of the timeout and the arrival check comes first runs EndDragging; the
            // other finds the flag cleared.
            if (this.outOfBoundsDragging)
            {
                this.outOfBoundsDragging = false;
                this.EndDragging();
            }
        }
    }
}
