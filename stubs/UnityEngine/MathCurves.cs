// Stand-in for Unity's engine: AnimationCurve with hermite keyframes, and LayerMask.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8, Clamp = 1 }

	public struct Keyframe
	{
		float t, v, inT, outT;
		public Keyframe(float time, float value) { t = time; v = value; inT = 0f; outT = 0f; }
		public Keyframe(float time, float value, float inTangent, float outTangent) { t = time; v = value; inT = inTangent; outT = outTangent; }
		public float time { get { return t; } set { t = value; } }
		public float value { get { return v; } set { v = value; } }
		public float inTangent { get { return inT; } set { inT = value; } }
		public float outTangent { get { return outT; } set { outT = value; } }
	}

	[Serializable]
	public class AnimationCurve
	{
		List<Keyframe> keyList = new List<Keyframe>();
		public WrapMode preWrapMode { get; set; } = WrapMode.ClampForever;
		public WrapMode postWrapMode { get; set; } = WrapMode.ClampForever;

		public AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public AnimationCurve() { }

		public Keyframe[] keys { get { return keyList.ToArray(); } set { keyList = new List<Keyframe>(value ?? new Keyframe[0]); keyList.Sort((a, b) => a.time.CompareTo(b.time)); } }
		public int length { get { return keyList.Count; } }
		public Keyframe this[int index] { get { return keyList[index]; } }
		public int AddKey(float time, float value) { return AddKey(new Keyframe(time, value)); }
		public int AddKey(Keyframe key)
		{
			if (keyList.Exists(k => k.time == key.time)) return -1;
			int i = keyList.FindIndex(k => k.time > key.time);
			if (i < 0) i = keyList.Count;
			keyList.Insert(i, key);
			return i;
		}

		public float Evaluate(float time)
		{
			int n = keyList.Count;
			if (n == 0) return 0f;
			if (n == 1) return keyList[0].value;
			float t0 = keyList[0].time, t1 = keyList[n - 1].time, len = t1 - t0;
			if (len > 0f && (time < t0 || time > t1))
			{
				WrapMode m = time < t0 ? preWrapMode : postWrapMode;
				if (m == WrapMode.Loop) time = t0 + Mathf.Repeat(time - t0, len);
				else if (m == WrapMode.PingPong) time = t0 + Mathf.PingPong(time - t0, len);
			}
			if (time <= t0) return keyList[0].value;
			if (time >= t1) return keyList[n - 1].value;
			int i = 1;
			while (keyList[i].time < time) i++;
			Keyframe a = keyList[i - 1], b = keyList[i];
			float dt = b.time - a.time;
			if (dt <= 0f) return b.value;
			if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent)) return a.value;
			float s = (time - a.time) / dt, s2 = s * s, s3 = s2 * s;
			return (2f * s3 - 3f * s2 + 1f) * a.value + (s3 - 2f * s2 + s) * dt * a.outTangent + (-2f * s3 + 3f * s2) * b.value + (s3 - s2) * dt * b.inTangent;
		}

	}

	public struct LayerMask
	{
		// Unity's built-in layers; further names get free slots as they are asked for.
		static readonly List<string> names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI" };
		int mask;
		public int value { get { return mask; } set { mask = value; } }
		public static implicit operator int(LayerMask m) { return m.mask; }
		public static implicit operator LayerMask(int i) { return new LayerMask { mask = i }; }
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			int i = names.IndexOf(layerName);
			if (i >= 0) return i;
			if (names.Count < 8) while (names.Count < 8) names.Add("");
			if (names.Count >= 32) return -1;
			names.Add(layerName);
			return names.Count - 1;
		}
	}
}
