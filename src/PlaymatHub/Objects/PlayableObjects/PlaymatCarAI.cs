namespace Assets.Scripts.PlaymatHub.Objects.PlayableObjects
{
    using System.Collections.Generic;
    using Evdalor.DUCK.Utils;
    using UnityEngine;
    using Waypoints;

    /// <summary>
    /// Playmat car ai.
    /// </summary>
    public class PlaymatCarAI : MonoBehaviour
    {
        /// <summary>
        /// The min speed of the car.
        /// </summary>
        private const float MIN_SPEED = 0.03f;

        /// <summary>
        /// A random delay between min and max reroute delay.
        /// </summary>
        [Range(0, 60)]
        [SerializeField]
        private float minRerouteDelay;

        /// <summary>
        /// The max reroute delay.
        /// </summary>
        [SerializeField]
        [Range(0, 60)]
        private float maxRerouteDelay = 1f;

        /// <summary>
        /// Whether the car should be autodriving to the next discovered waypoint.
        /// </summary>
        [SerializeField]
        private bool autoDrive;

        /// <summary>
        /// The AI recover time required after player touches end.
        /// </summary>
        [Range(0, 60)]
        [Tooltip("The AI recover time required after player touches end.")]
        [SerializeField]
        private float RecoverAIDelay = 3f;

        /// <summary>
        /// The range of the collision detect for the waypoint.
        /// </summary>
        [SerializeField]
        [Range(0, 10)]
        [Tooltip("The range of the collision detect for the waypoint.")]
        private float collisionRange = 2f;

        /// <summary>
        /// After a few seconds in low speed, the AI will try to unstuck by rerouting.
        /// </summary>
        [SerializeField]
        [Range(0, 60)]
        [Tooltip("After a few seconds in low speed, the AI will try to unstuck by rerouting.")]
        private float unstuckDelay = 3f;

        /// <summary>
        /// The optional waypoint obstacle script.
        /// </summary>
        [SerializeField]
        private WaypointObstacle waypointObstacle;

        /// <summary>
        /// The attached car navmesh agent.
        /// </summary>
        private NavMeshAgent agent;

        /// <summary>
        /// The attached car.
        /// </summary>
        private PlaymatCar car;

        /// <summary>
        /// The pass tracker that autofollows existing waypoint path.
        /// </summary>
        private WaypointPathTracker pathTracker;

        /// <summary>
        /// The target waypoint for the car.
        /// </summary>
        private Waypoint targetWaypoint;

        /// <summary>
        /// The last traveled destination waypoint.
        /// </summary>
        private Waypoint lastWaypoint;

        /// <summary>
        /// The last destination waypoint that isn't blocked.
        /// </summary>
        private Waypoint lastUnblockedWaypoint;

        /// <summary>
        /// The reroute timer.
        /// </summary>
        private Timer rerouteTimer;

        /// <summary>
        /// The AI recover timer.
        /// </summary>
        private Timer aiRecoverTimer;

        /// <summary>
        /// Seconds spent at or below MIN_SPEED. It resets on every waypoint step and when a path
        /// starts.
        /// </summary>
        private float lowSpeedTimer;

        /// <summary>
        /// Restored by EndFollowing after a path's speed limit.
        /// </summary>
        private float originalSpeed;

        private Vector3 lastCarPosition;

        /// <summary>
        /// Squared displacement divided by deltaTime squared (the squared speed), compared with
        /// MIN_SPEED. Moving 0.1 units in 0.02 s gives 0.01 / 0.0004 = 25.
        /// </summary>
        private float carSpeedSqr;

        /// <summary>
        /// Gets or sets the system responsible for managing, creating waypoints and connections.
        /// </summary>
        public WaypointSystem WaypointSystem
        {
            get; set;
        }

        /// <summary>
        /// Gets a value indicating whether section of path has been traced.
        /// </summary>
        public bool isFollowingPath
        {
            // True from FollowPath until EndFollowing. While true, the car ignores touches and
            // SetDestination.
            get; private set;
        }

        private void Awake()
        {
            this.WaypointSystem = FindObjectOfType<WaypointSystem>();
            this.agent = this.GetComponent<NavMeshAgent>();
            this.car = this.GetComponent<PlaymatCar>();

            // The timers exist from Awake, so StopAI and ResumeAI work before Start.
            this.rerouteTimer = new Timer(false);
            this.aiRecoverTimer = new Timer(false);
            this.lastCarPosition = this.transform.position;
        }

        private void Start()
        {
            // Read before any path speed limit is applied.
            this.originalSpeed = this.agent.speed;
            this.InitPathFinding();
        }

        /// <summary>
        /// Stops Ai movement.
        /// </summary>
        public void StopAI()
        {
            this.targetWaypoint = null;

            this.aiRecoverTimer.Stop();
            this.rerouteTimer.Stop();
        }

        /// <summary>
        /// Sets timer to auto drive car.
        /// </summary>
        /// <param name="delay">The delay period before resuming.</param>
        public void ResumeAI(float delay = -1)
        {
            if (!this.autoDrive)
            {
                return;
            }

            // A negative delay, the default -1, means RecoverAIDelay is used.
            if (delay < 0)
            {
                delay = this.RecoverAIDelay;
            }
            // Restarting the timer pushes the resume later with each new drag. A reroute still
            // pending from the drag would drive the car off before the delay.
            this.rerouteTimer.Stop();
            this.aiRecoverTimer.Stop();
            this.aiRecoverTimer.Start(delay, this.InitPathFinding);
        }

        /// <summary>
        /// Delays reroute.
        /// Finds new waypoint path.
        /// </summary>
        /// <param name="unblocked">Is the car on an unblocked waypoint path.</param>
        public void Reroute(bool unblocked)
        {
            // Only one reroute can be pending. Calls made while it waits are dropped, together
            // with their unblocked flag.
            if (this.rerouteTimer != null && !this.rerouteTimer.IsRunning && this.autoDrive)
            {
                this.rerouteTimer.Start(
                    Random.Range(this.minRerouteDelay, this.maxRerouteDelay),
                    () => this.FindNewPath(unblocked));
            }
        }

        /// <summary>
        /// Delays reroute.
        /// Finds new waypoint path.
        /// </summary>
        /// <param name="unblocked">Is the car on an unblocked waypoint path.</param>
        public void FindNewPath(bool unblocked)
        {
            // A direct call cancels the pending delayed reroute, so that reroute does not run a
            // second time.
            if (this.rerouteTimer != null && this.rerouteTimer.IsRunning)
            {
                this.rerouteTimer.Stop();
            }

            Waypoint randomWaypoint = this.WaypointSystem.GetRandomWaypoint();

            // Once the car has moved past lastWaypoint, that waypoint costs extra in this search
            // (its distance to the destination), which discourages a route back through it.
            if (this.lastWaypoint != this.targetWaypoint)
            {
                this.lastWaypoint.AdditionalCost = this.lastWaypoint.GetDistance(randomWaypoint);
            }

            WaypointPathTracker tracker = this.WaypointSystem.GetPathTracker(this.targetWaypoint, randomWaypoint, unblocked);

            // Reset straight after the search, so the extra cost never outlives it.
            this.lastWaypoint.AdditionalCost = 0f;

            if (tracker == null)
            {
                // If the first search finds nothing, a second search with different flags is
                // tried.
                tracker = this.WaypointSystem.GetPathTracker(this.targetWaypoint, randomWaypoint, true, true);
            }

            if (tracker == null)
            {
                // Last resort: a two-step path from lastUnblockedWaypoint to its first connection
                // that is neither ignored nor blocked. If there is no such connection, both steps
                // are the same waypoint.
                if (unblocked && this.lastUnblockedWaypoint != null)
                {
                    Waypoint nextCheckPoint = this.lastUnblockedWaypoint;

                    foreach (WaypointConnection waypointConnection in this.lastUnblockedWaypoint.connections)
                    {
                        if (!waypointConnection.Destination.isIgnored && !waypointConnection.Destination.isBlocked)
                        {
                            nextCheckPoint = waypointConnection.Destination;
                            break;
                        }
                    }

                    List<Waypoint> path = new List<Waypoint>
                    {
                        this.lastUnblockedWaypoint,
                        nextCheckPoint
                    };

                    this.pathTracker = new WaypointPath(path, null).GenerateTracker();
                    this.GoNextStep();
                }
                else
                {
                    // With no usable fallback, the search starts again from the nearest waypoint.
                    this.InitPathFinding();
                }
            }
            else
            {
                this.pathTracker = tracker;
                this.GoNextStep();
            }
        }

        /// <summary>
        /// Moves the car along a defined waypoint path.
        /// </summary>
        /// <param name="pathTracker">The path traced to follow.</param>
        /// <param name="speedLimit">The speed to follow the path at.</param>
        public void FollowPath(WaypointPathTracker pathTracker, float speedLimit = -1)
        {
            // The drag is ended and the AI stopped before the path is taken over.
            this.car.BreakTouchAndStop();
            this.StopAI();

            if (this.waypointObstacle)
            {
                // The car's own blocked waypoints are released, and the obstacle is disabled so
                // they are not re-blocked along the path. EndFollowing turns it back on.
                this.waypointObstacle.UnblockWaypoints();
                this.waypointObstacle.enabled = false;
            }

            this.isFollowingPath = true;

            this.pathTracker = pathTracker;
            this.targetWaypoint = pathTracker.Start;

            // With braking off, the agent keeps its speed through each waypoint. OnTouch and
            // blocked steps turn braking back on.
            this.agent.autoBraking = false;
            this.agent.SetDestination(this.targetWaypoint.transform.position);

            // A speedLimit of zero or less keeps the current agent speed.
            if (speedLimit > 0)
            {
                this.agent.speed = speedLimit;
            }

            this.lowSpeedTimer = 0;
        }

        /// <summary>
        /// Initialize the pathfinding for the car.
        /// </summary>
        private void InitPathFinding()
        {
            if (!this.autoDrive)
            {
                return;
            }

            // All three waypoint references restart from the waypoint nearest the car.
            this.lastWaypoint =
                this.lastUnblockedWaypoint =
                this.targetWaypoint = this.WaypointSystem.FindNearbyWaypoint(this.transform.position, false);
            this.Reroute(true);
        }

        /// <summary>
        /// Send agent to next position along path.
        /// Sets target destination to waypoint position.
        /// </summary>
        private void GoNextStep()
        {
            if (this.pathTracker == null)
            {
                // With no tracker yet, a reroute is requested instead.
                this.Reroute(false);
                return;
            }

            if (this.isFollowingPath)
            {
                // A scripted path ends at its last waypoint or before the first blocked one, and
                // control returns to normal driving.
                if ((this.pathTracker.GetNext() != null && this.pathTracker.GetNext().isBlocked)
                    || this.pathTracker.IsFinished())
                {
                    this.EndFollowing();
                    return;
                }
            }
            else if (this.pathTracker.IsFinished())
            {
                this.Reroute(false);
                return;
            }

            this.lowSpeedTimer = 0;

            this.lastWaypoint = this.pathTracker.Current;
            this.targetWaypoint = this.pathTracker.GoNext();

            if (this.targetWaypoint.isBlocked)
            {
                // While following a path, a blocked target is kept, and no new destination is set.
                if (this.isFollowingPath)
                {
                    return;
                }

                // Unity's bool conversion makes a missing fallback waypoint take the else branch.
                if (this.lastUnblockedWaypoint && this.lastUnblockedWaypoint.isBlocked)
                {
                    this.InitPathFinding();
                }
                else
                {
                    this.targetWaypoint = this.lastUnblockedWaypoint;
                    this.Reroute(true);
                }

                // Braking is turned on so the car stops at its current destination while the
                // reroute waits.
                this.agent.autoBraking = true;
            }
            else
            {
                this.agent.SetDestination(this.targetWaypoint.transform.position);
            }
        }

        /// <summary>
        /// Resets speed, unblocks waypoint obstacle if following a path.
        /// </summary>
        private void EndFollowing()
        {
            if (!this.isFollowingPath)
            {
                return;
            }

            if (this.waypointObstacle)
            {
                this.waypointObstacle.enabled = true;
                this.waypointObstacle.BlockWaypoints();
            }

            this.agent.speed = this.originalSpeed;
            this.isFollowingPath = false;

            // After a path ends, autoDrive cars choose a new route at once; other cars are
            // stopped.
            if (this.autoDrive)
            {
                this.FindNewPath(true);
            }
            else
            {
                this.car.StopCar();
            }
        }

        private void Update()
        {
            // Is the car parked or only waiting until AI regains focus, skip the Update loop
            if (this.car.IsParked || this.aiRecoverTimer != null && this.aiRecoverTimer.IsRunning)
            {
                return;
            }

            this.carSpeedSqr = (this.transform.position - this.lastCarPosition).sqrMagnitude / (Time.deltaTime * Time.deltaTime);
            this.lastCarPosition = this.transform.position;

            // With no target, or a reroute waiting, a scripted path ends. Otherwise Reroute is
            // called, and it is ignored while a reroute is already pending.
            if (this.targetWaypoint == null || this.rerouteTimer != null && this.rerouteTimer.IsRunning)
            {
                if (this.isFollowingPath)
                {
                    this.EndFollowing();
                }
                else
                {
                    this.Reroute(true);
                }

                return;
            }

            // && binds tighter than ||. Slow time counts only for an autoDrive car that is not
            // being dragged, or for a car following a path.
            if (this.carSpeedSqr <= MIN_SPEED && (this.autoDrive && !this.car.IsDragging || this.isFollowingPath))
            {
                this.lowSpeedTimer += Time.deltaTime;

                // After unstuckDelay seconds (3 by default) of slow movement, the car abandons its
                // current route.
                if (this.lowSpeedTimer >= this.unstuckDelay)
                {
                    this.lowSpeedTimer = 0;

                    if (this.isFollowingPath)
                    {
                        this.EndFollowing();
                        return;
                    }

                    if (this.lastUnblockedWaypoint.isBlocked)
                    {
                        this.InitPathFinding();
                    }
                    else
                    {
                        this.targetWaypoint = this.lastUnblockedWaypoint;
                        this.FindNewPath(true);
                    }

                    return;
                }
            }

            Vector3 deltaPosition = this.targetWaypoint.transform.position - this.transform.position;

            // Squared distances avoid a square root. A collisionRange of 2 means the waypoint
            // counts as reached within 2 units.
            if (deltaPosition.sqrMagnitude <= this.collisionRange * this.collisionRange)
            {
                if (!this.targetWaypoint.isBlocked)
                {
                    // Keeps the latest reached unblocked waypoint as the fallback for blocked or
                    // stuck routes.
                    this.lastUnblockedWaypoint = this.targetWaypoint;
                }

                this.GoNextStep();
            }
        }
    }
}
