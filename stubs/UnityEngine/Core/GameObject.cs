// Stand-in for the Unity engine (UnityEngine.GameObject): plain, renders nothing.
// Holds a Transform and components; AddComponent runs Awake/OnEnable at once when the object is live and active.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal Transform transformField;
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfField = true;
		internal bool registered;          // live (scene or DontDestroyOnLoad); false for a Resources template
		internal bool dontDestroyOnLoad;

		public GameObject() : this("New Game Object")
		{
		}

		public GameObject(string name)
		{
			this.name = name;
			Engine.Register(this);
			transformField = new Transform();
			Attach(transformField);
		}

		public Transform transform { get { return transformField; } }

		public int layer { get; set; }

		public string tag { get; set; } = "Untagged";

		public bool activeSelf { get { return activeSelfField; } }

		public bool activeInHierarchy
		{
			get
			{
				for (Transform t = transformField; t != null; t = t.parentField)
					if (!t.gameObjectField.activeSelfField) return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (value == activeSelfField) return;
			bool was = activeInHierarchy;
			activeSelfField = value;
			Engine.ActiveChanged(this, was);
		}

		internal void Attach(Component c)
		{
			c.gameObjectField = this;
			components.Add(c);
			if (registered && !(c is Transform)) Engine.components.Add(c);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent req in componentType.GetCustomAttributes(typeof(RequireComponent), true))
			{
				Type t = req.m_Type0;
				if (t != null && !t.IsAbstract && GetComponent(t) == null) AddComponent(t);
			}
			if (typeof(Transform).IsAssignableFrom(componentType))
			{
				if (componentType == typeof(RectTransform) && !(transformField is RectTransform)) SwapTransform(new RectTransform());
				return transformField;
			}
			var c = (Component)Activator.CreateInstance(componentType, true);
			Attach(c);
			if (c is MonoBehaviour) Engine.Wake((MonoBehaviour)c);
			return c;
		}

		// Replaces the Transform by a RectTransform in the same place of the hierarchy.
		private void SwapTransform(Transform next)
		{
			Transform old = transformField;
			next.CopyLocal(old);
			next.parentField = old.parentField;
			if (old.parentField != null) old.parentField.children[old.parentField.children.IndexOf(old)] = next;
			next.children.AddRange(old.children);
			foreach (Transform child in next.children) child.parentField = next;
			next.gameObjectField = this;
			components[components.IndexOf(old)] = next;
			transformField = next;
			old.destroyed = true;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T) return (T)(object)c;
			return default(T);
		}

		public Component GetComponent(Type type)
		{
			foreach (Component c in components)
				if (type.IsInstanceOfType(c)) return c;
			return null;
		}

		// By class name (short or full), as the engine's GetComponent(string).
		public Component GetComponent(string type)
		{
			foreach (Component c in components)
				if (c.GetType().Name == type || c.GetType().FullName == type) return c;
			return null;
		}

		public T[] GetComponents<T>()
		{
			var result = new List<T>();
			foreach (Component c in components)
				if (c is T) result.Add((T)(object)c);
			return result.ToArray();
		}

		public T GetComponentInChildren<T>()
		{
			return GetComponentInChildren<T>(false);
		}

		public T GetComponentInChildren<T>(bool includeInactive)
		{
			var result = new List<T>();
			Collect(this, includeInactive, result, true);
			return result.Count > 0 ? result[0] : default(T);
		}

		public T[] GetComponentsInChildren<T>()
		{
			return GetComponentsInChildren<T>(false);
		}

		public T[] GetComponentsInChildren<T>(bool includeInactive)
		{
			var result = new List<T>();
			Collect(this, includeInactive, result, false);
			return result.ToArray();
		}

		// Depth first, the object itself first; inactive objects are skipped unless includeInactive.
		private static bool Collect<T>(GameObject go, bool includeInactive, List<T> result, bool firstOnly)
		{
			if (!includeInactive && !go.activeInHierarchy) return false;
			foreach (Component c in go.components)
			{
				if (!(c is T)) continue;
				result.Add((T)(object)c);
				if (firstOnly) return true;
			}
			foreach (Transform child in go.transformField.children)
				if (Collect(child.gameObjectField, includeInactive, result, firstOnly) && firstOnly) return true;
			return false;
		}

		public static GameObject[] FindGameObjectsWithTag(string tag)
		{
			var result = new List<GameObject>();
			foreach (GameObject go in Engine.AllObjects)
				if (go.tag == tag && go.activeInHierarchy) result.Add(go);
			return result.ToArray();
		}
	}
}
