// Stand-in for the Unity engine (UnityEngine.LayerMask): layer names from the project's
// ProjectSettings/TagManager.asset in the output folder (layer index = position in its `layers:` list).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public struct LayerMask
	{
		private static List<string> names;

		public static int NameToLayer(string layerName)
		{
			List<string> all = Names();
			for (int i = 0; i < all.Count; i++)
				if (all[i].Length > 0 && all[i] == layerName) return i;
			return -1;
		}

		public static string LayerToName(int layer)
		{
			List<string> all = Names();
			return layer >= 0 && layer < all.Count ? all[layer] : "";
		}

		private static List<string> Names()
		{
			if (names != null) return names;
			var result = new List<string>();
			string file = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset");
			if (File.Exists(file))
			{
				bool inLayers = false;
				foreach (string raw in File.ReadAllLines(file))
				{
					string line = raw.Trim();
					if (line == "layers:") { inLayers = true; continue; }
					if (!inLayers) continue;
					if (!line.StartsWith("-")) break;
					result.Add(line.Substring(1).Trim());
				}
			}
			else result.AddRange(new[] { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" });
			names = result;
			return names;
		}
	}
}
