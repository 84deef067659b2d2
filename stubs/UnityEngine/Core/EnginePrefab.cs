// Stand-in for the Unity engine's prefab assets made in code: a host's scene refers to a prefab (a GameObject asset,
// not a scene object) as its scene file would. Nothing here exists in Unity.
using System;

namespace UnityEngine
{
	public static partial class Engine
	{
		// What build makes is a template, like a prefab from Resources: not live (no messages, Find* does not see
		// it); Instantiate clones it into the scene.
		public static T Prefab<T>(Func<T> build)
		{
			templateDepth++;
			try { return build(); }
			finally { templateDepth--; }
		}
	}
}
