/*
 * Base class for hot spot controllers that own a set of zones. Start deactivates every zone,
 * subclasses decide which zone to activate in ActivateOne, and Complete marks the building
 * finished and raises OnHotSpotComplete.
 */
using UnityEngine;

using Evdalor.DUCK.Utils;

using Assets.Scripts.PlaymatHub.Objects.Zones;

namespace Assets.Scripts.PlaymatHub.Controllers
{
    public abstract class BaseHotSpot : MonoBehaviour
    {
        [SerializeField]
        protected HotSpotZone[] hotSpotZones;

        public event System.Action OnHotSpotComplete;
        
        /// <summary>
        /// Set only by Complete and never cleared in this class.
        /// </summary>
        protected bool buildingComplete;

        protected virtual void Start()
        {
            // Subclasses that override Start should call base.Start so that all zones begin
            // inactive.
            DeactivateAll();
        }

        public void DeactivateAll()
        {
            hotSpotZones.ForEach((HotSpotZone zone) =>
            {
                zone.Deactivate();
            });
        }

        protected void Complete()
        {
            buildingComplete = true;

            OnHotSpotComplete.SafeInvoke();
        }

        public abstract void ActivateOne();
    }
}
