// Stand-in for ex2D: the clip data (namespace ex2D) and its frame timing (namespace ex2D.Detail) behind exSpriteAnimation.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ex2D
{
	/// <summary>A sprite animation clip: frameCount frames shown at fps each, played with wrapMode.</summary>
	public class exSpriteAnimClip
	{
		public string name;
		public float fps = 30f;
		public int frameCount = 1;
		public WrapMode wrapMode = WrapMode.Once;
	}
}

namespace ex2D.Detail
{
	public static class exFrameTiming
	{
		/// <summary>Margin for float sums of frame deltas when comparing with a clip's length.</summary>
		public const float Epsilon = 1e-5f;

		public static List<float> FrameEndTimes(ex2D.exSpriteAnimClip clip)
		{
			List<float> times = new List<float>();
			float step = clip.fps > 0f ? 1f / clip.fps : 0f;
			for (int i = 1; i <= clip.frameCount; i++) times.Add(i * step);
			return times;
		}

		public static bool EndsAfterOnePass(WrapMode mode)
		{
			return mode == WrapMode.Once || mode == WrapMode.Default;
		}
	}
}
