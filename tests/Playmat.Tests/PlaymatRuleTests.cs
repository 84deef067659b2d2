using System.Collections.Generic;
using System.Linq;
using Assets.Scripts.PlaymatHub.Controllers;
using Assets.Scripts.PlaymatHub.Objects;
using Assets.Scripts.PlaymatHub.Objects.PlayableObjects;
using Assets.Scripts.PlaymatHub.Waypoints;
using UnityEngine;
using Xunit;

namespace Playmat.Tests
{
    /// <summary>The rules under the cars' jobs: the waypoint search, the blockages and the obstacle spawner.</summary>
    public class PlaymatRuleTests
    {
        /// <summary>Waypoints under a new WaypointSystem; links given as "from>to" (one-way) or "a-b" (both ways).</summary>
        internal static Dictionary<string, Waypoint> Network(Dictionary<string, Vector3> points, params string[] links)
        {
            var root = new GameObject("Waypoints");
            var made = new Dictionary<string, Waypoint>();
            foreach (var point in points)
            {
                var go = new GameObject(point.Key);
                go.transform.SetParent(root.transform);
                go.transform.position = point.Value;
                made[point.Key] = go.AddComponent<Waypoint>();
            }
            foreach (string link in links)
            {
                bool both = link.Contains('-');
                string[] ends = link.Split('-', '>');
                made[ends[0]].links.Add(made[ends[1]]);
                if (both) made[ends[1]].links.Add(made[ends[0]]);
            }
            root.AddComponent<WaypointSystem>();
            return made;
        }

        internal static string Names(WaypointPathTracker tracker)
        {
            if (tracker == null) return "none";
            var names = new List<string> { tracker.Start.name };
            while (!tracker.IsFinished()) names.Add(tracker.GoNext().name);
            return string.Join(",", names);
        }

        [Fact]
        public void Rule_WaypointSearch_CheapestPathAvoidsBlockedIgnoredAndReversedOneWay()
        {
            World.Reset();
            var w = Network(new Dictionary<string, Vector3>
            {
                { "A", new Vector3(0, 0, 0) }, { "B", new Vector3(10, 0, 0) }, { "C", new Vector3(20, 0, 0) },
                { "D", new Vector3(10, 0, 10) }, { "E", new Vector3(-10, 0, 0) }, { "F", new Vector3(50, 0, 50) },
            }, "A-B", "B-C", "A-D", "D-C", "E>A");
            WaypointSystem system = Object.FindObjectOfType<WaypointSystem>();

            Assert.Equal("A,B,C", Names(system.GetPathTracker(w["A"], w["C"], true)));

            // A waypoint held by one blocker is passed over when blocked ones are avoided, driven through otherwise.
            w["B"].AddBlockage(7);
            Assert.Equal("A,D,C", Names(system.GetPathTracker(w["A"], w["C"], true)));
            Assert.Equal("A,B,C", Names(system.GetPathTracker(w["A"], w["C"], false)));
            w["B"].RemoveBlockage(7);

            // Extra cost on a waypoint steers the search round it.
            w["B"].AdditionalCost = 100f;
            Assert.Equal("A,D,C", Names(system.GetPathTracker(w["A"], w["C"], true)));
            w["B"].AdditionalCost = 0f;

            // A one-way link is driven as set; the way back only when reversed one-ways are allowed.
            Assert.Equal("E,A,B", Names(system.GetPathTracker(w["E"], w["B"], true)));
            Assert.Equal("none", Names(system.GetPathTracker(w["A"], w["E"], true)));
            Assert.Equal("A,E", Names(system.GetPathTracker(w["A"], w["E"], true, true)));

            // No path: an unlinked waypoint, a missing end, or every way in ignored/blocked.
            Assert.Null(system.GetPathTracker(w["A"], w["F"], true, true));
            Assert.Null(system.GetPathTracker(null, w["C"], true));
            w["D"].isIgnored = true;
            w["B"].AddBlockage(7);
            Assert.Null(system.GetPathTracker(w["A"], w["C"], true, true));
            Assert.Equal("A,B,C", Names(system.GetPathTracker(w["A"], w["C"], false)));

            // The car looks for a free waypoint to drive from; an obstacle for the one it stands on.
            Assert.Equal("A", system.FindNearbyWaypoint(new Vector3(9, 0, 1), false).name);
            Assert.Equal("B", system.FindNearbyWaypoint(new Vector3(9, 0, 1)).name);
        }

