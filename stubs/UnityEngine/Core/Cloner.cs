// Stand-in for the Unity engine's Object.Instantiate: clones a GameObject hierarchy and its components.
// Scripts (MonoBehaviours) get the fields the engine serializes (public or [SerializeField], not readonly or
// [NonSerialized], of a serializable type); engine components get all their instance fields. Arrays, List<T>,
// Dictionary<K,V> and [Serializable] data classes are copied deep; references to objects inside the cloned
// hierarchy are pointed at the clones, others (assets, scene objects) are kept. The root's name gets "(Clone)";
// Awake/OnEnable run at once for the clone's active scripts.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	internal static class Cloner
	{
		private const BindingFlags Fields = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Instantiate(Object original, bool place, Vector3 position, Quaternion rotation)
		{
			if (ReferenceEquals(original, null) || original.destroyed) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject source = original as GameObject;
			if (ReferenceEquals(source, null) && original is Component) source = ((Component)original).gameObjectField;
			if (ReferenceEquals(source, null)) return original.CloneAsset();

			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			var pairs = new List<KeyValuePair<object, object>>();
			GameObject root = CloneObject(source, null, map, pairs);
			root.name = source.name + "(Clone)";
			Transform t = root.transformField;
			t.localPosition = place ? position : source.transformField.position;
			t.localRotation = place ? rotation : source.transformField.rotation;
			foreach (KeyValuePair<object, object> pair in pairs) CopyFields(pair.Key, pair.Value, map, pair.Key is MonoBehaviour);
			Engine.ActiveChanged(root, false);
			return (Object)map[original];
		}

		private static GameObject CloneObject(GameObject src, Transform parent, Dictionary<object, object> map, List<KeyValuePair<object, object>> pairs)
		{
			var go = new GameObject(src.name);
			go.tag = src.tag;
			go.layer = src.layer;
			go.hideFlags = src.hideFlags;
			go.activeSelfField = src.activeSelfField;
			map[src] = go;
			if (src.transformField is RectTransform)
			{
				go.AddComponent(typeof(RectTransform));
				pairs.Add(new KeyValuePair<object, object>(src.transformField, go.transformField));
			}
			go.transformField.CopyLocal(src.transformField);
			map[src.transformField] = go.transformField;
			if (parent != null)
			{
				go.transformField.parentField = parent;
				parent.children.Add(go.transformField);
			}
			foreach (Component c in src.components)
			{
				if (c is Transform) continue;
				var copy = (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is Behaviour) ((Behaviour)copy).enabledField = ((Behaviour)c).enabledField;
				go.Attach(copy);
				map[c] = copy;
				pairs.Add(new KeyValuePair<object, object>(c, copy));
			}
			foreach (Transform child in src.transformField.children) CloneObject(child.gameObjectField, go.transformField, map, pairs);
			return go;
		}

		private static bool IsEngineBase(Type t)
		{
			return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour)
				|| t == typeof(MonoBehaviour) || t == typeof(Transform);
		}

		private static void CopyFields(object src, object dst, Dictionary<object, object> map, bool serializedOnly)
		{
			for (Type t = src.GetType(); t != null && !IsEngineBase(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(Fields))
					if (!serializedOnly || IsSerialized(f)) f.SetValue(dst, Copy(f.GetValue(src), map, serializedOnly));
		}

		private static bool IsSerialized(FieldInfo f)
		{
			return !f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && (f.IsPublic || f.IsDefined(typeof(SerializeField), false)) && IsSerializableType(f.FieldType);
		}

		private static bool IsSerializableType(Type t)
		{
			if (t.IsValueType || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return t.GetArrayRank() == 1 && IsSerializableType(t.GetElementType());
			if (t.IsGenericType) return t.GetGenericTypeDefinition() == typeof(List<>) && IsSerializableType(t.GetGenericArguments()[0]);
			return IsDataClass(t);
		}

		// A [Serializable] class of the game's, or a plain data class of the stand-in (e.g. UnityEvent).
		private static bool IsDataClass(Type t)
		{
			if (!t.IsClass || t.IsAbstract || t.IsGenericType || typeof(Delegate).IsAssignableFrom(t) || typeof(Object).IsAssignableFrom(t)) return false;
			string ns = t.Namespace ?? "";
			if (ns.StartsWith("UnityEngine")) return true;
			return !ns.StartsWith("System") && t.IsDefined(typeof(SerializableAttribute), false);
		}

		private static object Copy(object value, Dictionary<object, object> map, bool serializedOnly)
		{
			if (value == null) return null;
			object done;
			if (value is Object) return map.TryGetValue(value, out done) ? done : value;
			Type t = value.GetType();
			if (t.IsValueType || value is string || value is Delegate) return value;
			if (map.TryGetValue(value, out done)) return done;
			if (value is Array)
			{
				var array = (Array)value;
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				map[value] = copy;
				for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), map, serializedOnly), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				map[value] = list;
				foreach (object item in (IList)value) list.Add(Copy(item, map, serializedOnly));
				return list;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(Dictionary<,>))
			{
				var dict = (IDictionary)Activator.CreateInstance(t);
				map[value] = dict;
				foreach (DictionaryEntry e in (IDictionary)value) dict[Copy(e.Key, map, serializedOnly)] = Copy(e.Value, map, serializedOnly);
				return dict;
			}
			if (IsDataClass(t))
			{
				object copy = t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
					? Activator.CreateInstance(t, true) : RuntimeHelpers.GetUninitializedObject(t);
				map[value] = copy;
				CopyFields(value, copy, map, serializedOnly);
				return copy;
			}
			return value;
		}
	}
}
