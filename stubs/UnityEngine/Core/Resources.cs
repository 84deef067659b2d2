// Stand-in for the Unity engine (UnityEngine.Resources, TextAsset, Sprite, AudioClip): assets read from
// <AppContext.BaseDirectory>/Resources/, found by path without extension.
// .txt/.json/.bytes/.xml/.csv -> TextAsset (text), .wav -> AudioClip (named after the file, length = data bytes /
// byte rate from the WAV header), .png -> Sprite (named after the file; the image is not read),
// .prefab -> GameObject template built from the plain text format in PrefabText.cs (not live, gets no messages;
// Instantiate clones it into the scene). Loads are cached.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public static class Resources
	{
		private static readonly Dictionary<string, Object> cache = new Dictionary<string, Object>();

		private static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }

		public static Object Load(string path, Type systemTypeInstance)
		{
			string dir = Path.Combine(Root, Path.GetDirectoryName(path) ?? "");
			string name = Path.GetFileName(path);
			if (!Directory.Exists(dir)) return null;
			foreach (string file in Directory.GetFiles(dir).OrderBy(f => f, StringComparer.Ordinal))
			{
				if (!string.Equals(Path.GetFileNameWithoutExtension(file), name, StringComparison.OrdinalIgnoreCase)) continue;
				Object asset = As(LoadFile(file), systemTypeInstance);
				if (asset != null) return asset;
			}
			return null;
		}

		// Every asset of the type in the folder and its subfolders.
		public static T[] LoadAll<T>(string path) where T : Object
		{
			string dir = Path.Combine(Root, path);
			if (!Directory.Exists(dir)) return new T[0];
			var result = new List<T>();
			foreach (string file in Directory.GetFiles(dir, "*", SearchOption.AllDirectories).OrderBy(f => f, StringComparer.Ordinal))
			{
				Object asset = As(LoadFile(file), typeof(T));
				if (asset != null) result.Add((T)asset);
			}
			return result.ToArray();
		}

		// A prefab loaded as a component type gives that component of the prefab's root.
		private static Object As(Object asset, Type type)
		{
			if (asset == null) return null;
			if (type.IsInstanceOfType(asset)) return asset;
			if (asset is GameObject && typeof(Component).IsAssignableFrom(type)) return ((GameObject)asset).GetComponent(type);
			return null;
		}

		internal static Object LoadFile(string file)
		{
			Object asset;
			if (cache.TryGetValue(file, out asset)) return asset;
			string name = Path.GetFileNameWithoutExtension(file);
			switch (Path.GetExtension(file).ToLowerInvariant())
			{
				case ".txt": case ".json": case ".bytes": case ".xml": case ".csv":
					asset = new TextAsset(File.ReadAllText(file));
					break;
				case ".wav":
					asset = new AudioClip(name, WavLength(File.ReadAllBytes(file)));
					break;
				case ".png":
					asset = new Sprite(name);
					break;
				case ".prefab":
					asset = PrefabText.Build(File.ReadAllText(file), name, file);
					break;
				default:
					return null;
			}
			asset.name = name;
			cache[file] = asset;
			return asset;
		}

		private static float WavLength(byte[] data)
		{
			int byteRate = 0, dataBytes = 0;
			for (int pos = 12; pos + 8 <= data.Length;)
			{
				string id = Encoding.ASCII.GetString(data, pos, 4);
				int size = BitConverter.ToInt32(data, pos + 4);
				if (id == "fmt " && pos + 20 <= data.Length) byteRate = BitConverter.ToInt32(data, pos + 16);
				if (id == "data") { dataBytes = Math.Min(size, data.Length - pos - 8); break; }
				pos += 8 + size + (size & 1);
			}
			return byteRate > 0 ? (float)dataBytes / byteRate : 0f;
		}

		internal static void ClearCache() { cache.Clear(); }
	}

	public class TextAsset : Object
	{
		private readonly string content;

		// Host/test side too: a text asset made in code.
		public TextAsset(string text) { content = text; }

		public string text { get { return content; } }

		public override string ToString() { return content; }
	}

	public class Sprite : Object
	{
		// Host/test side too: a named sprite made in code (nothing is drawn).
		public Sprite(string name) { this.name = name; }
	}

	public class AudioClip : Object
	{
		// Host/test side too: a named clip of a length in seconds made in code (nothing is heard).
		public AudioClip(string name, float length)
		{
			this.name = name;
			this.length = length;
		}

		public float length { get; private set; }
	}
}
