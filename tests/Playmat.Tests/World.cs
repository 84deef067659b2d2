using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Assets.Scripts;
using Assets.Scripts.Core.Events;
using Assets.Scripts.Core.TouchableObjects;
using UnityEngine;
using Xunit;

// The engine stand-in is one world per process: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Playmat.Tests
{
    /// <summary>
    /// Starts every test from a new world, as a new run of the game would: no objects, no scenes,
    /// and the game's singletons and static start-up state made anew on first use.
    /// </summary>
    public static class World
    {
        public static readonly List<string> Reports = new List<string>();

        static World()
        {
            Engine.Reported += Reports.Add;
        }

        public static void Reset()
        {
            Engine.Reset();
            Reports.Clear();
            AudioListener.volume = 1f;
            UnityEngine.Random.InitState(5); // the same random draws each run
            ChartboostSDK.Chartboost.Reset();
            Assembly game = typeof(Main).Assembly;
            // The EventDispatcher is kept, emptied: PlaymatCarController holds it in a static readonly field.
            foreach (Type type in game.GetTypes().Where(t => !t.IsGenericTypeDefinition && IsSingleton(t) && t != typeof(EventDispatcher)))
            {
                Type singleton = type.BaseType;
                singleton.GetField("instance", BindingFlags.Static | BindingFlags.NonPublic).SetValue(null, null);
            }
            typeof(TouchableSignaler).GetProperty("IsWorking").SetValue(null, false);
            EventDispatcher.Instance.RemoveAllEvents();
            EventDispatcher.Instance.SendEvent("-"); // applies the removals still pending
        }

        /// <summary>Resets the world, registers the start's scenes and starts the game in the named one.</summary>
        public static void Start(string firstScene)
        {
            Reset();
            PlaymatHost.Scenes.RegisterAll();
            Engine.Start(firstScene, typeof(Main).Assembly);
        }

        /// <summary>The screen point (pixels) where the main camera sees the world point.</summary>
        public static Vector2 ScreenOf(Vector3 world)
        {
            Vector3 v = Camera.main.WorldToViewportPoint(world);
            return new Vector2(v.x * Screen.width, v.y * Screen.height);
        }

        /// <summary>The reports that contain the text.</summary>
        public static List<string> Saw(string text)
        {
            return Reports.Where(r => r.Contains(text)).ToList();
        }

        private static bool IsSingleton(Type type)
        {
            Type baseType = type.BaseType;
            return baseType != null && baseType.IsGenericType && baseType.GetGenericTypeDefinition().Name == "GenericSingleton`1";
        }
    }
}
