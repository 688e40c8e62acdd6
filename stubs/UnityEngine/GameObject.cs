// Stand-in for Unity's engine: the GameObject type (components, activation, tags, messages; no rendering).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelfFlag = true, dontDestroyOnLoad, isAsset;
		Transform trans;
		string objTag = "Untagged";

		public GameObject(string name)
		{
			this.name = name;
			trans = new Transform();
			trans.go = this;
			components.Add(trans);
			Engine.Register(this);
		}

		public Transform transform { get { return trans; } }
		public GameObject gameObject { get { return this; } }
		/// <summary>
		/// Any int is stored here; Unity accepts only layers 0 to 31.
		/// </summary>
		public int layer { get; set; }
		/// <summary>
		/// Any string is stored, with null made "Untagged"; Unity rejects a tag that is not defined
		/// in the project's tag settings.
		/// </summary>
		public string tag { get { return objTag; } set { objTag = value ?? "Untagged"; } }
		/// <summary>
		/// This is a plain string comparison, so an undefined tag just gives false, where Unity
		/// reports an error.
		/// </summary>
		public bool CompareTag(string t) { return objTag == t; }

		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy { get { return !isDestroyed && activeSelfFlag && (trans.parent == null || trans.parent.gameObject.activeInHierarchy); } }
		public void SetActive(bool value)
		{
			if (activeSelfFlag == value) return;
			activeSelfFlag = value;
			Engine.RefreshHierarchy(this);
		}

		public Collider collider { get { return GetComponent<Collider>(); } }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(string className)
		{
			Type t = Engine.FindType(className);
			if (t == null) Debug.LogError("AddComponent: no component class named '" + className + "'");
			return t == null ? null : AddComponent(t);
		}
		public Component AddComponent(Type type)
		{
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (rc.m_Type0 != null && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			Component c = Engine.CreateComponent(this, type);
			if (c is MonoBehaviour) Engine.Refresh((MonoBehaviour)c);
			return c;
		}

		static bool Live(Component c) { return !c.isDestroyed; }
		public T GetComponent<T>() { foreach (Component c in components) if (c is T && Live(c)) return (T)(object)c; return default(T); }
		public Component GetComponent(Type type) { foreach (Component c in components) if (type.IsInstanceOfType(c) && Live(c)) return c; return null; }
		public Component GetComponent(string type) { foreach (Component c in components) if (Live(c) && c.GetType().Name == type) return c; return null; }
		public T[] GetComponents<T>() { var l = new List<T>(); foreach (Component c in components) if (c is T && Live(c)) l.Add((T)(object)c); return l.ToArray(); }
		public Component[] GetComponents(Type type) { var l = new List<Component>(); foreach (Component c in components) if (type.IsInstanceOfType(c) && Live(c)) l.Add(c); return l.ToArray(); }

		internal List<Component> Collect(Type type, bool includeInactive, bool firstOnly)
		{
			var l = new List<Component>();
			foreach (Transform t in trans.AllInHierarchy())
			{
				if (!includeInactive && !t.gameObject.activeInHierarchy) continue;
				foreach (Component c in t.gameObject.components)
					if (type.IsInstanceOfType(c) && Live(c)) { l.Add(c); if (firstOnly) return l; }
			}
			return l;
		}
		public T GetComponentInChildren<T>() { return GetComponentInChildren<T>(false); }
		public T GetComponentInChildren<T>(bool includeInactive) { var l = Collect(typeof(T), includeInactive, true); return l.Count > 0 ? (T)(object)l[0] : default(T); }
		public T[] GetComponentsInChildren<T>() { return GetComponentsInChildren<T>(false); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return Collect(typeof(T), includeInactive, false).ConvertAll(c => (T)(object)c).ToArray(); }

		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, object value) { SendMessage(methodName, value, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { Messages.Send(new List<GameObject> { this }, methodName, value, options); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options)
		{
			var l = new List<GameObject>();
			foreach (Transform t in trans.AllInHierarchy()) if (t.gameObject.activeInHierarchy) l.Add(t.gameObject);
			Messages.Send(l, methodName, value, options);
		}

		public static GameObject Find(string name)
		{
			if (name == null) return null;
			bool rooted = name.StartsWith("/");
			string[] parts = name.Trim('/').Split('/');
			foreach (GameObject g in Engine.AllGameObjects())
			{
				if (!g.activeInHierarchy || g.name != parts[parts.Length - 1]) continue;
				Transform t = g.transform;
				bool ok = true;
				for (int i = parts.Length - 2; i >= 0 && ok; i--) { t = t.parent; ok = t != null && t.name == parts[i]; }
				if (ok && (!rooted || t.parent == null)) return g;
			}
			return null;
		}
	}
}
