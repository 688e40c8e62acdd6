// Stand-in for Unity's engine: legacy Animation with named AnimationStates whose time advances with the game time.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }

	public class AnimationClip : Object
	{
		public float length { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public class AnimationState
	{
		internal Animation owner;
		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public bool enabled { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float weight { get; set; }
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		public float length { get { return clip == null ? 0f : clip.length; } }
		// Once/Clamp stop at the end (or at 0 when played backwards); ClampForever holds; Loop/PingPong go on.
		internal void Advance(float dt)
		{
			if (!enabled) return;
			time += dt * speed;
			WrapMode m = wrapMode == WrapMode.Default ? owner.wrapMode : wrapMode;
			if (m != WrapMode.Once && m != WrapMode.Default) return;
			if (speed >= 0f && time >= length) { time = 0f; enabled = false; }
			else if (speed < 0f && time <= 0f) { time = 0f; enabled = false; }
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		float lastTime = -1f;
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public WrapMode wrapMode { get; set; }

		public AnimationState this[string name] { get { Tick(); return states.Find(s => s.name == name); } }
		public bool isPlaying { get { Tick(); return states.Exists(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }
		public void AddClip(AnimationClip c, string newName)
		{
			states.RemoveAll(s => s.name == newName);
			states.Add(new AnimationState { owner = this, clip = c, name = newName, wrapMode = c == null ? WrapMode.Default : c.wrapMode });
			if (clip == null) clip = c;
		}

		// States advance lazily by the game time that passed since they were last looked at.
		void Tick()
		{
			float now = Time.time;
			if (lastTime >= 0f && now > lastTime) foreach (AnimationState s in states) s.Advance(now - lastTime);
			lastTime = now;
		}
		public bool Play() { return clip != null ? Play(clip.name) : states.Count > 0 && Play(states[0].name); }
		public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }
		public bool Play(string name, PlayMode mode)
		{
			Tick();
			AnimationState s = states.Find(x => x.name == name);
			if (s == null && clip != null && clip.name == name) { AddClip(clip, name); s = states.Find(x => x.name == name); }
			if (s == null) return false;
			foreach (AnimationState o in states) if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) { o.enabled = false; o.time = 0f; }
			s.enabled = true; s.weight = 1f;
			return true;
		}
		public void Stop() { Tick(); foreach (AnimationState s in states) { s.enabled = false; s.time = 0f; } }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; s.time = 0f; } }
		public IEnumerator GetEnumerator() { Tick(); return states.ToArray().GetEnumerator(); }
	}
}
