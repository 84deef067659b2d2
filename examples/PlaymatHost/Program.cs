// The start: plays the engine's part for the game in src/ (Unity is absent). It registers the scenes (Scenes.cs), loads
// the first and lets the stand-in call Main.Init as the engine does, then reads the device's input from standard
// input, one command a line, and runs the frames:
//   down <finger> <x> <y>   a finger touches the screen at x, y (pixels, origin bottom left; the screen is 1280x720)
//   move <finger> <x> <y>   it moves there
//   up <finger> <x> <y>     it lifts there
//   back                    the Android back key
//   press <object>          a tap on a UI button: invokes that active object's Button.onClick (the name is the rest
//                           of the line, e.g. press Reload Scene)
//   ad click | ad close     the user clicks or closes the ad on screen
//   wait <seconds>          runs frames for that long (fingers still down are held still)
//   # ...                   a comment
// Every command but wait runs one frame (1/30 s). It prints one line, after the game time, for each thing the game
// does that a player would see or hear: logs, the game's events, clips played (and on which channel), animations,
// scene loads, URLs opened, ads.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Assets.Scripts.Core.Events;

namespace PlaymatHost
{
	public static class Program
	{
		private const float FrameTime = 1f / 30f;
		private static readonly SortedDictionary<int, Vector2> fingers = new SortedDictionary<int, Vector2>();

		public static void Main()
		{
			Engine.Reported += Print;
			ListenToGameEvents();
			UnityEngine.Random.InitState(3);  // the same run each time
			Engine.SetScreen(1280, 720);
			Scenes.RegisterAll();
			Engine.Start(Scenes.SplashScene, typeof(Assets.Scripts.Main).Assembly);

			string line;
			while ((line = Console.ReadLine()) != null)
			{
				string[] words = line.Split((char[])null, StringSplitOptions.RemoveEmptyEntries);
				if (words.Length == 0 || words[0].StartsWith("#")) continue;
				Print("> " + string.Join(" ", words));
				Run(words);
			}
		}

		private static void Run(string[] words)
		{
			switch (words[0])
			{
				case "down": Touch(words, TouchPhase.Began); break;
				case "move": Touch(words, TouchPhase.Moved); break;
				case "up": Touch(words, TouchPhase.Ended); break;
				case "back":
					Engine.KeyUp(KeyCode.Escape);
					Frame();
					break;
				case "ad":
					if (words[1] == "click") ChartboostSDK.Chartboost.SimulateClick();
					else ChartboostSDK.Chartboost.SimulateClose();
					Frame();
					break;
				case "press":
					Press(string.Join(" ", words.Skip(1)));
					Frame();
					break;
				case "wait":
					int frames = (int)Math.Ceiling(float.Parse(words[1], CultureInfo.InvariantCulture) / FrameTime - 1e-3);
					for (int i = 0; i < frames; i++) Frame();
					break;
				default:
					Print("unknown command: " + words[0]);
					break;
			}
		}

		private static void Touch(string[] words, TouchPhase phase)
		{
			int finger = int.Parse(words[1], CultureInfo.InvariantCulture);
			fingers[finger] = new Vector2(float.Parse(words[2], CultureInfo.InvariantCulture), float.Parse(words[3], CultureInfo.InvariantCulture));
			Frame(finger, phase);
			if (phase == TouchPhase.Ended) fingers.Remove(finger);
		}

		// One frame, with every finger that is down: the one a command changed in that phase, the others held still.
		private static void Frame(int changed = -1, TouchPhase phase = TouchPhase.Stationary)
		{
			Engine.SetTouches(fingers.Select(f => Engine.MakeTouch(f.Key, f.Value, f.Key == changed ? phase : TouchPhase.Stationary)).ToArray());
			Engine.Step(FrameTime);
		}

		private static void Press(string name)
		{
			GameObject go = Scenes.Find(name);
			Button button = go != null && go.activeInHierarchy ? go.GetComponent<Button>() : null;
			if (button == null || !button.enabled || !button.interactable)
			{
				Print("no button " + name + " to press");
				return;
			}
			try
			{
				button.onClick.Invoke();
			}
			catch (Exception e)
			{
				while (e is TargetInvocationException && e.InnerException != null) e = e.InnerException;
				Print("exception: " + e.GetType().Name + ": " + e.Message + " (in " + name + ".onClick) " + (e.StackTrace ?? "").Split('\n')[0].Trim());
			}
		}

		// Every event the game names in EventList but the touches (sent each frame a finger is down).
		private static void ListenToGameEvents()
		{
			EventDispatcher dispatcher = EventDispatcher.Instance;
			foreach (Type group in typeof(EventList).GetNestedTypes())
			{
				if (group.Name == "Touch") continue;
				foreach (FieldInfo field in group.GetFields(BindingFlags.Public | BindingFlags.Static))
				{
					string name = (string)field.GetValue(null);
					dispatcher.AddListener(name, payload => Print("event: " + name + Describe(payload)));
				}
			}
		}

		private static string Describe(object payload)
		{
			if (payload == null) return "";
			if (payload is Component) payload = ((Component)payload).gameObject;
			var go = payload as GameObject;
			if (go != null)
			{
				Vector3 p = go.transform.position;
				return string.Format(CultureInfo.InvariantCulture, " {0} at ({1:0.0}, {2:0.0}, {3:0.0})", go.name, p.x, p.y, p.z);
			}
			var action = payload as Delegate;
			if (action != null) return " " + action.Method.DeclaringType.Name + "." + action.Method.Name;
			return " " + payload;
		}

		private static void Print(string line)
		{
			Console.WriteLine(string.Format(CultureInfo.InvariantCulture, "{0,7:0.00} {1}", Time.time, line));
		}
	}
}
