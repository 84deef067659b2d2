/*
 * Holds a one-way or two-way link between two waypoints, with the straight-line distance between
 * them measured once when the link is built.
 */
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Waypoints {
    // Class representing a connection between 2 waypoints
    public class WaypointConnection {
        public WaypointConnection(Waypoint origin, Waypoint destination, bool isReversedOneWay) {
            Origin = origin;
            Destination = destination;
            IsReversedOneWay = isReversedOneWay;
            // Measured from world positions at construction and never updated afterwards, so
            // moving either waypoint later leaves this value stale; for example, points at (0,0,0)
            // and (3,4,0) give 5.
            Distance = (destination.transform.position - origin.transform.position).magnitude;
        }

        public Waypoint Origin { get; private set; }
        public Waypoint Destination { get; private set; }
        public float Distance { get; private set; }
        public bool IsReversedOneWay { get; private set; }
    }
}
