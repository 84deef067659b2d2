// Stand-in for the Unity engine (UnityEngine.Input, Touch, TouchPhase, KeyCode): the device input that the host
// sets for the coming frame (Engine.SetTouches, SetMouse, KeyUp). Touch keeps Unity's private field names, which
// scripts write by reflection.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase
	{
		Began = 0,
		Moved = 1,
		Stationary = 2,
		Ended = 3,
		Canceled = 4
	}

	public enum KeyCode
	{
		None = 0,
		Escape = 27
	}

	public struct Touch
	{
		private int m_FingerId;
		private Vector2 m_Position;
		private Vector2 m_RawPosition;
		private Vector2 m_PositionDelta;
		private float m_TimeDelta;
		private int m_TapCount;
		private TouchPhase m_Phase;

		public int fingerId { get { return m_FingerId; } set { m_FingerId = value; } }

		public Vector2 position { get { return m_Position; } set { m_Position = value; } }

		public Vector2 rawPosition { get { return m_RawPosition; } set { m_RawPosition = value; } }

		public Vector2 deltaPosition { get { return m_PositionDelta; } set { m_PositionDelta = value; } }

		public float deltaTime { get { return m_TimeDelta; } set { m_TimeDelta = value; } }

		public int tapCount { get { return m_TapCount; } set { m_TapCount = value; } }

		public TouchPhase phase { get { return m_Phase; } set { m_Phase = value; } }
	}

	public static class Input
	{
		private static Touch[] current = new Touch[0];
		internal static Touch[] pendingTouches;
		private static Vector3 mouse;
		internal static Vector3 pendingMouse;
		private static bool button, previousButton;
		internal static bool pendingButton;
		private static HashSet<KeyCode> keysUp = new HashSet<KeyCode>();
		internal static HashSet<KeyCode> pendingKeysUp = new HashSet<KeyCode>();

		public static Touch[] touches { get { return (Touch[])current.Clone(); } }

		public static int touchCount { get { return current.Length; } }

		public static Vector3 mousePosition { get { return mouse; } }

		public static bool GetMouseButton(int button) { return button == 0 && Input.button; }

		public static bool GetMouseButtonDown(int button) { return button == 0 && Input.button && !previousButton; }

		public static bool GetMouseButtonUp(int button) { return button == 0 && !Input.button && previousButton; }

		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }

		internal static void NextFrame()
		{
			current = pendingTouches ?? new Touch[0];
			pendingTouches = null;
			mouse = pendingMouse;
			previousButton = button;
			button = pendingButton;
			keysUp = pendingKeysUp;
			pendingKeysUp = new HashSet<KeyCode>();
		}

		internal static void ResetAll()
		{
			current = new Touch[0];
			pendingTouches = null;
			mouse = pendingMouse = Vector3.zero;
			button = previousButton = pendingButton = false;
			keysUp = new HashSet<KeyCode>();
			pendingKeysUp = new HashSet<KeyCode>();
		}
	}
}
