// Stand-in for the Unity engine's object life cycle: messages, activation, Destroy, coroutines and Invoke.
// Messages are found by name on the script's most-derived class and then its base classes (private ones too);
// the first one found is called, once. Reset() is never sent (an editor-only message in Unity).
// An exception thrown by a script is reported ("exception: ...") and the frame goes on, as in the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static partial class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();    // live objects, creation order
		internal static readonly List<Component> components = new List<Component>();   // their components but transforms
		private static readonly List<Object> destroyQueue = new List<Object>();
		private static readonly List<Coroutine> coroutines = new List<Coroutine>();
		private static readonly List<PendingInvoke> invokes = new List<PendingInvoke>();
		internal static int deferDepth;     // > 0 while a scene is built: Awake/OnEnable wait for AwakePending
		internal static int templateDepth;  // > 0 while Resources builds a template: objects are not live
		internal static int frameCount;

		private sealed class PendingInvoke
		{
			public MonoBehaviour owner;
			public string method;
			public double time;
		}

		internal static void Register(GameObject go)
		{
			go.registered = templateDepth == 0;
			if (go.registered) objects.Add(go);
		}

		// ---- activation ----

		// Awake (first time) then OnEnable (when enabled) for a script of a live active object.
		internal static void Wake(MonoBehaviour m)
		{
			GameObject go = m.gameObjectField;
			if (deferDepth > 0 || m.destroyed || !go.registered || go.destroyed || !go.activeInHierarchy) return;
			if (!m.awoken)
			{
				m.awoken = true;
				Call(m, "Awake");
			}
			if (m.enabledField && !m.enableNotified && !m.destroyed && go.activeInHierarchy)
			{
				m.enableNotified = true;
				Call(m, "OnEnable");
			}
		}

		private static void Activate(GameObject go)
		{
			if (go.destroyed || !go.activeInHierarchy) return;
			foreach (Component c in go.components.ToArray())
				if (c is MonoBehaviour) Wake((MonoBehaviour)c);
			foreach (Transform child in go.transformField.children.ToArray()) Activate(child.gameObjectField);
		}

		// OnDisable for the scripts of an object that went inactive; its coroutines stop.
		private static void Deactivate(GameObject go)
		{
			foreach (Component c in go.components.ToArray())
			{
				var m = c as MonoBehaviour;
				if (ReferenceEquals(m, null)) continue;
				foreach (Coroutine co in coroutines)
					if (co.owner == m) co.done = true;
				if (m.enableNotified)
				{
					m.enableNotified = false;
					Call(m, "OnDisable");
				}
			}
			foreach (Transform child in go.transformField.children.ToArray()) Deactivate(child.gameObjectField);
		}

		internal static void ActiveChanged(GameObject go, bool wasActive)
		{
			if (!go.registered || go.destroyed) return;
			bool now = go.activeInHierarchy;
			if (now && !wasActive) Activate(go);
			else if (!now && wasActive) Deactivate(go);
		}

		internal static void EnabledChanged(MonoBehaviour m)
		{
			if (m.enabledField) Wake(m);
			else if (m.enableNotified)
			{
				m.enableNotified = false;
				Call(m, "OnDisable");
			}
		}

		// After a scene is built: Awake/OnEnable for every live active script that has not had them.
		internal static void AwakePending()
		{
			foreach (Component c in components.ToArray())
				if (c is MonoBehaviour) Wake((MonoBehaviour)c);
		}

		// ---- frame phases ----

		private static void RunStarts()
		{
			foreach (Component c in components.ToArray())
			{
				var m = c as MonoBehaviour;
				if (ReferenceEquals(m, null) || m.started || !m.awoken || m.destroyed || !m.isActiveAndEnabled) continue;
				m.started = true;
				Call(m, "Start");
			}
		}

		private static void SendToReady(string message)
		{
			foreach (Component c in components.ToArray())
			{
				var m = c as MonoBehaviour;
				if (ReferenceEquals(m, null) || !m.started || m.destroyed || !m.enableNotified || !m.isActiveAndEnabled) continue;
				Call(m, message);
			}
		}

		// ---- messages ----

		private static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();

		// The message method on the most-derived class that declares one (private too): with one parameter taking
		// the argument, or with none.
		internal static MethodInfo FindMethod(Type type, string name, bool withArg, Type argType)
		{
			string key = type.AssemblyQualifiedName + "|" + name + "|" + (withArg ? (argType == null ? "null" : argType.FullName) : "");
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
			{
				MethodInfo none = null;
				foreach (MethodInfo mi in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (mi.Name != name || mi.ContainsGenericParameters) continue;
					ParameterInfo[] ps = mi.GetParameters();
					if (ps.Length == 0) none = mi;
					else if (withArg && ps.Length == 1 && (argType == null ? !ps[0].ParameterType.IsValueType : ps[0].ParameterType.IsAssignableFrom(argType))) found = mi;
				}
				if (found == null) found = none;
			}
			methodCache[key] = found;
			return found;
		}

		internal static bool Call(MonoBehaviour m, string name, object arg = null, bool withArg = false)
		{
			MethodInfo mi = FindMethod(m.GetType(), name, withArg, arg == null ? null : arg.GetType());
			if (mi == null) return false;
			try { mi.Invoke(m, mi.GetParameters().Length == 1 ? new[] { arg } : null); }
			catch (TargetInvocationException e) { ReportException(e.InnerException, m.GetType().Name + "." + name); }
			return true;
		}

		internal static void ReportException(Exception e, string where)
		{
			string trace = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
			Report("exception: " + e.GetType().Name + ": " + e.Message + " (in " + where + ") " + trace);
		}

		// ---- destroy ----

		internal static void Destroy(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed || destroyQueue.Contains(obj)) return;
			destroyQueue.Add(obj);
		}

		private static void RunDestroyQueue()
		{
			while (destroyQueue.Count > 0)
			{
				Object obj = destroyQueue[0];
				destroyQueue.RemoveAt(0);
				DestroyNow(obj);
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (ReferenceEquals(obj, null) || obj.destroyed) return;
			var go = obj as GameObject;
			var comp = obj as Component;
			if (!ReferenceEquals(go, null))
			{
				var all = new List<GameObject>();
				Subtree(go, all);
				foreach (GameObject g in all) SendDestroyMessages(g.components.ToArray(), true);
				foreach (GameObject g in all) SendDestroyMessages(g.components.ToArray(), false);
				Transform parent = go.transformField.parentField;
				if (!ReferenceEquals(parent, null)) parent.children.Remove(go.transformField);
				go.transformField.parentField = null;
				foreach (GameObject g in all)
				{
					g.destroyed = true;
					foreach (Component c in g.components) c.destroyed = true;
				}
			}
			else if (!ReferenceEquals(comp, null))
			{
				if (comp is Transform) { Report("error: Destroying the transform component is not allowed."); return; }
				SendDestroyMessages(new[] { comp }, true);
				SendDestroyMessages(new[] { comp }, false);
				if (!ReferenceEquals(comp.gameObjectField, null)) comp.gameObjectField.components.Remove(comp);
				comp.destroyed = true;
			}
			else obj.destroyed = true;
		}

		private static void Subtree(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform child in go.transformField.children) Subtree(child.gameObjectField, all);
		}

		private static void SendDestroyMessages(Component[] list, bool disable)
		{
			foreach (Component c in list)
			{
				var m = c as MonoBehaviour;
				if (ReferenceEquals(m, null) || m.destroyed) continue;
				if (disable && m.enableNotified)
				{
					m.enableNotified = false;
					Call(m, "OnDisable");
				}
				if (!disable && m.awoken)
				{
					m.awoken = false;
					Call(m, "OnDestroy");
				}
			}
		}

		// ---- finding ----

		// Live active objects (type GameObject) or their components of a type, in creation order.
		internal static IEnumerable<Object> FindLive(Type type)
		{
			var result = new List<Object>();
			foreach (GameObject go in objects)
			{
				if (go.destroyed || !go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) result.Add(go);
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c)) result.Add(c);
			}
			return result;
		}

		// ---- coroutines and Invoke ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (ReferenceEquals(owner.gameObjectField, null) || !owner.gameObjectField.activeInHierarchy)
			{
				Report("error: Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var co = new Coroutine { owner = owner, routine = routine };
			coroutines.Add(co);
			Advance(co);
			return co;
		}

		// Runs the routine to its next yield: null waits a frame, WaitForSeconds until that much game time passed.
		private static void Advance(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { ReportException(e, co.owner.GetType().Name + " coroutine"); more = false; }
			if (!more) { co.done = true; return; }
			co.resumeFrame = frameCount + 1;
			var wait = co.routine.Current as WaitForSeconds;
			co.resumeTime = wait == null ? 0 : Time.now + wait.seconds;
		}

		internal static void StopCoroutine(MonoBehaviour owner, IEnumerator routine, Coroutine coroutine)
		{
			foreach (Coroutine co in coroutines)
				if (co == coroutine || (routine != null && co.routine == routine && co.owner == owner)) co.done = true;
		}

		private static void RunCoroutines()
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done || co.resumeFrame > frameCount || Time.now < co.resumeTime) continue;
				if (co.owner.destroyed || !co.owner.gameObjectField.activeInHierarchy) { co.done = true; continue; }
				Advance(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		internal static void Invoke(MonoBehaviour owner, string method, float delay)
		{
			if (FindMethod(owner.GetType(), method, false, null) == null)
			{
				Report("error: Trying to Invoke method: " + owner.GetType().Name + "." + method + " couldn't be called.");
				return;
			}
			invokes.Add(new PendingInvoke { owner = owner, method = method, time = Time.now + delay });
		}

		private static void RunInvokes()
		{
			foreach (PendingInvoke p in invokes.ToArray())
			{
				if (p.owner.destroyed) { invokes.Remove(p); continue; }
				if (Time.now < p.time) continue;
				invokes.Remove(p);
				Call(p.owner, p.method);
			}
		}
	}
}
