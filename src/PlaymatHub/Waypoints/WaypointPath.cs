using System.Collections.Generic;

namespace Assets.Scripts.PlaymatHub.Waypoints {
    // Represents a list of waypoints which a NPC will use to travel along a path
    // Stores a list of cost so far at each respective waypoint allowing for local querying
    public class WaypointPath {
        public WaypointPath(
            List<Waypoint> waypoints,
            IDictionary<Waypoint, float> costs = null) {
            this.Waypoints = waypoints;
            CostSoFar = new List<float>();

            // Given costs must hold an entry for every waypoint, or the dictionary lookup throws.
            if (costs != null) {
                foreach (Waypoint waypoint in waypoints) {
                    CostSoFar.Add(costs[waypoint]);
                }
            } else {
                // Otherwise costs are running sums of the gaps between waypoints: gaps of 2 and 3
                // give 0, 2, 5.
                float costAccumulator = 0;
                CostSoFar.Add(costAccumulator);

                for (int i = 1; i < waypoints.Count; i++) {
                    float dist = waypoints[i - 1].GetDistance(waypoints[i]);
                    CostSoFar.Add(costAccumulator + dist);
                    costAccumulator += dist;
                }
            }
        }

        public List<Waypoint> Waypoints { get; private set; }
        public List<float> CostSoFar { get; private set; }

        public bool ContainsBlockedWaypoint() {
            return Waypoints.Exists(waypoint => waypoint.isBlocked);
        }

        public WaypointPathTracker GenerateTracker() {
            return new WaypointPathTracker(this);
        }
    }
}
