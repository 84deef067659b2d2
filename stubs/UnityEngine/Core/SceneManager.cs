// Stand-in for the Unity engine (UnityEngine.SceneManagement.SceneManager, Scene, LoadSceneMode and
// UnityEngine.AsyncOperation): scenes are builders the host registers by name (Engine.RegisterScene). A load
// happens at the end of the frame: every object not kept with DontDestroyOnLoad is destroyed, the builder makes
// the new objects, they get Awake/OnEnable, sceneLoaded is raised and "scene: <name>" reported.
// LoadSceneAsync: progress 0.9 at the end of the frame it was asked in; the scene loads at the end of a later
// frame once allowSceneActivation is true (then progress 1, isDone).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class AsyncOperation
	{
		internal string sceneName;

		public bool allowSceneActivation { get; set; } = true;

		public float progress { get; internal set; }

		public bool isDone { get; internal set; }
	}
}

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode
	{
		Single = 0,
		Additive = 1
	}

	public struct Scene
	{
		internal string sceneName;
		internal int index;

		public string name { get { return sceneName; } }

		public int buildIndex { get { return index; } }
	}

	public static class SceneManager
	{
		private static readonly List<string> names = new List<string>();
		private static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		private static string activeName;
		private static string pendingLoad;
		private static readonly List<AsyncOperation> pendingAsync = new List<AsyncOperation>();

		// Raised after a scene's objects had Awake/OnEnable (before their Start).
		public static event Action<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene()
		{
			return new Scene { sceneName = activeName, index = activeName == null ? -1 : names.IndexOf(activeName) };
		}

		public static void LoadScene(string sceneName)
		{
			if (Known(sceneName)) pendingLoad = sceneName;
		}

		public static AsyncOperation LoadSceneAsync(string sceneName)
		{
			if (!Known(sceneName)) return null;
			var op = new AsyncOperation { sceneName = sceneName };
			pendingAsync.Add(op);
			return op;
		}

		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex)
		{
			return LoadSceneAsync(sceneBuildIndex >= 0 && sceneBuildIndex < names.Count ? names[sceneBuildIndex] : "#" + sceneBuildIndex);
		}

		private static bool Known(string sceneName)
		{
			if (sceneName != null && builders.ContainsKey(sceneName)) return true;
			Engine.Report("error: Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
			return false;
		}

		internal static void Register(string name, Action build)
		{
			if (!builders.ContainsKey(name)) names.Add(name);
			builders[name] = build;
		}

		internal static void EndOfFrame()
		{
			if (pendingLoad != null)
			{
				string next = pendingLoad;
				pendingLoad = null;
				LoadNow(next);
			}
			foreach (AsyncOperation op in pendingAsync.ToArray())
			{
				if (op.progress < 0.9f) { op.progress = 0.9f; continue; }
				if (!op.allowSceneActivation) continue;
				pendingAsync.Remove(op);
				op.progress = 1f;
				op.isDone = true;
				LoadNow(op.sceneName);
			}
		}

		internal static void LoadNow(string sceneName)
		{
			if (!Known(sceneName)) return;
			foreach (GameObject go in Engine.objects.ToArray())
				if (!go.destroyed && go.transformField.parentField == null && !go.dontDestroyOnLoad) Engine.DestroyNow(go);
			activeName = sceneName;
			Engine.deferDepth++;
			try { builders[sceneName](); }
			finally { Engine.deferDepth--; }
			Engine.AwakePending();
			Engine.Report("scene: " + sceneName);
			Action<Scene, LoadSceneMode> handler = sceneLoaded;
			if (handler == null) return;
			try { handler(GetActiveScene(), LoadSceneMode.Single); }
			catch (Exception e) { Engine.ReportException(e, "SceneManager.sceneLoaded"); }
		}

		internal static void ResetAll()
		{
			names.Clear();
			builders.Clear();
			activeName = null;
			pendingLoad = null;
			pendingAsync.Clear();
			sceneLoaded = null;
		}
	}
}
