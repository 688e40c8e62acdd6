// Stand-in for NGUI's UITweener: the base of the tweens; moves a factor from 0 to 1 (or back) over
// frames, eases it and hands it to the tween, then reports the end.
using System.Collections.Generic;
using UnityEngine;

public abstract class UITweener : IgnoreTimeScale
{
	public enum Method
	{
		Linear,
		EaseIn,
		EaseInOut,
	}

	public enum Style
	{
		Once,
		PingPong,
	}

	/// <summary>
	/// The tween whose end is being reported, while its onFinished and callWhenFinished run.
	/// </summary>
	static public UITweener current;

	public Method method = Method.Linear;
	public Style style = Style.Once;
	// Applied after the method; the default curve is a straight line from (0,0) to (1,1).
	public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0f, 0f, 0f, 1f), new Keyframe(1f, 1f, 1f, 0f));
	public float delay = 0f;
	public float duration = 1f;
	// This project's addition: a play-rate multiplier (2 plays twice as fast).
	public float speed = 1f;
	public List<EventDelegate> onFinished = new List<EventDelegate>();
	public GameObject eventReceiver;
	public string callWhenFinished;

	bool mStarted = false;
	float mDelayLeft = 0f;
	float mFactor = 0f;
	// +1 plays towards 1, -1 towards 0.
	float mDirection = 1f;

	/// <summary>
	/// Where the tween is, 0 (from) to 1 (to), before easing.
	/// </summary>
	public float tweenFactor { get { return mFactor; } set { mFactor = Mathf.Clamp01(value); } }

	float amountPerDelta { get { return (duration > 0f ? 1f / duration : 1000f) * speed * mDirection; } }

	void Update ()
	{
		// Tweens run in real time, so they keep moving while the game is paused.
		float delta = UpdateRealTimeDelta();

		if (!mStarted)
		{
			mStarted = true;
			mDelayLeft = delay;
		}
		if (mDelayLeft > 0f)
		{
			mDelayLeft -= delta;
			if (mDelayLeft > 0f) return;
			// The part of the frame after the delay ended moves the tween.
			delta = -mDelayLeft;
			mDelayLeft = 0f;
		}

		mFactor += amountPerDelta * delta;

		if (style == Style.PingPong)
		{
			// Passing an end bounces the factor back by the overshoot and turns the direction.
			if (mFactor > 1f)
			{
				mFactor = 1f - (mFactor - Mathf.Floor(mFactor));
				mDirection = -mDirection;
			}
			else if (mFactor < 0f)
			{
				mFactor = -mFactor;
				mFactor -= Mathf.Floor(mFactor);
				mDirection = -mDirection;
			}
		}

		if (style == Style.Once && (mDirection > 0f ? mFactor >= 1f : mFactor <= 0f))
		{
			mFactor = Mathf.Clamp01(mFactor);
			Sample(mFactor, true);
			// Disabled before the callbacks, so a callback may play the tween again.
			enabled = false;

			UITweener prev = current;
			current = this;
			EventDelegate.Execute(onFinished);
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			}
			current = prev;
		}
		else Sample(mFactor, false);
	}

	/// <summary>
	/// Applies the tween at the given factor: eased by the method, then mapped by animationCurve.
	/// </summary>
	void Sample (float factor, bool isFinished)
	{
		float val = Mathf.Clamp01(factor);
		if (method == Method.EaseIn)
		{
			val = 1f - Mathf.Sin(0.5f * Mathf.PI * (1f - val));
		}
		else if (method == Method.EaseInOut)
		{
			const float pi2 = Mathf.PI * 2f;
			val = val - Mathf.Sin(val * pi2) / pi2;
		}
		OnUpdate(animationCurve != null ? animationCurve.Evaluate(val) : val, isFinished);
	}

	/// <summary>
	/// Plays forward (towards 1) or in reverse (towards 0) from where the tween is.
	/// </summary>
	public void Play (bool forward)
	{
		mDirection = forward ? 1f : -1f;
		enabled = true;
	}

	public void PlayForward () { Play(true); }

	public void PlayReverse () { Play(false); }

	/// <summary>
	/// Goes back to the start of the current direction (0 forward, 1 reverse) and applies it; the
	/// delay runs again.
	/// </summary>
	public void ResetToBeginning ()
	{
		mStarted = false;
		mFactor = mDirection < 0f ? 1f : 0f;
		Sample(mFactor, false);
	}

	/// <summary>
	/// Sets the tweened value for the eased factor.
	/// </summary>
	abstract protected void OnUpdate (float factor, bool isFinished);

	/// <summary>
	/// Gets the tween of type T on go (adding it) and starts it forward from 0 over duration seconds.
	/// </summary>
	static public T Begin<T> (GameObject go, float duration) where T : UITweener
	{
		T comp = go.GetComponent<T>();
		if (comp == null) comp = go.AddComponent<T>();
		comp.mStarted = false;
		comp.mFactor = 0f;
		comp.mDirection = 1f;
		comp.duration = duration;
		comp.style = Style.Once;
		comp.enabled = true;
		return comp;
	}
}
