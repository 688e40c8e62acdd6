// Stand-in for Unity's engine: legacy Animation with named AnimationStates whose time advances with the frames.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum AnimationBlendMode { Blend, Additive }

	public class AnimationClip : Object
	{
		public float length { get; set; }
		public float frameRate { get; set; } = 60f;
		public WrapMode wrapMode { get; set; }
		public void AddEvent(AnimationEvent evt) { }
	}
	public class AnimationEvent
	{
		public float time { get; set; }
		public string functionName { get; set; }
	}

	public class AnimationState
	{
		internal Animation owner;
		internal float lastFrameTime;
		public AnimationClip clip { get; internal set; }
		public string name { get; set; }
		public bool enabled { get; set; }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public float weight { get; set; }
		public int layer { get; set; }
		public WrapMode wrapMode { get; set; }
		public AnimationBlendMode blendMode { get; set; }
		public float length { get { return clip == null ? 0f : clip.length; } }
		public float normalizedTime { get { return length > 0f ? time / length : 0f; } set { time = value * length; } }
		public float normalizedSpeed { get { return length > 0f ? speed / length : 0f; } set { speed = value * length; } }
		// Clamp/Once stop at the end; ClampForever holds the last frame and stays playing; Loop/PingPong go on.
		internal void Advance(float dt)
		{
			if (!enabled) return;
			time += dt * speed;
			WrapMode m = wrapMode == WrapMode.Default ? owner.wrapMode : wrapMode;
			if ((m == WrapMode.Once || m == WrapMode.Default) && time >= length) { time = 0f; enabled = false; }
		}
	}

	public class Animation : Behaviour, IEnumerable
	{
		readonly List<AnimationState> states = new List<AnimationState>();
		float lastTime = -1f;
		public AnimationClip clip { get; set; }
		public bool playAutomatically { get; set; } = true;
		public bool animatePhysics { get; set; }
		public WrapMode wrapMode { get; set; }

		public AnimationState this[string name] { get { Tick(); return states.Find(s => s.name == name); } }
		public bool isPlaying { get { Tick(); return states.Exists(s => s.enabled); } }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }
		public int GetClipCount() { return states.Count; }
		public AnimationClip GetClip(string name) { AnimationState s = this[name]; return s == null ? null : s.clip; }
		public void AddClip(AnimationClip c, string newName)
		{
			RemoveClip(newName);
			states.Add(new AnimationState { owner = this, clip = c, name = newName, wrapMode = c == null ? WrapMode.Default : c.wrapMode });
			if (clip == null) clip = c;
		}
		public void RemoveClip(string name) { states.RemoveAll(s => s.name == name); }
		public void RemoveClip(AnimationClip c) { states.RemoveAll(s => s.clip == c); }

		// States advance lazily by the game time that passed since they were last looked at.
		void Tick()
		{
			float now = Time.time;
			if (lastTime >= 0f && now > lastTime) foreach (AnimationState s in states) s.Advance(now - lastTime);
			lastTime = now;
		}
		AnimationState Named(string name)
		{
			AnimationState s = states.Find(x => x.name == name);
			if (s == null && clip != null && clip.name == name) { AddClip(clip, name); s = states.Find(x => x.name == name); }
			return s;
		}
		public bool Play() { return clip != null && Play(clip.name); }
		public bool Play(PlayMode mode) { return Play(); }
		public bool Play(string name) { return Play(name, PlayMode.StopSameLayer); }
		public bool Play(string name, PlayMode mode)
		{
			Tick();
			AnimationState s = Named(name);
			if (s == null) return false;
			foreach (AnimationState o in states) if (o != s && (mode == PlayMode.StopAll || o.layer == s.layer)) { o.enabled = false; o.time = 0f; }
			s.enabled = true; s.weight = 1f;
			return true;
		}
		public void CrossFade(string name) { Play(name); }
		public void CrossFade(string name, float fadeLength) { Play(name); }
		public void CrossFade(string name, float fadeLength, PlayMode mode) { Play(name, mode); }
		public void Blend(string name) { Play(name); }
		public void Blend(string name, float targetWeight, float fadeLength) { Play(name); }
		public AnimationState PlayQueued(string name) { Play(name); return this[name]; }
		public AnimationState PlayQueued(string name, QueueMode mode) { return PlayQueued(name); }
		public void Stop() { Tick(); foreach (AnimationState s in states) { s.enabled = false; s.time = 0f; } }
		public void Stop(string name) { AnimationState s = this[name]; if (s != null) { s.enabled = false; s.time = 0f; } }
		public void Rewind() { foreach (AnimationState s in states) s.time = 0f; }
		public void Rewind(string name) { AnimationState s = this[name]; if (s != null) s.time = 0f; }
		public void Sample() { }
		public IEnumerator GetEnumerator() { Tick(); return states.ToArray().GetEnumerator(); }
	}
}
