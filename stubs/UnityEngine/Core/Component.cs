// Stand-in for the Unity engine (UnityEngine.Component, UnityEngine.Behaviour): plain, renders nothing.
// EngineTick is the stand-in's per-frame hook for engine components (audio, animation, agents ...).
using System;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject gameObjectField;

		public GameObject gameObject { get { return gameObjectField; } }

		public Transform transform { get { return gameObjectField.transformField; } }

		public override string name
		{
			get { return ReferenceEquals(gameObjectField, null) ? base.name : gameObjectField.name; }
			set { if (ReferenceEquals(gameObjectField, null)) base.name = value; else gameObjectField.name = value; }
		}

		public string tag { get { return gameObjectField.tag; } set { gameObjectField.tag = value; } }

		public T GetComponent<T>() { return gameObjectField.GetComponent<T>(); }

		public Component GetComponent(Type type) { return gameObjectField.GetComponent(type); }

		public Component GetComponent(string type) { return gameObjectField.GetComponent(type); }

		public T[] GetComponents<T>() { return gameObjectField.GetComponents<T>(); }

		public T GetComponentInChildren<T>() { return gameObjectField.GetComponentInChildren<T>(false); }

		public T GetComponentInChildren<T>(bool includeInactive) { return gameObjectField.GetComponentInChildren<T>(includeInactive); }

		public T[] GetComponentsInChildren<T>() { return gameObjectField.GetComponentsInChildren<T>(false); }

		public T[] GetComponentsInChildren<T>(bool includeInactive) { return gameObjectField.GetComponentsInChildren<T>(includeInactive); }

		// Called once a frame (after Update and coroutines) while the component is enabled on an active object.
		internal virtual void EngineTick(float deltaTime)
		{
		}
	}

	public class Behaviour : Component
	{
		internal bool enabledField = true;

		public bool enabled
		{
			get { return enabledField; }
			set
			{
				if (enabledField == value) return;
				enabledField = value;
				if (this is MonoBehaviour) Engine.EnabledChanged((MonoBehaviour)this);
			}
		}

		public bool isActiveAndEnabled
		{
			get { return enabledField && !ReferenceEquals(gameObjectField, null) && gameObjectField.activeInHierarchy; }
		}
	}
}
