/*
 * Keeps an optional WaypointObstacle on the same object in step with touch. Its waypoints are
 * blocked from Start, unblocked when the object is touched, and blocked again when the touch ends.
 * While the object is dragged, the block is refreshed every frame.
 */
namespace Assets.Scripts.PlaymatHub.Objects.PlayableObjects
{
    using Waypoints;
    using Core.TouchableObjects.NavMesh;

    /// <summary>
    /// Playmat Waypoint Blocker.
    /// </summary>
    public class PlaymatBlockable : TouchableNavMeshObject
    {
        /// <summary>
        /// WaypointObstacle attached to this object.
        /// </summary>
        private WaypointObstacle waypointObstacle;

        protected override void Awake()
        {
            base.Awake();
            // Null when the object has no WaypointObstacle, and every use below checks for that.
            this.waypointObstacle = this.GetComponent<WaypointObstacle>();
        }

        protected override void Start()
        {
            base.Start();
            if (this.waypointObstacle != null)
            {
                this.waypointObstacle.BlockWaypoints();
            }
        }

        /// <summary>
        /// Touch Events.
        /// </summary>
        protected override void OnTouch()
        {
            base.OnTouch();
            if (this.waypointObstacle != null)
            {
                // Unblocked when the touch begins so the object's own block is lifted while the
                // player holds it.
                this.waypointObstacle.UnblockWaypoints();
            }
        }

        protected override void TouchEnd(bool isInBounds)
        {
            base.TouchEnd(isInBounds);
            if (this.waypointObstacle != null)
            {
                this.waypointObstacle.BlockWaypoints();
            }
        }

        /// <summary>
        /// On update reblock waypoints.
        /// </summary>
        protected virtual void Update()
        {
            if (!this.IsDragging || this.waypointObstacle == null)
            {
                return;
            }

            // Every frame of a drag, the block is cleared and applied again.
            this.waypointObstacle.UnblockWaypoints();
            this.waypointObstacle.BlockWaypoints();
        }
    }
}
