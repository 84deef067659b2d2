// Stand-in for the Unity engine (UnityEngine.Canvas, CanvasGroup, UnityEngine.UI Text/Image/Button,
// UnityEngine.Events UnityAction/UnityEvent, UnityEngine.EventSystems.EventSystem, UnityEngine.Assertions):
// plain, draws nothing. The host presses a button with button.onClick.Invoke().
using System.Collections.Generic;

namespace UnityEngine
{
	public class Canvas : Behaviour
	{
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}
}

namespace UnityEngine.Events
{
	public delegate void UnityAction();

	public class UnityEvent
	{
		private List<UnityAction> m_Listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { m_Listeners.Add(call); }

		public void RemoveListener(UnityAction call) { m_Listeners.Remove(call); }

		public void RemoveAllListeners() { m_Listeners.Clear(); }

		// Calls the listeners in the order they were added.
		public void Invoke()
		{
			foreach (UnityAction call in m_Listeners.ToArray()) call();
		}
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public Color color = Color.black;
	}

	public class Image : Behaviour
	{
		public Sprite sprite;
	}

	public class Button : Behaviour
	{
		public class ButtonClickedEvent : Events.UnityEvent
		{
		}

		public bool interactable = true;
		public ButtonClickedEvent onClick = new ButtonClickedEvent();
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour
	{
		// Set by the host when the mouse pointer is over UI; false by default.
		public bool pointerOverGameObject;

		// Set by the host: the finger ids of the touches over UI; none by default.
		public readonly List<int> touchesOverGameObject = new List<int>();

		// The enabled EventSystem on an active object.
		public static EventSystem current
		{
			get
			{
				foreach (GameObject go in Engine.AllObjects)
				{
					if (go == null || !go.activeInHierarchy) continue;
					foreach (EventSystem system in go.GetComponents<EventSystem>())
					{
						if (system != null && system.enabled) return system;
					}
				}
				return null;
			}
		}

		// Without an id, the mouse pointer's (-1); a touch's pointer id is its finger id.
		public bool IsPointerOverGameObject() { return IsPointerOverGameObject(-1); }

		public bool IsPointerOverGameObject(int pointerId) { return pointerId == -1 ? pointerOverGameObject : touchesOverGameObject.Contains(pointerId); }
	}
}

namespace UnityEngine.Assertions
{
	// Only the namespace is used by the scripts.
	public static class Assert
	{
	}
}
