using System;
using Assets.Scripts.Core.Cameras;
using Assets.Scripts.Core.Events;
using Assets.Scripts.PlaymatHub.Objects;
using Assets.Scripts.PlaymatHub.Objects.Zones;
using Evdalor.DUCK.Singleton;
using Evdalor.DUCK.Utils;
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Controllers
{
    /// <summary>
    /// Runs one building site as an ordered series of stage zones. Each solved zone advances the
    /// stage, and the site resets some minutes after the AllBuildingsComplete event if this site is
    /// complete.
    /// </summary>
    public class BuildingZoneController : BaseHotSpot
    {
        public enum BuildingNames
        {
            HouseA,
            MilkShakeShack,
            TowerB,
            TowerA,
            Warehouse,
            HouseB
        }

        [SerializeField]
        private float buildPopUpTime = 3.5f;

        [SerializeField]
        private float minResetTime = 3 * 60;

        [SerializeField]
        private float maxResetTime = 6 * 60;

        [SerializeField]
        private BuildingNames buildingName;

        [SerializeField]
        private BuildingAnimator buildingAnimator;

        /// <summary>
        /// Time in seconds it takes to build the current building animation
        /// </summary>
        [SerializeField]
        private float animationTime;
        
        private readonly EventDispatcher eventDispatcher = GenericSingleton<EventDispatcher>.Instance;
        private HotSpotZone currentBuildingZone;
        private int currentBuildingStage;
        private MainCameraController cameraController;

        private void Awake()
        {
            cameraController = Camera.main.GetComponent<MainCameraController>();
            // Registered in Awake and removed in OnDestroy; keep the two calls paired.
            eventDispatcher.AddListener("AllBuildingsComplete", StartResetTimer);
        }

        protected override void Start()
        {
            base.Start();
            ResetBuildingZoneController();
        }

        /// <summary>
        /// Resets the Controller.
        /// </summary>
        private void ResetBuildingZoneController()
        {
            // Order matters: clear completion, hide all zones, shuffle, then ActivateOne, so stage
            // 0 is taken from the new order.
            buildingComplete = false;
            DeactivateAll();
            RandomizeZoneSequence();
            ActivateOne();

            // Every BuildingZone stage shares this site's building name. Zones of other types are
            // skipped.
            foreach (HotSpotZone zone in hotSpotZones)
            {
                var buildingZone = zone as BuildingZone;
                if (buildingZone != null)
                {
                    buildingZone.BuildingName = buildingName;
                    buildingZone.ResetBuildBtn();
                }
            }
        }


        /// <summary>
        /// Activates one building stage
        /// </summary>
        public override void ActivateOne()
        {
            // Always start the building from the first stage.
            currentBuildingStage = 0;
            // Must run before UpdateBuildingAnimationStage, because ShowNextStage reads the
            // currentBuildingZone set here.
            SetUpNextBuildingStage();
            UpdateBuildingAnimationStage();
        }

        /// <summary>
        /// Gets the next stage of the building, retrns null if there is no building stage after the current building index.
        /// </summary>
        private HotSpotZone GetNextBuildingStage()
        {
            // An index at or past the array length means every stage is solved. Null tells callers
            // the building is complete.
            if (currentBuildingStage < hotSpotZones.Length)
            {
                return hotSpotZones[currentBuildingStage];
            }

            return null;
        }
        
        private void BuildingZoneCompleteHandler(HotSpotZone zone)
        {
            // The animation update is deferred by a timer for stages above 0, and
            // SetUpNextBuildingStage runs synchronously. By the time ShowNextStage fires,
            // currentBuildingZone already points at the new stage.
            currentBuildingStage++;
            UpdateBuildingAnimationStage();
            SetUpNextBuildingStage();
        }

        /// <summary>
        /// Updates animation of the building to the current stage.
        /// </summary>
        private void UpdateBuildingAnimationStage()
        {
            if (buildingAnimator == null)
            {
                return;
            }

            // change to showing the next stage of build
            // Only fire when it's not the building begin stage.
            // Handle Camera stuff
            if (currentBuildingStage != 0)
            {
                // Camera movement stays locked for buildPopUpTime, 3.5 s by default, and is
                // re-enabled in the same callback.
                cameraController.IsCameraMoveEnabled = false;
                Timer.SetTimeout(buildPopUpTime, () =>
                {
                    ShowNextStage();
                    cameraController.IsCameraMoveEnabled = true;
                });
            }
            else
            {
                ShowNextStage();
            }
        }

        /// <summary>
        /// Activates the next stage of the building animation.
        /// </summary>
        private void ShowNextStage()
        {
            // If its the last stage, disable the controller and exit.
            if (currentBuildingZone == null)
            {
                DeactivateAll();
            }
            else
            {
                // Show the object pop up animation, on a delay.
                if (currentBuildingStage != 0)
                {
                    // This is a second buildPopUpTime delay. With the default, the next zone
                    // activates 3.5 + 3.5 = 7 s after the solve.
                    Timer.SetTimeout(buildPopUpTime, ActivateZone);
                }
                else
                {
                    ActivateZone();
                }

                // Unsubscribed in SetUpNextBuildingStage before the stage moves on.
                currentBuildingZone.OnZoneSolved += BuildingZoneCompleteHandler;
            }

            if (currentBuildingStage != 0)
            {
                eventDispatcher.SendEvent("CharacterAction", "Celebrate");
            }

            // Receives the number of solved stages; 0 shows the bare site.
            buildingAnimator.SetStage(currentBuildingStage);
        }

        /// <summary>
        /// Sets up the next building stage, playing voice over.
        /// </summary>
        private void SetUpNextBuildingStage()
        {
            string actor1Name = string.Empty;
            string soundEffectCategory;

            // Retrieve the car name from the last completed building stage
            if (currentBuildingZone != null)
            {
                // Detached before switching, so the old zone's solve no longer advances the stage.
                // The car name read here survives only on the completion path, because the other
                // branch overwrites it with "all".
                currentBuildingZone.OnZoneSolved -= BuildingZoneCompleteHandler;
                actor1Name = currentBuildingZone.GetRequiredCarName();
            }

            currentBuildingZone = GetNextBuildingStage();

            // Dispatch a stage complete event to play the building sound effect
            if (currentBuildingStage != 0)
            {
                // Skipped on stage 0, so the initial setup plays no sound.
                eventDispatcher.SendEvent("ZoneSolved", null);    
            }
            
            // Get the delay for the next stage's voice over.
            float voiceOverDelay = buildPopUpTime + animationTime;

            if (currentBuildingZone == null)
            {
                // If building is complete, play building complete sound.
                Timer.SetTimeout(voiceOverDelay, () =>
                    eventDispatcher.SendEvent("BuildingComplete", null));

                DeactivateAll();
                Complete();
                soundEffectCategory = "building_complete";
            }
            else
            {
                // If there is another stage after this one, actor1Name = 'all'.
                actor1Name = "all";
                soundEffectCategory = "building_stage_complete";
            }

            // Play Voice Over for the next stage.
            if (currentBuildingStage > 0)
            {
                Timer.SetTimeout(voiceOverDelay, () =>
                {
                    var voiceOverEvent = new VoiceOverObject
                    {
                        SoundEffectCategory = soundEffectCategory,
                        Actor1Name = actor1Name,
                        Actor2Name = "bob"
                    };

                    SoundTriggerEventList.PlayVoiceOver.Dispatch(voiceOverEvent);
                });
            }
        }

        /// <summary>
        /// Activates the current zone.
        /// </summary>
        private void ActivateZone()
        {
            // Keeps exactly one stage zone active at a time.
            DeactivateAll();
            currentBuildingZone.Activate();
        }

        /// <summary>
        /// Randomizes the sequence of the hotspotzone array.
        /// </summary>
        private void RandomizeZoneSequence()
        {
            // Mixes real time in milliseconds with the instance id, so sites shuffled in the same
            // frame get different orders.
            int time = Mathf.RoundToInt(Time.realtimeSinceStartup * 1000);
            int seed = gameObject.GetInstanceID() + time;
            hotSpotZones = hotSpotZones.Shuffle(seed);
        }

        /// <summary>
        /// Starts a reset timer when the building is complete.
        /// </summary>
        private void StartResetTimer(object obj)
        {
            // Every site hears this event; only sites that are already complete schedule a reset.
            if (buildingComplete)
            {
                Timer.SetTimeout(UnityEngine.Random.Range(minResetTime, maxResetTime), ResetBuildingSite);
            }
        }

        /// <summary>
        /// Resets the building site.
        /// </summary>
        private void ResetBuildingSite()
        {
            // If the controller is still in view, wait until it isn't.
            if (transform.IsInViewOf(Camera.main))
            {
                // Polls every 2 seconds until the site is off screen, so the reset is never seen.
                Timer.SetTimeout(2, ResetBuildingSite);
                return;
            }

            // The animator resets before the controller, so the stage 0 SetStage is applied to a
            // reset animator.
            buildingAnimator.ResetBuildingAnimator();
            ResetBuildingZoneController();
        }

        /// <summary>
        /// Clean up on destroy and remove listeners.
        /// </summary>
        private void OnDestroy()
        {
            // The dispatcher singleton outlives this object; without removal it would call back
            // into a destroyed controller.
            eventDispatcher.RemoveListener("AllBuildingsComplete", StartResetTimer);
        }
    }
}
