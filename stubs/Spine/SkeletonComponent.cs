// Stand-in for the Spine runtime's Unity components: SkeletonComponent (skeleton, colour) and SkeletonAnimation (plays over frames).
using System;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class SkeletonComponent : MonoBehaviour
{
	/// <summary>The skeleton file's content (set by the host, as the prefab's data asset would give it).</summary>
	public Spine.SkeletonData skeletonData;
	public string initialSkinName;
	/// <summary>Colour the renderer tints the whole skeleton with (kept; nothing is drawn).</summary>
	public Color overridedColor = Color.white;

	[NonSerialized] public Spine.Skeleton skeleton;

	protected virtual void Awake()
	{
		Initialize();
	}

	/// <summary>Builds a fresh skeleton from the data.</summary>
	public virtual void Initialize()
	{
		if (skeletonData == null) skeletonData = new Spine.SkeletonData();
		skeleton = new Spine.Skeleton(skeletonData);
	}
}

public class SkeletonAnimation : SkeletonComponent
{
	public string animationName;
	public bool useAnimationName;
	public bool loop;

	[NonSerialized] public Spine.AnimationState state;

	public override void Initialize()
	{
		base.Initialize();
		state = new Spine.AnimationState(skeleton.Data);
		ApplyAnimationName();
	}

	protected virtual void Update()
	{
		if (state == null) return;
		ApplyAnimationName();
		state.Update(Time.deltaTime);
	}

	// With useAnimationName set, a named animation that is not the current one is started; a null
	// or unknown name leaves the state as it is.
	void ApplyAnimationName()
	{
		if (!useAnimationName || string.IsNullOrEmpty(animationName)) return;
		if (state.Animation != null && state.Animation.Name == animationName) return;
		if (skeleton.Data.FindAnimation(animationName) != null) state.SetAnimation(animationName, loop);
	}
}
