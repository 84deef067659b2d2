/*
 * Counts the BuildingZoneController objects once at Start. It adds one for each "BuildingComplete"
 * event, and when the count reaches the total it plays the all-sites voice-over, sends
 * "AllBuildingsComplete" and shows a Chartboost interstitial. RemoveListeners drops the
 * subscription.
 */
using Assets.Scripts.Core.Events;
using Assets.Scripts.PlaymatHub.Controllers;
using Evdalor.DUCK.Singleton;
using UnityEngine;
using ChartboostSDK;

namespace Assets.Scripts.PlaymatHub.Objects
{
    public class BuildingProgressTracker : EventListener {
        
        private int buildingCount;
        private int buildingsCompleteCount;
        private readonly EventDispatcher eventDispatcher = GenericSingleton<EventDispatcher>.Instance;

	    void Start ()
	    {
		    // The total is fixed here, so zones created later are not counted. With zero zones the
		    // totals never match.
		    buildingCount = FindObjectsOfType<BuildingZoneController>().Length;
		    eventDispatcher.AddListener("BuildingComplete", UpdateBuildingCompleteCount);
	    }

	    private void UpdateBuildingCompleteCount(object obj)
	    {
            buildingsCompleteCount++;
		    if (buildingsCompleteCount == buildingCount)
		    {
                VoiceOverObject voiceOverObject = new VoiceOverObject();
                voiceOverObject.SoundEffectCategory = "all_sites_complete";
                voiceOverObject.Actor1Name = "all";
                voiceOverObject.Actor2Name = "bob";
                SoundTriggerEventList.PlayVoiceOver.Dispatch(voiceOverObject);
                eventDispatcher.SendEvent("AllBuildingsComplete", null);
                // Reset so that another full round of completions triggers everything again.
                buildingsCompleteCount = 0;
                Chartboost.showInterstitial(CBLocation.locationFromName("BTBBC_ALL_BUILDINGS_COMPLETE"));
            }
	    }

        public override void RemoveListeners()
        {
            eventDispatcher.RemoveListener("BuildingComplete", UpdateBuildingCompleteCount);
        }
    }
}
