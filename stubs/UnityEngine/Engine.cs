// Stand-in for Unity's engine: the scene registry, the frame loop, life-cycle messages, coroutines and Destroy.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		// Running: inside a frame, before its end; a WaitForEndOfFrame asked for now resumes at the end of this frame.
		enum Phase { Outside, Running, Ending }

		static readonly List<GameObject> sceneObjects = new List<GameObject>();
		static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		static readonly List<MonoBehaviour> pendingStarts = new List<MonoBehaviour>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly List<KeyValuePair<Object, float>> destroyQueue = new List<KeyValuePair<Object, float>>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>(StringComparer.OrdinalIgnoreCase);
		static readonly List<string> levelNames = new List<string>();
		static string pendingLevel;
		static AsyncOperation pendingOp;
		static Phase phase = Phase.Outside;
		static float fixedTime;

		// Engine lists compare by reference: Object's == treats every destroyed object as null.
		internal static void RemoveRef<T>(this List<T> list, T item) where T : class
		{
			int i = list.FindIndex(x => ReferenceEquals(x, item));
			if (i >= 0) list.RemoveAt(i);
		}

		// ---------- registry ----------
		internal static void Register(GameObject go) { sceneObjects.Add(go); }
		internal static List<GameObject> AllGameObjects()
		{
			var l = new List<GameObject>();
			foreach (GameObject g in sceneObjects) if (!g.isDestroyed && !g.isAsset) l.Add(g);
			return l;
		}
		// The active GameObjects and components that are of the type.
		internal static List<Object> FindAll(Type type)
		{
			var l = new List<Object>();
			foreach (GameObject g in AllGameObjects())
			{
				if (!g.activeInHierarchy) continue;
				if (type.IsInstanceOfType(g)) { l.Add(g); continue; }
				foreach (Component c in g.components) if (!c.isDestroyed && type.IsInstanceOfType(c)) l.Add(c);
			}
			return l;
		}
		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
		internal static Type FindType(string name)
		{
			Type t;
			if (typeCache.TryGetValue(name, out t)) return t;
			foreach (Type x in typeof(Object).Assembly.GetTypes())
				if ((x.Name == name || x.FullName == name) && typeof(Component).IsAssignableFrom(x)) { t = x; break; }
			typeCache[name] = t;
			return t;
		}
		internal static Component CreateComponent(GameObject go, Type type)
		{
			Component c = (Component)Activator.CreateInstance(type, true);
			c.go = go;
			go.components.Add(c);
			if (c is MonoBehaviour) behaviours.Add((MonoBehaviour)c);
			return c;
		}
		internal static void MarkAsset(GameObject root)
		{
			foreach (Transform t in root.transform.AllInHierarchy())
			{
				t.gameObject.isAsset = true;
				foreach (Component c in t.gameObject.components)
					if (c is MonoBehaviour) { var mb = (MonoBehaviour)c; mb.running = false; StopCoroutines(mb, null); }
			}
		}

		// ---------- life cycle ----------
		internal static void Refresh(MonoBehaviour mb)
		{
			if (mb.isDestroyed || mb.go == null || mb.go.isAsset) return;
			if (!mb.awoken && mb.go.activeInHierarchy)
			{
				mb.awoken = true;
				Messages.CallLife(mb, "Awake");
				if (mb.isDestroyed) return;
			}
			bool run = mb.enabled && mb.go.activeInHierarchy;
			if (run == mb.running) return;
			mb.running = run;
			if (run)
			{
				Messages.CallLife(mb, "OnEnable");
				if (!mb.started && !mb.startQueued) { mb.startQueued = true; pendingStarts.Add(mb); }
			}
			else
			{
				Messages.CallLife(mb, "OnDisable");
				if (!mb.go.activeInHierarchy) StopCoroutines(mb, null);
			}
		}
		internal static void RefreshHierarchy(GameObject go)
		{
			foreach (Transform t in go.transform.AllInHierarchy())
				foreach (Component c in t.gameObject.components.ToArray())
					if (c is MonoBehaviour) Refresh((MonoBehaviour)c);
		}
		static void RunStarts()
		{
			while (pendingStarts.Count > 0)
			{
				MonoBehaviour mb = pendingStarts[0];
				pendingStarts.RemoveAt(0);
				mb.startQueued = false;
				if (mb.isDestroyed || !mb.running || mb.started) continue;
				mb.started = true;
				Messages.CallLife(mb, "Start");
			}
		}
		static void CallAll(string message)
		{
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (mb.running && mb.started && !mb.isDestroyed) Messages.CallLife(mb, message);
		}

		internal static void Quit() { CallAll("OnApplicationQuit"); }

		// ---------- frame ----------
		internal static void RunFrame(float dt)
		{
			if (phase != Phase.Outside) throw new InvalidOperationException("Player.RunFrame called from inside a frame");
			try
			{
				phase = Phase.Ending;
				ProcessDestroys();
				ProcessPendingLevel();
				Time.frameCount++;
				// Advances by the host's dt, not by wall-clock time as in Unity, so two frames of
				// dt 0.5 give exactly 1 second however much real time passed.
				Time.realtimeSinceStartup += dt;
				Time.deltaTime = dt * Time.timeScale;
				// No smoothing here: unlike Unity's, smoothDeltaTime is just this frame's scaled
				// delta.
				Time.smoothDeltaTime = Time.deltaTime;
				Time.time += Time.deltaTime;
				phase = Phase.Running;
				RunStarts();
				float frameDelta = Time.deltaTime;
				// There is no cap like Unity's Time.maximumDeltaTime: every fixed step that fits
				// is run, so a frame of dt 1 with fixedDeltaTime 0.02 runs FixedUpdate about 50
				// times.
				while (Time.fixedDeltaTime > 0f && fixedTime + Time.fixedDeltaTime <= Time.time + 1e-5f)
				{
					fixedTime += Time.fixedDeltaTime;
					Time.deltaTime = Time.fixedDeltaTime;
					CallAll("FixedUpdate");
					Physics.Step();
					RunCoroutines(c => c.kind == Coroutine.Kind.FixedUpdate && c.resumeFrame <= Time.frameCount);
				}
				Time.deltaTime = frameDelta;
				RunStarts();
				CallAll("Update");
				RunCoroutines(Ready);
				CallAll("LateUpdate");
				phase = Phase.Ending;
				RunCoroutines(c => c.kind == Coroutine.Kind.EndOfFrame && c.resumeFrame <= Time.frameCount);
				ProcessDestroys();
				ProcessPendingLevel();
			}
			finally { phase = Phase.Outside; }
		}
		static bool Ready(Coroutine c)
		{
			if (c.resumeFrame > Time.frameCount) return false;
			switch (c.kind)
			{
				case Coroutine.Kind.NextFrame: return true;
				case Coroutine.Kind.Seconds: return Time.time >= c.resumeTime;
				case Coroutine.Kind.Routine: return c.waitFor.done;
				case Coroutine.Kind.Async: return c.waitAsync.isDone;
				default: return false;
			}
		}

		// ---------- destroy ----------
		internal static void QueueDestroy(Object obj, float t) { destroyQueue.Add(new KeyValuePair<Object, float>(obj, t <= 0f ? float.NegativeInfinity : Time.time + t)); }
		static void ProcessDestroys()
		{
			for (int guard = 0; guard < 100; guard++)
			{
				var due = destroyQueue.FindAll(e => e.Value <= Time.time);
				if (due.Count == 0) return;
				destroyQueue.RemoveAll(e => e.Value <= Time.time);
				foreach (var e in due) if (!e.Key.isDestroyed) DestroyNow(e.Key);
			}
		}
		static void DestroyNow(Object obj)
		{
			if (obj.isDestroyed) return;
			GameObject go = obj as GameObject;
			if (go != null)
			{
				var all = new List<GameObject>();
				foreach (Transform t in go.transform.AllInHierarchy()) all.Add(t.gameObject);
				foreach (GameObject g in all) foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour) Disable((MonoBehaviour)c);
				foreach (GameObject g in all) foreach (Component c in g.components.ToArray()) if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Messages.CallLife((MonoBehaviour)c, "OnDestroy");
				Transform p = go.transform.parent;
				if (p != null) p.children.RemoveRef(go.transform);
				foreach (GameObject g in all)
				{
					foreach (Component c in g.components) Forget(c);
					g.isDestroyed = true;
					sceneObjects.RemoveRef(g);
				}
				return;
			}
			Component comp = obj as Component;
			if (comp is Transform) { Debug.LogError("Can't destroy Transform component of '" + comp.name + "'."); return; }
			if (comp != null)
			{
				MonoBehaviour mb = comp as MonoBehaviour;
				if (mb != null) { Disable(mb); if (mb.awoken) Messages.CallLife(mb, "OnDestroy"); }
				if (comp.go != null) comp.go.components.RemoveRef(comp);
				Forget(comp);
				return;
			}
			obj.isDestroyed = true;
		}
		static void Disable(MonoBehaviour mb)
		{
			if (!mb.running) return;
			mb.running = false;
			Messages.CallLife(mb, "OnDisable");
		}
		static void Forget(Component c)
		{
			c.isDestroyed = true;
			MonoBehaviour mb = c as MonoBehaviour;
			if (mb == null) return;
			behaviours.RemoveRef(mb);
			StopCoroutines(mb, null);
		}

		// ---------- coroutines ----------
		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine, string method)
		{
			Coroutine co = new Coroutine(owner, routine, method);
			if (routine == null || owner.isDestroyed || owner.go == null || !owner.go.activeInHierarchy)
			{
				if (owner.go != null && !owner.go.activeInHierarchy)
					Debug.LogWarning("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				co.done = true;
				return co;
			}
			coroutines.Add(co);
			Step(co);
			return co;
		}
		static void Step(Coroutine co)
		{
			while (!co.done)
			{
				if (co.stack.Count == 0) { co.done = true; break; }
				IEnumerator top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); co.done = true; break; }
				if (co.done) break;
				if (!moved) { co.stack.Pop(); continue; }
				object y = top.Current;
				if (y is IEnumerator && !(y is Coroutine)) { co.stack.Push((IEnumerator)y); continue; }
				co.SetWait(y, Time.frameCount + 1, phase == Phase.Running ? Time.frameCount : Time.frameCount + 1);
				return;
			}
			coroutines.Remove(co);
		}
		static void RunCoroutines(Predicate<Coroutine> ready)
		{
			foreach (Coroutine co in coroutines.ToArray())
			{
				if (co.done) { coroutines.Remove(co); continue; }
				if (co.owner.isDestroyed || !co.owner.go.activeInHierarchy) { co.done = true; coroutines.Remove(co); continue; }
				if (ready(co)) Step(co);
			}
		}
		internal static void StopCoroutines(MonoBehaviour owner, string method)
		{
			foreach (Coroutine co in coroutines.ToArray())
				if (co.owner == (object)owner && (method == null || co.method == method))
				{
					co.done = true;
					coroutines.Remove(co);
				}
		}

		// ---------- levels ----------
		// As in Unity the load waits for the end of the frame; asked between frames (e.g. from an Awake run by host
		// code) it happens as the next frame begins. Only the host's Player.LoadLevel loads at once.
		internal static AsyncOperation RequestLoadLevel(string name, bool now = false)
		{
			AsyncOperation op = new AsyncOperation();
			if (now && phase == Phase.Outside) { pendingLevel = null; DoLoadLevel(name); ProcessDestroys(); op.Complete(); return op; }
			pendingLevel = name;
			if (pendingOp != null) pendingOp.Complete();
			pendingOp = op;
			return op;
		}
		static void ProcessPendingLevel()
		{
			while (pendingLevel != null)
			{
				string n = pendingLevel; pendingLevel = null;
				DoLoadLevel(n);
				ProcessDestroys();
			}
		}
		static void DoLoadLevel(string name)
		{
			// Unlike Unity, no scene content is built and any name is accepted, not just scenes in
			// the build: loading a level only destroys the root objects not marked
			// DontDestroyOnLoad, then sends OnLevelWasLoaded.
			foreach (GameObject g in AllGameObjects())
				if (!g.isDestroyed && g.transform.parent == null && !g.dontDestroyOnLoad) DestroyNow(g);
			// Unity's loadedLevel is the build-settings index; here it is the order in which names
			// were first loaded, so loading "A", then "B", then "A" again gives 0, 1, 0.
			int index = levelNames.IndexOf(name);
			if (index < 0) { levelNames.Add(name); index = levelNames.Count - 1; }
			Application.loadedLevelName = name;
			Application.loadedLevel = index;
			if (pendingOp != null) { pendingOp.Complete(); pendingOp = null; }
			// Like a message, it reaches disabled components too (PopupManager re-enables itself with it).
			foreach (MonoBehaviour mb in behaviours.ToArray())
				if (!mb.isDestroyed && mb.gameObject.activeInHierarchy) Messages.CallMessage(mb, "OnLevelWasLoaded", index);
		}

		internal static void Reset()
		{
			phase = Phase.Outside;
			foreach (GameObject g in sceneObjects.ToArray()) if (!g.isDestroyed && g.transform.parent == null) DestroyNow(g);
			foreach (GameObject g in sceneObjects) g.isDestroyed = true;
			foreach (MonoBehaviour mb in behaviours) mb.isDestroyed = true;
			sceneObjects.Clear(); behaviours.Clear(); pendingStarts.Clear(); coroutines.Clear(); destroyQueue.Clear();
			prefabs.Clear(); levelNames.Clear();
			pendingLevel = null; pendingOp = null; fixedTime = 0f;
			Time.ResetClock();
			Application.loadedLevelName = "";
			Application.loadedLevel = -1;
			PlayerPrefs.ClearCache();
			Physics.Reset();
			Resources.Reset();
		}
	}

	// Reflection-based message delivery (life cycle, SendMessage, StartCoroutine by name), cached per type and name.
	internal static class Messages
	{
		static readonly Dictionary<Type, Dictionary<string, MethodInfo[]>> cache = new Dictionary<Type, Dictionary<string, MethodInfo[]>>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		static MethodInfo[] Methods(Type type, string name)
		{
			Dictionary<string, MethodInfo[]> byName;
			if (!cache.TryGetValue(type, out byName)) cache[type] = byName = new Dictionary<string, MethodInfo[]>();
			MethodInfo[] ms;
			if (byName.TryGetValue(name, out ms)) return ms;
			var l = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(Flags))
					if (m.Name == name && !m.IsGenericMethodDefinition && !l.Exists(x => x.GetBaseDefinition() == m.GetBaseDefinition() && SameParams(x, m))) l.Add(m);
			return byName[name] = l.ToArray();
		}
		static bool SameParams(MethodInfo a, MethodInfo b)
		{
			ParameterInfo[] pa = a.GetParameters(), pb = b.GetParameters();
			if (pa.Length != pb.Length) return false;
			for (int i = 0; i < pa.Length; i++) if (pa[i].ParameterType != pb[i].ParameterType) return false;
			return true;
		}
		static bool Fits(Type p, object value)
		{
			if (value == null) return !p.IsValueType || Nullable.GetUnderlyingType(p) != null;
			return p.IsInstanceOfType(value);
		}
		static MethodInfo Find(Type type, string name, object value, bool hasArg)
		{
			MethodInfo[] ms = Methods(type, name);
			if (hasArg) foreach (MethodInfo m in ms) { var ps = m.GetParameters(); if (ps.Length == 1 && Fits(ps[0].ParameterType, value)) return m; }
			foreach (MethodInfo m in ms) if (m.GetParameters().Length == 0) return m;
			return null;
		}
		static object Call(MonoBehaviour target, MethodInfo m, object value)
		{
			try { return m.Invoke(target, m.GetParameters().Length == 0 ? null : new[] { value }); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
		}
		static void StartIfRoutine(MonoBehaviour target, object r, string name)
		{
			IEnumerator e = r as IEnumerator;
			if (e != null) Engine.StartCoroutine(target, e, name);
		}
		/// <summary>
		/// Any life-cycle method that returns an IEnumerator is run as a coroutine here, Awake,
		/// OnEnable and Update included; Unity does this for Start but not for those.
		/// </summary>
		internal static void CallLife(MonoBehaviour mb, string name)
		{
			MethodInfo m = Find(mb.GetType(), name, null, false);
			if (m != null) StartIfRoutine(mb, Call(mb, m, null), name);
		}
		internal static void CallMessage(MonoBehaviour mb, string name, object value)
		{
			MethodInfo m = Find(mb.GetType(), name, value, true);
			if (m != null) StartIfRoutine(mb, Call(mb, m, value), name);
		}
		internal static object Invoke(MonoBehaviour mb, string name)
		{
			MethodInfo m = Find(mb.GetType(), name, null, false);
			if (m == null)
			{
				Debug.LogError("Trying to call method " + mb.GetType().Name + "." + name + " which does not exist.");
				return null;
			}
			return Call(mb, m, null);
		}
		internal static void Send(List<GameObject> targets, string name, object value, SendMessageOptions options)
		{
			bool hasArg = value != null, found = false;
			foreach (GameObject g in targets)
			{
				if (g.isDestroyed || !g.activeInHierarchy) continue;
				foreach (Component c in g.components.ToArray())
				{
					MonoBehaviour mb = c as MonoBehaviour;
					if (mb == null || mb.isDestroyed) continue;
					MethodInfo m = Find(mb.GetType(), name, value, hasArg) ?? (hasArg ? null : FindOneArg(mb.GetType(), name));
					if (m == null) continue;
					found = true;
					StartIfRoutine(mb, Call(mb, m, value), name);
				}
			}
			if (!found && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + name + " has no receiver!");
		}
		static MethodInfo FindOneArg(Type type, string name)
		{
			foreach (MethodInfo m in Methods(type, name)) { var ps = m.GetParameters(); if (ps.Length == 1 && !ps[0].ParameterType.IsValueType) return m; }
			return null;
		}
	}
}
