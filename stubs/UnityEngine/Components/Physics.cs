// Stand-in for the Unity engine (UnityEngine.Physics): plain raycasts and trigger overlaps of axis-aligned box colliders.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Physics
	{
		// Overlapping pairs seen in the last step.
		private static List<KeyValuePair<Collider, Collider>> touching = new List<KeyValuePair<Collider, Collider>>();

		// Nearest hit of the ray with an enabled collider of an active object on the mask's layers
		// (triggers included). A ray starting inside a box does not hit that box.
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default(RaycastHit);
			bool found = false;
			foreach (Collider collider in ActiveColliders())
			{
				if ((layerMask & (1 << collider.gameObject.layer)) == 0) continue;
				float distance;
				Vector3 normal;
				if (!Intersect(ray, collider.bounds, out distance, out normal)) continue;
				if (distance > maxDistance || (found && distance >= hitInfo.distance)) continue;
				hitInfo.point = ray.GetPoint(distance);
				hitInfo.normal = normal;
				hitInfo.distance = distance;
				hitInfo.collider = collider;
				found = true;
			}
			return found;
		}

		// Slab test; distance of the entry point.
		private static bool Intersect(Ray ray, Bounds box, out float distance, out Vector3 normal)
		{
			distance = 0f;
			normal = Vector3.zero;
			Vector3 o = ray.origin, d = ray.direction, lo = box.min, hi = box.max;
			float tNear = float.NegativeInfinity, tFar = float.PositiveInfinity;
			int axisNear = 0;
			float signNear = 0f;
			for (int axis = 0; axis < 3; axis++)
			{
				float oa = axis == 0 ? o.x : axis == 1 ? o.y : o.z;
				float da = axis == 0 ? d.x : axis == 1 ? d.y : d.z;
				float la = axis == 0 ? lo.x : axis == 1 ? lo.y : lo.z;
				float ha = axis == 0 ? hi.x : axis == 1 ? hi.y : hi.z;
				if (Mathf.Abs(da) < 1e-12f)
				{
					if (oa < la || oa > ha) return false;
					continue;
				}
				float t1 = (la - oa) / da, t2 = (ha - oa) / da;
				float sign = -1f;
				if (t1 > t2) { float swap = t1; t1 = t2; t2 = swap; sign = 1f; }
				if (t1 > tNear) { tNear = t1; axisNear = axis; signNear = sign; }
				if (t2 < tFar) tFar = t2;
				if (tNear > tFar) return false;
			}
			if (tNear < 0f) return false;
			distance = tNear;
			normal = axisNear == 0 ? new Vector3(signNear, 0f, 0f) : axisNear == 1 ? new Vector3(0f, signNear, 0f) : new Vector3(0f, 0f, signNear);
			return true;
		}

		private static List<Collider> ActiveColliders()
		{
			var result = new List<Collider>();
			foreach (GameObject go in Engine.AllObjects)
			{
				if (go == null || !go.activeInHierarchy) continue;
				foreach (Collider collider in go.GetComponents<Collider>())
				{
					if (collider != null && collider.enabled) result.Add(collider);
				}
			}
			return result;
		}

		// Once a frame: OnTriggerEnter / OnTriggerStay / OnTriggerExit for pairs of overlapping colliders where
		// one is a trigger and one has a Rigidbody (on it or a parent). Exit is also sent when one of the two
		// is destroyed, disabled or deactivated (to the one still there).
		internal static void EngineStep()
		{
			List<Collider> colliders = ActiveColliders();
			var bodies = new Dictionary<Collider, Rigidbody>();
			var boxes = new Dictionary<Collider, Bounds>();
			foreach (Collider collider in colliders)
			{
				bodies[collider] = collider.attachedRigidbody;
				boxes[collider] = collider.bounds;
			}

			var now = new List<KeyValuePair<Collider, Collider>>();
			for (int i = 0; i < colliders.Count; i++)
			{
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider a = colliders[i], b = colliders[j];
					if (!a.isTrigger && !b.isTrigger) continue;
					if (bodies[a] == null && bodies[b] == null) continue;
					if (bodies[a] != null && bodies[a] == bodies[b]) continue;
					if (boxes[a].Intersects(boxes[b])) now.Add(new KeyValuePair<Collider, Collider>(a, b));
				}
			}

			List<KeyValuePair<Collider, Collider>> before = touching;
			touching = now;
			foreach (var pair in before)
			{
				if (IndexOf(now, pair) < 0) Send(pair, "OnTriggerExit");
			}
			foreach (var pair in now)
			{
				Send(pair, IndexOf(before, pair) < 0 ? "OnTriggerEnter" : "OnTriggerStay");
			}
		}

		private static int IndexOf(List<KeyValuePair<Collider, Collider>> pairs, KeyValuePair<Collider, Collider> pair)
		{
			for (int i = 0; i < pairs.Count; i++)
			{
				var p = pairs[i];
				if ((ReferenceEquals(p.Key, pair.Key) && ReferenceEquals(p.Value, pair.Value)) || (ReferenceEquals(p.Key, pair.Value) && ReferenceEquals(p.Value, pair.Key))) return i;
			}
			return -1;
		}

		private static void Send(KeyValuePair<Collider, Collider> pair, string message)
		{
			SendTo(pair.Key, pair.Value, message);
			SendTo(pair.Value, pair.Key, message);
		}

		// A trigger's own object and its Rigidbody's object get the message; a plain collider's Rigidbody
		// object (or its own object when it has none) gets it.
		private static void SendTo(Collider self, Collider other, string message)
		{
			if (self == null || !self.gameObject.activeInHierarchy) return;
			Rigidbody body = self.attachedRigidbody;
			GameObject bodyObject = body != null ? body.gameObject : null;
			Engine.SendMessage(self.isTrigger || bodyObject == null ? self.gameObject : bodyObject, message, other);
			if (self.isTrigger && bodyObject != null && bodyObject != self.gameObject) Engine.SendMessage(bodyObject, message, other);
		}
	}
}
