using Assets.Scripts.PlaymatHub.Objects;
using Assets.Scripts.PlaymatHub.Objects.Zones;
using Assets.Scripts.PlaymatHub.Objects.InteractiveObjects;
using UnityEngine;
using Evdalor.DUCK.Utils;

namespace Assets.Scripts.PlaymatHub.Controllers
{
    /// <summary>
    /// The obstacle zone controller. Handles needed obstacle zone and its required components.
    /// </summary>
    [RequireComponent(typeof(SetCarPath))]
    public class ObstacleZoneController : BaseHotSpot
    {
        /// <summary>
        /// Copied onto every ObstacleZone in Start.
        /// </summary>
        public int ObstacleId;

        private WaypointObstacle waypointObstacle;
        private SetCarPath setCarPath;

        /// <summary>
        /// Get if the controller has set active an obstacle.
        /// </summary>
        public bool HasObstacleActivated { get; private set; }

        /// <summary>
        /// On wake, retrieve needed components.
        /// </summary>
        private void Awake()
        {
            waypointObstacle = GetComponent<WaypointObstacle>();
            setCarPath = GetComponent<SetCarPath>();
        }
        
        /// <summary>
        /// On Start, sets the controller's hotspot zones with the controllers obstacleId and waypoints.
        /// </summary>
        private void Start()
        {
            base.Start();

            // Zones that are not ObstacleZone keep their own ObstacleId and path.
            hotSpotZones.ForEach(zone =>
            {
                var obstacleZone = zone as ObstacleZone;
                if (obstacleZone != null)
                {
                    obstacleZone.ObstacleId = ObstacleId;
                    obstacleZone.setCarPath = setCarPath;
                }
            });
        }

        /// <summary>
        /// Activates one building stage
        /// </summary>
        public override void ActivateOne()
        {
            // A random zone is picked on each activation. Its subscription is removed once it is
            // solved.
            HotSpotZone nextZone = hotSpotZones.Random();

            nextZone.Activate();
            nextZone.OnZoneSolved += ObstacleCompletedHandler;
            HasObstacleActivated = true;
            // Waypoints stay blocked until ObstacleCompletedHandler unblocks them.
            waypointObstacle.BlockWaypoints();
        }
 
        /// <summary>
        /// When zone is completed, update controller and disable zone obstacle.
        /// </summary>
        /// <param name="zone"></param>
        private void ObstacleCompletedHandler(HotSpotZone zone)
        {
            // Ignores solve events that arrive after this controller has already completed.
            if (!HasObstacleActivated)
            {
                return;
            }
            
            // Unsubscribed so that picking the same zone again later does not add a second
            // handler.
            zone.OnZoneSolved -= ObstacleCompletedHandler;
            HasObstacleActivated = false;
            waypointObstacle.UnblockWaypoints();
            Complete();
        }
    }
}
