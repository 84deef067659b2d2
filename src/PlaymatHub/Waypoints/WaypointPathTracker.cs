namespace Assets.Scripts.PlaymatHub.Waypoints {
    // Walks a WaypointPath one waypoint at a time, from its first waypoint to its last.
    public class WaypointPathTracker {
        private readonly WaypointPath path;
        private int index;

        public WaypointPathTracker(WaypointPath path) {
            this.path = path;
        }

        public Waypoint Start {
            get { return path.Waypoints[0]; }
        }

        public Waypoint Current {
            get { return path.Waypoints[index]; }
        }

        // The waypoint after Current, or null at the last one.
        public Waypoint GetNext() {
            return index + 1 < path.Waypoints.Count ? path.Waypoints[index + 1] : null;
        }

        // Moves on to the next waypoint and returns it; at the last one it stays there.
        public Waypoint GoNext() {
            if (index + 1 < path.Waypoints.Count) {
                index++;
            }

            return Current;
        }

        // True once Current is the last waypoint.
        public bool IsFinished() {
            return index + 1 >= path.Waypoints.Count;
        }
    }
}
