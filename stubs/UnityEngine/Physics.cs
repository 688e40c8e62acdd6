// Stand-in for Unity's engine: colliders, Rigidbody and a small physics pass (box/sphere bounds overlap for trigger and
// collision messages, ray casts against collider bounds); no forces or motion are simulated.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum ForceMode { Force = 0, Acceleration = 5, Impulse = 1, VelocityChange = 2 }

	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public PhysicMaterial material { get; set; }
		public Rigidbody attachedRigidbody { get { for (Transform t = transform; t != null; t = t.parent) { Rigidbody r = t.GetComponent<Rigidbody>(); if (r != null) return r; } return null; } }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float distance)
		{
			float d;
			hitInfo = new RaycastHit();
			if (!bounds.IntersectRay(ray, out d) || d > distance) return false;
			hitInfo = new RaycastHit { point = ray.GetPoint(d), distance = d, collider = this, normal = -ray.direction };
			return true;
		}
		public Vector3 ClosestPointOnBounds(Vector3 position) { Bounds b = bounds; return Vector3.Max(b.min, Vector3.Min(b.max, position)); }
		internal static Bounds WorldBox(Transform t, Vector3 center, Vector3 size)
		{
			Vector3 e = size * 0.5f;
			Bounds b = new Bounds(t.TransformPoint(center), Vector3.zero);
			for (int i = 0; i < 8; i++) b.Encapsulate(t.TransformPoint(center + new Vector3((i & 1) == 0 ? -e.x : e.x, (i & 2) == 0 ? -e.y : e.y, (i & 4) == 0 ? -e.z : e.z)));
			return b;
		}
	}
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		public override Bounds bounds { get { return WorldBox(transform, center, size); } }
	}
	public class SphereCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public override Bounds bounds
		{
			get { Vector3 s = transform.lossyScale; float r = radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z))); return new Bounds(transform.TransformPoint(center), Vector3.one * r * 2f); }
		}
	}
	public class CapsuleCollider : Collider
	{
		public Vector3 center { get; set; }
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public override Bounds bounds { get { return WorldBox(transform, center, new Vector3(radius * 2f, height, radius * 2f)); } }
	}
	public class MeshCollider : Collider { }
	public class PhysicMaterial : Object { }

	public class Rigidbody : Component
	{
		bool sleeping;
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float mass { get; set; } = 1f;
		public float drag { get; set; }
		public float angularDrag { get; set; } = 0.05f;
		public bool useGravity { get; set; } = true;
		public bool isKinematic { get; set; }
		public bool freezeRotation { get; set; }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }
		public Quaternion rotation { get { return transform.rotation; } set { transform.rotation = value; } }
		public void Sleep() { sleeping = true; }
		public void WakeUp() { sleeping = false; }
		public bool IsSleeping() { return sleeping; }
		public void MovePosition(Vector3 p) { transform.position = p; }
		public void MoveRotation(Quaternion r) { transform.rotation = r; }
		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode) { if (!isKinematic) velocity += mode == ForceMode.VelocityChange || mode == ForceMode.Acceleration ? force : force / mass; }
	}

	public struct ContactPoint
	{
		public Vector3 point { get; internal set; }
		public Vector3 normal { get; internal set; }
		public Collider thisCollider { get; internal set; }
		public Collider otherCollider { get; internal set; }
	}

	public class Collision
	{
		public Collider collider { get; internal set; }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public GameObject gameObject { get { return collider == null ? null : collider.gameObject; } }
		public Vector3 relativeVelocity { get; internal set; }
		public ContactPoint[] contacts { get; internal set; } = new ContactPoint[0];
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public Vector3 normal { get; set; }
		public float distance { get; set; }
		public Collider collider { get; set; }
		public Transform transform { get { return collider == null ? null : collider.transform; } }
		public Rigidbody rigidbody { get { return collider == null ? null : collider.attachedRigidbody; } }
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public const int AllLayers = -1;
		public const int IgnoreRaycastLayer = 4;
		public static Vector3 gravity { get; set; } = new Vector3(0f, -9.81f, 0f);
		static readonly HashSet<int> ignored = new HashSet<int>();

		public static void IgnoreLayerCollision(int layer1, int layer2) { IgnoreLayerCollision(layer1, layer2, true); }
		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			int k = Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2);
			if (ignore) ignored.Add(k); else ignored.Remove(k);
		}
		public static bool GetIgnoreLayerCollision(int layer1, int layer2) { return ignored.Contains(Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2)); }

		static List<Collider> Live()
		{
			var l = new List<Collider>();
			foreach (Object o in Engine.FindAll(typeof(Collider), false)) { Collider c = (Collider)o; if (c.enabled) l.Add(c); }
			return l;
		}

		public static RaycastHit[] RaycastAll(Ray ray) { return RaycastAll(ray, Mathf.Infinity, DefaultRaycastLayers); }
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
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance) { return RaycastAll(new Ray(origin, direction), distance); }
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float distance, int layerMask) { return RaycastAll(new Ray(origin, direction), distance, layerMask); }

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance, int layerMask)
		{
			RaycastHit[] all = RaycastAll(ray, distance, layerMask);
			hitInfo = all.Length > 0 ? all[0] : new RaycastHit();
			return all.Length > 0;
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float distance) { return Raycast(ray, out hitInfo, distance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, out RaycastHit hitInfo) { return Raycast(ray, out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, float distance) { RaycastHit h; return Raycast(ray, out h, distance, DefaultRaycastLayers); }
		public static bool Raycast(Ray ray, float distance, int layerMask) { RaycastHit h; return Raycast(ray, out h, distance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance, int layerMask) { return Raycast(new Ray(origin, direction), out hitInfo, distance, layerMask); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float distance) { return Raycast(new Ray(origin, direction), out hitInfo, distance, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo) { return Raycast(new Ray(origin, direction), out hitInfo, Mathf.Infinity, DefaultRaycastLayers); }
		public static bool Raycast(Vector3 origin, Vector3 direction, float distance) { return Raycast(new Ray(origin, direction), distance); }
		public static bool Raycast(Vector3 origin, Vector3 direction) { return Raycast(new Ray(origin, direction), Mathf.Infinity); }

		public static Collider[] OverlapSphere(Vector3 position, float radius) { return OverlapSphere(position, radius, AllLayers); }
		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask)
		{
			Bounds s = new Bounds(position, Vector3.one * radius * 2f);
			return Live().FindAll(c => (layerMask & (1 << c.gameObject.layer)) != 0 && c.bounds.Intersects(s)).ToArray();
		}

		// Contact pass, run after each FixedUpdate: pairs need a Rigidbody on one side, as in Unity.
		static Dictionary<long, KeyValuePair<Collider, Collider>> contacts = new Dictionary<long, KeyValuePair<Collider, Collider>>();
		internal static void Step()
		{
			List<Collider> cs = Live();
			var now = new Dictionary<long, KeyValuePair<Collider, Collider>>();
			if (cs.Count > 1)
			{
				var bounds = new Bounds[cs.Count];
				var bodies = new Rigidbody[cs.Count];
				for (int i = 0; i < cs.Count; i++) { bounds[i] = cs[i].bounds; bodies[i] = cs[i].attachedRigidbody; }
				for (int i = 0; i < cs.Count; i++)
					for (int j = i + 1; j < cs.Count; j++)
					{
						Collider a = cs[i], b = cs[j];
						if (bodies[i] == null && bodies[j] == null) continue;
						if (bodies[i] != null && bodies[i] == bodies[j]) continue;
						if (GetIgnoreLayerCollision(a.gameObject.layer, b.gameObject.layer)) continue;
						if (!bounds[i].Intersects(bounds[j])) continue;
						int ia = a.GetInstanceID(), ib = b.GetInstanceID();
						long key = ia < ib ? ((long)ia << 32) | (uint)ib : ((long)ib << 32) | (uint)ia;
						now[key] = new KeyValuePair<Collider, Collider>(a, b);
					}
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
			bool trigger = a.isTrigger || b.isTrigger;
			if (trigger) { Deliver(a, "OnTrigger" + what, b); Deliver(b, "OnTrigger" + what, a); }
			else
			{
				Vector3 rv = (a.attachedRigidbody ? a.attachedRigidbody.velocity : Vector3.zero) - (b.attachedRigidbody ? b.attachedRigidbody.velocity : Vector3.zero);
				Deliver(a, "OnCollision" + what, new Collision { collider = b, relativeVelocity = rv });
				Deliver(b, "OnCollision" + what, new Collision { collider = a, relativeVelocity = -rv });
			}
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
