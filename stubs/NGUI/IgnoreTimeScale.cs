// Stand-in for NGUI's IgnoreTimeScale: a component that measures its own frame time in real time,
// so it keeps moving while Time.timeScale is 0.
using UnityEngine;

public class IgnoreTimeScale : MonoBehaviour
{
	float mLastReal;
	float mDelta;
	int mFrame = -1;

	void OnEnable ()
	{
		// Counting starts when the component is enabled: the first frame after that gets the time
		// since then.
		mLastReal = Time.realtimeSinceStartup;
	}

	/// <summary>
	/// Real seconds since the previous frame this component ran (0 on the frame it was enabled in).
	/// Calling it again within one frame returns the same value.
	/// </summary>
	protected float UpdateRealTimeDelta ()
	{
		if (Time.frameCount != mFrame)
		{
			float now = Time.realtimeSinceStartup;
			mFrame = Time.frameCount;
			mDelta = Mathf.Max(0f, now - mLastReal);
			mLastReal = now;
		}
		return mDelta;
	}
}
