// Stand-in for the Spine runtime: skeleton data, skeleton (colour) and the animation state that times the current animation.
using System;
using System.Collections.Generic;

namespace Spine
{
	public class Animation
	{
		public string Name { get; private set; }
		public float Duration { get; private set; }
		/// <summary>Speed factor of this animation wherever it plays (shared by every skeleton of the data).</summary>
		public float TimeScale { get; set; }

		public Animation(string name, float duration)
		{
			Name = name;
			Duration = duration;
			TimeScale = 1f;
		}
	}

	/// <summary>What a skeleton file holds: its animations (filled by the host).</summary>
	public class SkeletonData
	{
		public List<Animation> Animations = new List<Animation>();

		public Animation FindAnimation(string name)
		{
			foreach (Animation a in Animations) if (a.Name == name) return a;
			return null;
		}
	}

	public class Skeleton
	{
		public SkeletonData Data { get; private set; }
		public float R { get; set; }
		public float G { get; set; }
		public float B { get; set; }
		public float A { get; set; }

		public Skeleton(SkeletonData data)
		{
			Data = data;
			R = G = B = A = 1f;
		}

		/// <summary>Skins, slots and attachments are not modelled (nothing is drawn), so there is nothing to change.</summary>
		public void SetSkin(string skinName)
		{
		}

		public void SetSlotsToSetupPose()
		{
		}
	}

	/// <summary>
	/// Plays one animation at a time. Time keeps growing past Duration (a looping animation wraps
	/// only when posed), so IsComplete stays true from the end of the first pass on.
	/// </summary>
	public class AnimationState
	{
		readonly SkeletonData data;

		public Animation Animation { get; private set; }
		public float Time { get; private set; }

		public AnimationState(SkeletonData data)
		{
			this.data = data;
		}

		public void SetAnimation(string animationName, bool loop)
		{
			Animation animation = data.FindAnimation(animationName);
			if (animation == null) throw new ArgumentException("Animation not found: " + animationName);
			Animation = animation;
			Time = 0f;
		}

		public bool IsComplete()
		{
			// The small margin keeps float sums of frame deltas from missing the end by a rounding step.
			return Animation == null || Time >= Animation.Duration - 1e-5f;
		}

		internal void Update(float delta)
		{
			if (Animation != null) Time += delta * Animation.TimeScale;
		}
	}
}
