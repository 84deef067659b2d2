// Stand-in for the Unity engine (UnityEngine.Application, Screen, Debug): plain; what a player would see is
// reported through Engine.Reported ("url: ..", "quit", "log: ..", "warning: ..", "error: ..").
namespace UnityEngine
{
	public static class Application
	{
		public static bool isPlaying { get { return true; } }

		public static int targetFrameRate { get; set; } = -1;

		public static void OpenURL(string url) { Engine.Report("url: " + url); }

		public static void Quit() { Engine.Report("quit"); }
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1280;

		public static int height { get; internal set; } = 720;
	}

	public static class Debug
	{
		private static string Text(object message) { return message == null ? "Null" : message.ToString(); }

		public static void Log(object message) { Engine.Report("log: " + Text(message)); }

		public static void LogWarning(object message) { Engine.Report("warning: " + Text(message)); }

		public static void LogError(object message) { Engine.Report("error: " + Text(message)); }
	}
}
