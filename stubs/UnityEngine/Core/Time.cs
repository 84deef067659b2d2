// Stand-in for the Unity engine (UnityEngine.Time): game time as stepped by Engine.Step; no time scale.
namespace UnityEngine
{
	public static class Time
	{
		internal static double now;
		private static float delta;

		public static float deltaTime { get { return delta; } }

		public static float unscaledDeltaTime { get { return delta; } }

		public static float time { get { return (float)now; } }

		public static float realtimeSinceStartup { get { return (float)now; } }

		internal static void Advance(float deltaTime)
		{
			delta = deltaTime;
			now += deltaTime;
		}

		internal static void ResetAll()
		{
			now = 0;
			delta = 0f;
		}
	}
}
