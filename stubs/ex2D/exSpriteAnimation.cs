// Stand-in for ex2D: the exSpriteAnimation component and its exSpriteAnimState; clips play at their fps over frames.
using System;
using System.Collections.Generic;
using UnityEngine;
using ex2D;

/// <summary>
/// Run-time state of one clip. time keeps growing while the clip plays (callers compare it with
/// length to see a loop or an end); frameTimes holds the end time of each frame.
/// </summary>
public class exSpriteAnimState
{
	public string name;
	public WrapMode wrapMode;
	public float length;
	public float time;
	public List<float> frameTimes;

	public exSpriteAnimState(exSpriteAnimClip clip)
	{
		name = clip.name;
		wrapMode = clip.wrapMode;
		frameTimes = new List<float>();
		float step = clip.fps > 0f ? 1f / clip.fps : 0f;
		for (int i = 1; i <= clip.frameCount; i++) frameTimes.Add(i * step);
		length = frameTimes.Count > 0 ? frameTimes[frameTimes.Count - 1] : 0f;
	}
}

public class exSpriteAnimation : MonoBehaviour
{
	/// <summary>The clips of this animation (set by the host, as the prefab would hold them).</summary>
	public exSpriteAnimClip defaultAnimation;
	public List<exSpriteAnimClip> animations = new List<exSpriteAnimClip>();

	[NonSerialized] Dictionary<string, exSpriteAnimState> states;
	[NonSerialized] exSpriteAnimState current;

	public exSpriteAnimState GetAnimation(string name)
	{
		if (states == null)
		{
			states = new Dictionary<string, exSpriteAnimState>();
			if (defaultAnimation != null) states[defaultAnimation.name] = new exSpriteAnimState(defaultAnimation);
			foreach (exSpriteAnimClip clip in animations)
				if (clip != null && !states.ContainsKey(clip.name)) states[clip.name] = new exSpriteAnimState(clip);
		}
		exSpriteAnimState state;
		return name != null && states.TryGetValue(name, out state) ? state : null;
	}

	public void Play(string name)
	{
		Play(name, 0);
	}

	/// <summary>Starts the clip at the beginning of the given frame.</summary>
	public void Play(string name, int frame)
	{
		exSpriteAnimState state = GetAnimation(name);
		if (state == null)
		{
			Debug.LogWarning("exSpriteAnimation " + gameObject.name + ": no animation named " + name);
			return;
		}
		current = state;
		current.time = frame > 0 && frame <= state.frameTimes.Count ? state.frameTimes[frame - 1] : 0f;
	}

	public void Stop()
	{
		if (current != null) current.time = 0f;
		current = null;
	}

	public bool IsPlaying(string name)
	{
		return current != null && current.name == name;
	}

	protected virtual void Update()
	{
		if (current == null) return;
		current.time += Time.deltaTime;
		// Once/Default clips end after their last frame; Loop, PingPong and ClampForever keep running.
		// The small margin keeps float sums of frame deltas from missing the end by a rounding step.
		if ((current.wrapMode == WrapMode.Once || current.wrapMode == WrapMode.Default) && current.time >= current.length - 1e-5f)
		{
			current.time = current.length;
			current = null;
		}
	}
}
