using System;
using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Waypoints {
    // A point of the road network placed in the scene. Its links are set in the scene; the
    // WaypointSystem above it turns them into connections when it wakes.
    public class Waypoint : MonoBehaviour {
        [Tooltip("The waypoints reachable from this one. A link that the other waypoint does not return is one-way.")]
        public List<Waypoint> links = new List<Waypoint>();

        // True while any blocker holds this waypoint (AddBlockage / RemoveBlockage), or when set
        // directly (in the scene or by WaypointObstacle).
        public bool isBlocked;

        // Ignored waypoints are never chosen or passed by the AI's own routes; scripted paths
        // (SetCarPath) may still use them.
        public bool isIgnored;

        // Built by the WaypointSystem from the links: first this waypoint's own links, in scene
        // order, then the one-way links that point here, flagged as reversed.
        [NonSerialized]
        public List<WaypointConnection> connections = new List<WaypointConnection>();

        // The ids of the objects blocking this waypoint; one blocker counts once however often it
        // blocks.
        private readonly HashSet<int> blockages = new HashSet<int>();

        // Extra cost of entering this waypoint in a path search.
        public float AdditionalCost { get; set; }

        public float GetDistance(Waypoint other) {
            return Vector3.Distance(transform.position, other.transform.position);
        }

        public void AddBlockage(int id) {
            blockages.Add(id);
            isBlocked = true;
        }

        // Removing an id that does not block this waypoint changes nothing.
        public void RemoveBlockage(int id) {
            if (blockages.Remove(id)) {
                isBlocked = blockages.Count > 0;
            }
        }
    }
}
