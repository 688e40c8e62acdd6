// Stand-in for 2D Toolkit 1.x: tk2dAnimatedSprite with its clip and frame data; a clip runs frame by frame at its fps.
using System;
using UnityEngine;

public class tk2dSpriteAnimationFrame
{
	public string spriteName;
	/// <summary>A non-empty value raises the sprite's animationEventDelegate when the frame is reached.</summary>
	public string eventInfo = "";
}

public class tk2dSpriteAnimationClip
{
	public enum WrapMode { Loop, Once }

	public string name;
	public float fps = 30f;
	public WrapMode wrapMode = WrapMode.Once;
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
}

public class tk2dAnimatedSprite : tk2dSprite
{
	public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);
	public delegate void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum);

	/// <summary>The animation library of this sprite (set by the host, as the prefab would hold it).</summary>
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];
	public int clipId;
	public bool playAutomatically;

	public AnimationCompleteDelegate animationCompleteDelegate;
	public AnimationEventDelegate animationEventDelegate;

	[NonSerialized] tk2dSpriteAnimationClip currentClip;
	[NonSerialized] float clipTime;
	[NonSerialized] int frameCounter = -1;
	[NonSerialized] int playSerial;

	/// <summary>Length in seconds of the playing clip (or of the selected one when nothing plays).</summary>
	public float ClipTimeSeconds
	{
		get
		{
			tk2dSpriteAnimationClip clip = currentClip != null ? currentClip : ClipAt(clipId);
			if (clip == null || clip.fps <= 0f) return 0f;
			return clip.frames.Length / clip.fps;
		}
	}

	protected virtual void Start()
	{
		if (playAutomatically) Play();
	}

	public void Play()
	{
		Play(clipId);
	}

	public void Play(string name)
	{
		for (int i = 0; i < clips.Length; i++)
		{
			if (clips[i] != null && clips[i].name == name)
			{
				Play(i);
				return;
			}
		}
		Debug.LogWarning("tk2dAnimatedSprite " + gameObject.name + ": no clip named " + name);
	}

	void Play(int id)
	{
		tk2dSpriteAnimationClip clip = ClipAt(id);
		if (clip == null) return;
		clipId = id;
		currentClip = clip;
		clipTime = 0f;
		frameCounter = -1;
		playSerial++;
		Advance();
	}

	protected virtual void Update()
	{
		if (currentClip == null) return;
		clipTime += Time.deltaTime;
		Advance();
	}

	tk2dSpriteAnimationClip ClipAt(int id)
	{
		return clips != null && id >= 0 && id < clips.Length ? clips[id] : null;
	}

	// Enters every frame reached by clipTime (so no event is skipped on a long delta), then ends a
	// Once clip after its last frame has been shown for 1/fps.
	void Advance()
	{
		tk2dSpriteAnimationClip clip = currentClip;
		int serial = playSerial;
		int count = clip.frames.Length;
		// The small margin keeps float sums of frame deltas (0.2 made of ten 0.02) on the intended frame.
		int reached = clip.fps > 0f ? (int)(clipTime * clip.fps + 1e-4f) : count;
		bool loop = clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Loop && count > 0;
		int last = loop ? reached : Math.Min(reached, count - 1);
		while (frameCounter < last)
		{
			frameCounter++;
			EnterFrame(clip, loop ? frameCounter % count : frameCounter);
			if (serial != playSerial || currentClip != clip) return;
		}
		if (!loop && reached >= count)
		{
			currentClip = null;
			if (animationCompleteDelegate != null) animationCompleteDelegate(this, clipId);
		}
	}

	void EnterFrame(tk2dSpriteAnimationClip clip, int frameNum)
	{
		tk2dSpriteAnimationFrame frame = clip.frames[frameNum];
		if (frame == null) return;
		if (frame.spriteName != null) SetSprite(frame.spriteName);
		if (!string.IsNullOrEmpty(frame.eventInfo) && animationEventDelegate != null)
			animationEventDelegate(this, clip, frame, frameNum);
	}
}
