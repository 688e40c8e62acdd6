// Stand-in for NGUI's SpringPanel: springs a scroll view's panel to a target local position over
// frames (in real time), then calls onFinished.
using UnityEngine;

public class SpringPanel : IgnoreTimeScale
{
	public delegate void OnFinished ();

	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public OnFinished onFinished;

	void Update ()
	{
		Vector3 pos = SpringPosition.SpringLerp(transform.localPosition, target, strength, UpdateRealTimeDelta());
		transform.localPosition = pos;

		if (pos == target)
		{
			enabled = false;
			if (onFinished != null) onFinished();
		}
	}

	/// <summary>
	/// Springs go (the scroll view's panel) to the local position pos; onFinished is cleared for
	/// the caller to set.
	/// </summary>
	static public SpringPanel Begin (GameObject go, Vector3 pos, float strength)
	{
		SpringPanel sp = go.GetComponent<SpringPanel>();
		if (sp == null) sp = go.AddComponent<SpringPanel>();
		sp.target = pos;
		sp.strength = strength;
		sp.onFinished = null;
		sp.enabled = true;
		return sp;
	}
}
