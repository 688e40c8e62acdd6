// Stand-in for Unity's engine: Component, Behaviour and MonoBehaviour (life cycle is driven by Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class Component : Object
	{
		internal GameObject go;

		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go == null ? null : go.transform; } }
		public override string name { get { return go == null ? base.name : go.name; } set { if (go != null) go.name = value; else base.name = value; } }
		public string tag { get { return go.tag; } set { go.tag = value; } }
		public bool CompareTag(string t) { return go.CompareTag(t); }

		public Collider collider { get { return go.collider; } }
		public Rigidbody rigidbody { get { return go.rigidbody; } }
		public Renderer renderer { get { return go.renderer; } }
		public Camera camera { get { return go.camera; } }
		public AudioSource audio { get { return go.audio; } }
		public Animation animation { get { return go.animation; } }
		public GUIText guiText { get { return go.guiText; } }

		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public Component GetComponent(Type type) { return go.GetComponent(type); }
		public Component GetComponent(string type) { return go.GetComponent(type); }
		public T[] GetComponents<T>() { return go.GetComponents<T>(); }
		public Component[] GetComponents(Type type) { return go.GetComponents(type); }
		public T GetComponentInChildren<T>() { return go.GetComponentInChildren<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive) { return go.GetComponentInChildren<T>(includeInactive); }
		public Component GetComponentInChildren(Type type) { return go.GetComponentInChildren(type); }
		public T[] GetComponentsInChildren<T>() { return go.GetComponentsInChildren<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive) { return go.GetComponentsInChildren<T>(includeInactive); }
		public Component[] GetComponentsInChildren(Type type) { return go.GetComponentsInChildren(type); }
		public Component[] GetComponentsInChildren(Type type, bool includeInactive) { return go.GetComponentsInChildren(type, includeInactive); }
		public T GetComponentInParent<T>() { return go.GetComponentInParent<T>(); }
		public Component GetComponentInParent(Type type) { return go.GetComponentInParent(type); }

		public void SendMessage(string methodName) { go.SendMessage(methodName); }
		public void SendMessage(string methodName, object value) { go.SendMessage(methodName, value); }
		public void SendMessage(string methodName, SendMessageOptions options) { go.SendMessage(methodName, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options) { go.SendMessage(methodName, value, options); }
		public void BroadcastMessage(string methodName) { go.BroadcastMessage(methodName); }
		public void BroadcastMessage(string methodName, object value) { go.BroadcastMessage(methodName, value); }
		public void BroadcastMessage(string methodName, SendMessageOptions options) { go.BroadcastMessage(methodName, options); }
		public void BroadcastMessage(string methodName, object value, SendMessageOptions options) { go.BroadcastMessage(methodName, value, options); }
		public void SendMessageUpwards(string methodName) { go.SendMessageUpwards(methodName); }
		public void SendMessageUpwards(string methodName, object value) { go.SendMessageUpwards(methodName, value); }
		public void SendMessageUpwards(string methodName, SendMessageOptions options) { go.SendMessageUpwards(methodName, options); }
		public void SendMessageUpwards(string methodName, object value, SendMessageOptions options) { go.SendMessageUpwards(methodName, value, options); }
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

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, running, started, startQueued;

		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine, null); }
		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }
		public Coroutine StartCoroutine(string methodName, object value)
		{
			object r = Messages.Invoke(this, methodName, value, value != null, true);
			IEnumerator e = r as IEnumerator;
			if (e == null) throw new ArgumentException("Coroutine '" + methodName + "' couldn't be started");
			return Engine.StartCoroutine(this, e, methodName);
		}
		public void StopCoroutine(string methodName) { Engine.StopCoroutines(this, methodName, null); }
		public void StopCoroutine(IEnumerator routine) { Engine.StopCoroutines(this, null, routine); }
		public void StopCoroutine(Coroutine routine) { if (routine != null) routine.done = true; }
		public void StopAllCoroutines() { Engine.StopCoroutines(this, null, null); }

		public void Invoke(string methodName, float time) { Engine.AddInvoke(this, methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate) { Engine.AddInvoke(this, methodName, time, repeatRate); }
		public void CancelInvoke() { Engine.CancelInvoke(this, null); }
		public void CancelInvoke(string methodName) { Engine.CancelInvoke(this, methodName); }
		public bool IsInvoking() { return Engine.IsInvoking(this, null); }
		public bool IsInvoking(string methodName) { return Engine.IsInvoking(this, methodName); }

		public static void print(object message) { Debug.Log(message); }
	}
}
