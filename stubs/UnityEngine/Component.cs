// Stand-in for Unity's engine: Component, Behaviour and MonoBehaviour (life cycle is driven by Engine.cs).
using System;
using System.Collections;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go == null ? null : go.transform; } }
		public override string name { get { return go == null ? base.name : go.name; } set { if (go != null) go.name = value; else base.name = value; } }
		public bool CompareTag(string t) { return go.CompareTag(t); }

		public Collider collider { get { return go.collider; } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Renderer renderer { get { return go.renderer; } }
		public Camera camera { get { return go.camera; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }

		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { go.BroadcastMessage(methodName, value, options); }
	}

	public class Behaviour : Component
	{
		bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set { if (isEnabled == value) return; isEnabled = value; if (this is MonoBehaviour) Engine.Refresh((MonoBehaviour)this); }
		}
	}

	/// <summary>
	/// Unlike Unity's MonoBehaviour, this one has no Invoke, InvokeRepeating or CancelInvoke.
	/// </summary>
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, running, started, startQueued;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName)
		{
			object r = Messages.Invoke(this, methodName);
			IEnumerator e = r as IEnumerator;
			if (e == null) throw new ArgumentException("Coroutine '" + methodName + "' couldn't be started");
			return Engine.StartCoroutine(this, e, methodName);
		}
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName); }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, null); }

		public static void print(object message) { Debug.Log(message); }
	}
}
