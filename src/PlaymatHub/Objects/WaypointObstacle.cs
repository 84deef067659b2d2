/*
 * Blocks waypoints near this obstacle on Start and releases them in UnblockWaypoints, tagging each
 * blockage with this object's instance ID. Dynamic mode picks waypoints from the waypoint system
 * on each call, either all in range or the nearest, and remembers them in lastBlockedWaypoints.
 * Manually listed waypoints are blocked and unblocked on every call.
 */
using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.PlaymatHub.Waypoints;
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Objects {
    // This will be attached to an obstacle in the Playmat (like a stoplight) so that waypoints can know when to be blocked
    public class WaypointObstacle : MonoBehaviour {
        [SerializeField, Tooltip("Automatically find the nearest waypoint and block / unblock it.")]
        private bool isDynamic = true;

        [SerializeField, Tooltip("Block all waypoints in range. If <= 0 then will block the nearest one only.")]
        private float blockRange = -1;

        [SerializeField, Tooltip("Assign a Waypoint System for it; or it will automatically fine one for you.")]
        private WaypointSystem waypointSystem;

        [SerializeField, Tooltip("The affected waypoints (will always set to blocked / unblocked).")]
        private List<Waypoint> waypoints = new List<Waypoint>();

        private readonly List<Waypoint> lastBlockedWaypoints = new List<Waypoint>();

        private void Awake() {
            if (waypointSystem == null) {
                waypointSystem = FindObjectOfType<WaypointSystem>();
            }

            // With no manual waypoints, a static obstacle would block nothing, so it is switched
            // to dynamic.
            if (waypoints.Count <= 0 && !isDynamic) {
                isDynamic = true;
            }
        }

        private void Start() {
            BlockWaypoints();
        }

        public void BlockWaypoints() {
            if (isDynamic) {
                if (blockRange > 0) {
                    // Block in range if allowed
                    lastBlockedWaypoints.AddRange(waypointSystem.FindWaypointsInRange(transform.position, blockRange));
                }

                else
                {
                    // Otherwise just block the nearby waypoint
                    lastBlockedWaypoints.Add(waypointSystem.FindNearbyWaypoint(transform.position));
                }

                foreach (var waypoint in lastBlockedWaypoints) {
                    waypoint.AddBlockage(gameObject.GetInstanceID());
                }
            }

            // Manual waypoints get their isBlocked flag set directly as well as a blockage entry.
            waypoints.ForEach(waypoint => waypoint.isBlocked = true);

            // Always block all manually-specified waypoints
            foreach (var waypoint in waypoints) {
                waypoint.AddBlockage(gameObject.GetInstanceID());
            }
        }

        public void UnblockWaypoints() {
            // Only remembered waypoints still flagged as blocked have this obstacle's blockage
            // removed.
            foreach (var waypoint in lastBlockedWaypoints.Where(waypoint => waypoint.isBlocked)) {
                waypoint.RemoveBlockage(gameObject.GetInstanceID());
            }

            // Clearing the list lets the next BlockWaypoints search afresh from the obstacle's
            // current position.
            lastBlockedWaypoints.Clear();

            // Always unblock all manually-specified waypoints
            foreach (var waypoint in waypoints) {
                // Manual waypoints are released regardless of their flag.
                waypoint.RemoveBlockage(gameObject.GetInstanceID());
            }
        }
    }
}
