// Stand-in for the Unity engine (UnityEngine.Random): plain pseudo-random numbers; InitState makes runs repeatable.
namespace UnityEngine
{
	public static class Random
	{
		private static System.Random generator = new System.Random();

		public static void InitState(int seed) { generator = new System.Random(seed); }

		// 0..1 inclusive.
		public static float value { get { return (float)(generator.Next(0, 16777217) / 16777216.0); } }

		// max exclusive; min when the range is empty.
		public static int Range(int min, int max)
		{
			if (max <= min) return min;
			return generator.Next(min, max);
		}

		// Both ends inclusive.
		public static float Range(float min, float max) { return min + (max - min) * value; }
	}
}
