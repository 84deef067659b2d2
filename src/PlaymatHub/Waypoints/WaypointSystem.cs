using System.Collections.Generic;
using UnityEngine;

namespace Assets.Scripts.PlaymatHub.Waypoints {
    // Holds the waypoints placed under it, connects them and finds paths between them.
    public class WaypointSystem : MonoBehaviour {
        private readonly List<Waypoint> waypoints = new List<Waypoint>();

        // Builds the connections before any Start asks for a path or a waypoint.
        private void Awake() {
            waypoints.AddRange(GetComponentsInChildren<Waypoint>());

            foreach (Waypoint waypoint in waypoints) {
                waypoint.connections = new List<WaypointConnection>();
            }

            // Every link can be driven as set in the scene.
            foreach (Waypoint waypoint in waypoints) {
                foreach (Waypoint link in waypoint.links) {
                    waypoint.connections.Add(new WaypointConnection(waypoint, link, false));
                }
            }

            // A link that is not returned is one-way: the way back is kept, flagged as reversed.
            foreach (Waypoint waypoint in waypoints) {
                foreach (Waypoint link in waypoint.links) {
                    if (!link.links.Contains(waypoint)) {
                        link.connections.Add(new WaypointConnection(link, waypoint, true));
                    }
                }
            }
        }

        // A random waypoint that is neither blocked nor ignored; any waypoint when none is free,
        // null when there are none.
        public Waypoint GetRandomWaypoint() {
            List<Waypoint> free = waypoints.FindAll(waypoint => !waypoint.isBlocked && !waypoint.isIgnored);
            List<Waypoint> candidates = free.Count > 0 ? free : waypoints;

            if (candidates.Count == 0) {
                return null;
            }

            return candidates[Random.Range(0, candidates.Count)];
        }

        // The waypoint nearest to position, or null. With includeUnavailable false, blocked and
        // ignored waypoints are passed over (a car looking for a waypoint to drive from);
        // otherwise every waypoint counts (an obstacle looking for the waypoint it stands on).
        public Waypoint FindNearbyWaypoint(Vector3 position, bool includeUnavailable = true) {
            Waypoint nearest = null;
            float nearestSqrDistance = float.MaxValue;

            foreach (Waypoint waypoint in waypoints) {
                if (!includeUnavailable && (waypoint.isBlocked || waypoint.isIgnored)) {
                    continue;
                }

                float sqrDistance = (waypoint.transform.position - position).sqrMagnitude;
                if (sqrDistance < nearestSqrDistance) {
                    nearest = waypoint;
                    nearestSqrDistance = sqrDistance;
                }
            }

            return nearest;
        }

        // Every waypoint within range of position, blocked and ignored ones included.
        public List<Waypoint> FindWaypointsInRange(Vector3 position, float range) {
            return waypoints.FindAll(waypoint => (waypoint.transform.position - position).sqrMagnitude <= range * range);
        }

        // The cheapest path from one waypoint to another (Dijkstra). Entering a waypoint costs the
        // connection's length plus the waypoint's AdditionalCost. Ignored waypoints are never
        // entered; blocked ones are not entered when avoidBlocked is true. One-way links are
        // driven only as set, unless allowReversedOneWay is true. The start itself is always
        // allowed: the car is already there. Null when either end is missing or no path exists.
        public WaypointPathTracker GetPathTracker(Waypoint from, Waypoint to, bool avoidBlocked, bool allowReversedOneWay = false) {
            if (from == null || to == null) {
                return null;
            }

            Dictionary<Waypoint, float> costSoFar = new Dictionary<Waypoint, float>();
            Dictionary<Waypoint, Waypoint> cameFrom = new Dictionary<Waypoint, Waypoint>();
            HashSet<Waypoint> visited = new HashSet<Waypoint>();
            PriorityQueue<Waypoint, float> frontier = new PriorityQueue<Waypoint, float>();

            costSoFar[from] = 0f;
            frontier.Enqueue(from, 0f);

            Waypoint current;
            float priority;
            while (frontier.TryDequeue(out current, out priority)) {
                // A waypoint queued again at a lower cost is taken once, at its lowest cost.
                if (!visited.Add(current)) {
                    continue;
                }

                if (current == to) {
                    List<Waypoint> path = new List<Waypoint> { to };
                    while (path[0] != from) {
                        path.Insert(0, cameFrom[path[0]]);
                    }

                    return new WaypointPath(path, costSoFar).GenerateTracker();
                }

                foreach (WaypointConnection connection in current.connections) {
                    Waypoint next = connection.Destination;

                    if (connection.IsReversedOneWay && !allowReversedOneWay
                        || next.isIgnored
                        || avoidBlocked && next.isBlocked
                        || visited.Contains(next)) {
                        continue;
                    }

                    float cost = costSoFar[current] + connection.Distance + next.AdditionalCost;
                    float knownCost;
                    if (!costSoFar.TryGetValue(next, out knownCost) || cost < knownCost) {
                        costSoFar[next] = cost;
                        cameFrom[next] = current;
                        frontier.Enqueue(next, cost);
                    }
                }
            }

            return null;
        }
    }
}
