// Stand-in for Unity's engine: the base Object type (identity, destroy, instantiate, find).
using System;

namespace UnityEngine
{
	public class Object
	{
		static int nextId;
		readonly int instanceId = ++nextId;
		string objName = "";
		internal bool isDestroyed;

		public virtual string name { get { return objName; } set { objName = value; } }
		public int GetInstanceID() { return instanceId; }
		public override int GetHashCode() { return instanceId; }
		public override bool Equals(object other) { Object o = other as Object; return (object)o == null ? (other == null && isDestroyed) : this == o; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		static bool IsNull(Object o) { return (object)o == null || o.isDestroyed; }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }

		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, position, rotation); }

		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.QueueDestroy(obj, t); }
		/// <summary>
		/// This marks the root of target's hierarchy, so a child object or a component on it keeps
		/// the whole tree alive; Unity only accepts root GameObjects or components on them and
		/// warns instead of applying the flag.
		/// </summary>
		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target is Component ? ((Component)target).gameObject : null);
			if (go != null) go.transform.root.gameObject.dontDestroyOnLoad = true;
		}

		public static Object FindObjectOfType(Type type)
		{
			foreach (Object o in Engine.FindAll(type)) return o;
			return null;
		}
		public static Object[] FindObjectsOfType(Type type) { return Engine.FindAll(type).ToArray(); }
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static T[] FindObjectsOfType<T>() where T : Object { return Engine.FindAll(typeof(T)).ConvertAll(o => (T)o).ToArray(); }
	}
}
