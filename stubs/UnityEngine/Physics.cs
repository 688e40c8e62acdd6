// Stand-in for Unity's engine: colliders, Rigidbody and a small contact pass (box bounds overlap gives the
// trigger and collision messages; ray casts test collider bounds). No forces or motion are simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public Rigidbody attachedRigidbody { get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		/// <summary>
		/// The ray is tested against the axis-aligned bounds, not the collider's real shape as in
		/// Unity. A ray that starts inside those bounds hits at distance 0, while Unity does not
		/// report a collider that the ray starts inside.
		/// </summary>
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			float d;
			hitInfo = new RaycastHit();
			if (!bounds.IntersectRay(ray, out d) || d > distance) return false;
			hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = this };
			return true;
		}
	}
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds
		{
			get
			{
				Transform t = transform;
				Vector3 e = size * 0.5f;
				Bounds b = new Bounds(t.TransformPoint(center), Vector3.zero);
				for (int i = 0; i < 8; i++) b.Encapsulate(t.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
				return b;
			}
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		/// <summary>
		/// Sleep and WakeUp do nothing here, unlike Unity, where they change the body's sleep
		/// state.
		/// </summary>
		public void Sleep() { }
		public void WakeUp() { }
	}

	/// <summary>
	/// Collision carries no data in this stub, while Unity's Collision gives the other collider,
	/// the contact points and the relative velocity.
	/// </summary>
	public class Collision { }

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		static readonly HashSet<int> ignored = new HashSet<int>();

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			int k = Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2);
			if (ignore) ignored.Add(k); else ignored.Remove(k);
		}
		public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignored.Contains(Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2)); }

		static List<Collider> Live()
		{
			var l = new List<Collider>();
			foreach (Object o in Engine.FindAll(typeof(Collider))) { Collider c = (Collider)o; if (c.enabled) l.Add(c); }
			return l;
		}

		public static RaycastHit[] RaycastAll(Ray ray, float distance) { return RaycastAll(ray, distance, DefaultRaycastLayers); }
		public static RaycastHit[] RaycastAll(Ray ray, float distance, int layerMask)
		{
			var hits = new List<RaycastHit>();
			foreach (Collider c in Live())
			{
				if ((layerMask & (1 << c.gameObject.layer)) == 0) continue;
				RaycastHit h;
				if (c.Raycast(ray, out h, distance)) hits.Add(h);
			}
			hits.Sort((a, b) => a.distance.CompareTo(b.distance));
			return hits.ToArray();
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			RaycastHit[] all = RaycastAll(ray, distance, layerMask);
			hitInfo = all.Length > 0 ? all[0] : new RaycastHit();
			return all.Length > 0;
		}
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return Raycast(new Ray(origin, direction), out hitInfo, distance, DefaultRaycastLayers); }

		// Contact pass, run after each FixedUpdate. As in Unity, a pair needs a Rigidbody on one side and layers that
		// collide; triggers get OnTrigger*, solid pairs OnCollision*. No Exit is sent for objects that went inactive.
		static Dictionary<long, KeyValuePair<Collider, Collider>> contacts = new Dictionary<long, KeyValuePair<Collider, Collider>>();
		internal static void Step()
		{
			List<Collider> cs = Live();
			var now = new Dictionary<long, KeyValuePair<Collider, Collider>>();
			var bounds = new Bounds[cs.Count];
			var bodies = new Rigidbody[cs.Count];
			for (int i = 0; i < cs.Count; i++) { bounds[i] = cs[i].bounds; bodies[i] = cs[i].attachedRigidbody; }
			for (int i = 0; i < cs.Count; i++)
				for (int j = i + 1; j < cs.Count; j++)
				{
					Collider a = cs[i], b = cs[j];
					// isKinematic is never checked, so two kinematic bodies get OnCollision
					// messages here, which Unity does not send.
					if (bodies[i] == null && bodies[j] == null) continue;
					if (bodies[i] != null && bodies[i] == bodies[j]) continue;
					if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer) || !bounds[i].Intersects(bounds[j])) continue;
					int ia = a.GetInstanceID(), ib = b.GetInstanceID();
					long key = ia < ib ? ((long)ia << 32) | (uint)ib : ((long)ib << 32) | (uint)ia;
					now[key] = new KeyValuePair<Collider, Collider>(a, b);
				}
			var before = contacts;
			contacts = now;
			foreach (var kv in now) Notify(kv.Value.Key, kv.Value.Value, before.ContainsKey(kv.Key) ? "Stay" : "Enter");
			foreach (var kv in before)
				if (!now.ContainsKey(kv.Key) && kv.Value.Key && kv.Value.Value && kv.Value.Key.gameObject.activeInHierarchy && kv.Value.Value.gameObject.activeInHierarchy)
					Notify(kv.Value.Key, kv.Value.Value, "Exit");
		}
		static void Notify(Collider a, Collider b, string what)
		{
			if (!a || !b) return;
			if (a.isTrigger || b.isTrigger) { Deliver(a, "OnTrigger" + what, b); Deliver(b, "OnTrigger" + what, a); return; }
			Deliver(a, "OnCollision" + what, new Collision());
			Deliver(b, "OnCollision" + what, new Collision());
		}
		static void Deliver(Collider self, string message, object arg)
		{
			if (!self || !self.gameObject.activeInHierarchy) return;
			var targets = new List<GameObject> { self.gameObject };
			Rigidbody body = self.attachedRigidbody;
			if (body != null && body.gameObject != self.gameObject) targets.Add(body.gameObject);
			Messages.Send(targets, message, arg, SendMessageOptions.DontRequireReceiver);
		}
		internal static void Reset() { contacts.Clear(); ignored.Clear(); }
	}
}
