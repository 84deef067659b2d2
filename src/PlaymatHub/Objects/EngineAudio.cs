/*
 * Sets the engine sound's level from how the car is moving. A four-state machine sets a target
 * volume when it enters each state. Each frame Update chooses a command from the car's speed,
 * dragging and parked flags, then eases the AudioSource volume toward that target. Awake issues
 * Idle so that a target is set from the start.
 */
using Assets.Scripts.PlaymatHub.Objects.PlayableObjects;
using Evdalor.DUCK.FSM;
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Objects
{
    [RequireComponent(typeof(AudioSource))]
    [RequireComponent(typeof(PlaymatCar))]
    public class EngineAudio : MonoBehaviour
    {
        private const float VEHICLE_PARKED_VOLUME = 0f;
        enum engineState { Parked, Idle, SelfDrive, Dragging }

        [SerializeField] private AudioSource engineAudioSource;
        [SerializeField] private PlaymatCar car;
        [Range(0f, 1f)]
        [SerializeField] private float vehicleSelectedVolume = 1f;
        [Range(0f, 1f)]
        [SerializeField] private float vehicleSelfDriveVolume = 0.5f;
        [Range(0f, 1f)]
        [SerializeField] private float vehicleIdleVolume = 1f;
        [Range(0f, 10f)]
        [SerializeField] private float volumeChangeSpeed;
        [Range(0f, 5f)]
        [SerializeField] private float idleThresholdSpeed = 0.3f;
        private float targetVolume;
        private FiniteStateMachine<engineState> fsm;

        private void Awake()
        {
            fsm = FiniteStateMachine<engineState>.FromEnum();
            // Dragging and SelfDrive have no transition between them, so switching from one to the
            // other passes through Idle or Parked.
            fsm.AddTransition(engineState.Dragging, engineState.Parked, "Park");
            fsm.AddTransition(engineState.Dragging, engineState.Idle, "Idle");
            fsm.AddTransition(engineState.Parked, engineState.Dragging, "Dragging");
            fsm.AddTransition(engineState.Idle, engineState.Dragging, "Dragging");
            fsm.AddTransition(engineState.SelfDrive, engineState.Parked, "Park");
            fsm.AddTransition(engineState.SelfDrive, engineState.Idle, "Idle");
            fsm.AddTransition(engineState.Parked, engineState.SelfDrive, "SelfDrive");
            fsm.AddTransition(engineState.Idle, engineState.SelfDrive, "SelfDrive");
            fsm.AddTransition(engineState.Idle, engineState.Parked, "Park");
            fsm.AddTransition(engineState.Parked, engineState.Idle, "Idle");

            fsm.OnEnter(engineState.Dragging, ()=>
            {
                SetVolume(vehicleSelectedVolume);
            });
            fsm.OnEnter(engineState.Idle, () =>
            {
                SetVolume(vehicleIdleVolume);
            });
            fsm.OnEnter(engineState.Parked, ()=>
            {
                SetVolume(VEHICLE_PARKED_VOLUME);
            });
            fsm.OnEnter(engineState.SelfDrive, ()=>
            {
                SetVolume(vehicleSelfDriveVolume);
            });

            fsm.IssueCommand("Idle");
        }

        private void Update()
        {
            if (fsm == null)
            {
                return;
            }

            // Above the threshold the command follows whether the car is being dragged. At or
            // below it, an unparked car idles.
            if (car.Speed > idleThresholdSpeed)
            {
                if (car.IsDragging)
                {
                    fsm.IssueCommand("Dragging");
                }
                else
                {
                    fsm.IssueCommand("SelfDrive");                    
                }
            }
            else if (!car.IsParked)
            {
                fsm.IssueCommand("Idle");
            }

            // Runs after the speed check, so a parked car that is not being dragged ends the frame
            // with Park even if it was still moving.
            if (car.IsParked && !car.IsDragging)
            {
                fsm.IssueCommand("Park");
            }

            float currentVolume = engineAudioSource.volume;
            if (currentVolume != targetVolume)
            {
                var difference = targetVolume - currentVolume;
                bool isCloseEnoughToFinal = Mathf.Abs(difference) < Mathf.Abs(targetVolume * Time.deltaTime * volumeChangeSpeed);
                // Each frame the volume covers deltaTime × volumeChangeSpeed of the remaining gap.
                // For example, 0 toward 1 at speed 5 and deltaTime 0.02 moves 0.1. It snaps when
                // the gap is smaller than that step measured against the target. With a target of
                // 0 that threshold is 0, so the volume keeps shrinking by the same fraction each
                // frame instead of snapping.
                var volume = isCloseEnoughToFinal ? targetVolume : currentVolume + (difference * (Time.deltaTime * volumeChangeSpeed));
                engineAudioSource.volume = volume;
            }
        }

        private void SetVolume(float volume)
        {
            targetVolume = volume;
        }
    }
}