        [Fact]
        public void Rule_WaypointBlockages_KeyedByBlockerIdUntilTheLastOneLeaves()
        {
            World.Reset();
            var w = Network(new Dictionary<string, Vector3>
            {
                { "A", new Vector3(0, 0, 0) }, { "B", new Vector3(10, 0, 0) },
            }, "A-B");

            w["A"].AddBlockage(1);
            w["A"].AddBlockage(2);
            w["A"].AddBlockage(1);
            w["A"].RemoveBlockage(1);
            Assert.True(w["A"].isBlocked);
            w["A"].RemoveBlockage(3);
            Assert.True(w["A"].isBlocked);
            w["A"].RemoveBlockage(2);
            Assert.False(w["A"].isBlocked);

            // Two obstacles on one waypoint (a car and a road block): the first to leave does not free it.
            var first = new GameObject("Cone").AddComponent<WaypointObstacle>();
            var second = new GameObject("Digger").AddComponent<WaypointObstacle>();
            first.transform.position = second.transform.position = new Vector3(1, 0, 0);
            Engine.Step(0.02f);
            Assert.True(w["A"].isBlocked);
            Assert.False(w["B"].isBlocked);
            first.UnblockWaypoints();
            Assert.True(w["A"].isBlocked);
            second.UnblockWaypoints();
            Assert.False(w["A"].isBlocked);

            // A ranged obstacle blocks every waypoint in range, and re-blocks where it stands now.
            Engine.SetField(first, "blockRange", 15f);
            first.BlockWaypoints();
            Assert.True(w["A"].isBlocked && w["B"].isBlocked);
            first.UnblockWaypoints();
            first.transform.position = new Vector3(20, 0, 0);
            first.BlockWaypoints();
            Assert.False(w["A"].isBlocked);
            Assert.True(w["B"].isBlocked);
        }

        [Fact]
        public void Rule_ObstacleSpawner_NoMoreThanTheMaximumStandAndEachComesBackRemovable()
        {
            // The start's playmat with three obstacles on the spur under a spawner that lets two stand.
            World.Reset();
            PlaymatHost.Scenes.RegisterAll();
            Engine.RegisterScene("ThreeObstacles", () =>
            {
                PlaymatHost.Scenes.Playmat();
                GameObject first = PlaymatHost.Scenes.Find("Obstacle1");
                foreach (float z in new[] { 8f, -8f })
                {
                    GameObject copy = Object.Instantiate(first);
                    copy.transform.SetParent(first.transform.parent);
                    copy.transform.position = first.transform.position + new Vector3(0, 0, z);
                }
                Engine.SetField(first.transform.parent.GetComponent<ObstacleSpawner>(), "maxObstacles", 2);
            });
            Engine.Start("ThreeObstacles", typeof(Assets.Scripts.Main).Assembly);
            Object.FindObjectOfType<Assets.Scripts.Core.Cameras.MainCameraController>().enabled = false;
            var controllers = Object.FindObjectsOfType<ObstacleZoneController>();
            PlaymatCar scoop = PlaymatJobTests.Car("Scoop");

            // Whichever obstacle stands first is cleared at once, while the next spawn is pending, with Scoop and its
            // removal button; four times, so one of the three comes back and is cleared again; then a minute on.
            for (int cleared = 0; cleared <= 4; cleared++)
            {
                // Scoop back from the path that the last removal sent it on, with the obstacles in view (none appears).
                Camera.main.transform.position = new Vector3(15, 45, 0);
                for (int frame = 0; frame < 600 && scoop.carAI.isFollowingPath; frame++) Engine.Step(1f / 30f);
                Camera.main.transform.position = new Vector3(0, 30, 0);
                ObstacleZoneController standing = null;
                for (int frame = 0; frame < 1800 && (cleared == 4 || standing == null); frame++)
                {
                    Engine.Step(1f / 30f);
                    Assert.True(controllers.Count(c => c.HasObstacleActivated) <= 2, "three obstacles stand");
                    standing = controllers.FirstOrDefault(c => c.HasObstacleActivated);
                }
                if (cleared == 4) break;
                Assert.NotNull(standing);

                Camera.main.transform.position = new Vector3(15, 45, 0);
                PlaymatJobTests.Drag(scoop.gameObject, standing.transform.position, 14f);
                standing.GetComponentInChildren<UnityEngine.UI.Button>(true).onClick.Invoke();
                Assert.False(standing.HasObstacleActivated, "the obstacle cannot be removed");
                Engine.Run(5f, 1f / 30f);
            }
        }
    }
}
