// Stand-in for Unity's engine: AnimationCurve with hermite keyframes, and LayerMask.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum WrapMode { Once = 1, Loop = 2, PingPong = 4, Default = 0, ClampForever = 8 }

	public struct Keyframe
	{
		public Keyframe(float time, float value) : this(time, value, 0f, 0f) { }
		public Keyframe(float time, float value, float inTangent, float outTangent) { this.time = time; this.value = value; this.inTangent = inTangent; this.outTangent = outTangent; }
		/// <summary>
		/// These are read-only here; Unity's Keyframe lets time, value and tangents be set.
		/// </summary>
		public float time { get; }
		public float value { get; }
		public float inTangent { get; }
		public float outTangent { get; }
	}

	// Outside its keys the curve holds the first or last value (Unity's default ClampForever).
	[Serializable]
	public class AnimationCurve
	{
		List<Keyframe> keyList;

		public AnimationCurve(params Keyframe[] keys)
		{
			keyList = new List<Keyframe>(keys ?? new Keyframe[0]);
			keyList.Sort((a, b) => a.time.CompareTo(b.time));
		}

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
			if (time <= keyList[0].time) return keyList[0].value;
			if (time >= keyList[n - 1].time) return keyList[n - 1].value;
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
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			int i = names.IndexOf(layerName);
			if (i >= 0) return i;
			while (names.Count < 8) names.Add("");
			if (names.Count >= 32) return -1;
			names.Add(layerName);
			return names.Count - 1;
		}
	}
}
