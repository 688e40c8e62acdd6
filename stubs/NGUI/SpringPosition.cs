// Stand-in for NGUI's SpringPosition: springs its object to a target position over frames, then
// reports the end to eventReceiver.callWhenFinished.
using UnityEngine;

public class SpringPosition : IgnoreTimeScale
{
	public Vector3 target = Vector3.zero;
	public float strength = 10f;
	public bool worldSpace = false;
	public bool ignoreTimeScale = false;
	public GameObject eventReceiver;
	public string callWhenFinished;

	void Update ()
	{
		float realDelta = UpdateRealTimeDelta();
		float delta = ignoreTimeScale ? realDelta : Time.deltaTime;
		Vector3 pos = SpringLerp(worldSpace ? transform.position : transform.localPosition, target, strength, delta);
		if (worldSpace) transform.position = pos;
		else transform.localPosition = pos;

		if (pos == target)
		{
			enabled = false;
			if (eventReceiver != null && !string.IsNullOrEmpty(callWhenFinished))
			{
				eventReceiver.SendMessage(callWhenFinished, this, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	/// <summary>
	/// One frame of a spring (also SpringPanel's): pos moves towards target so that each second
	/// closes the gap by the factor e^-strength, whatever the frame rate; within 0.01 of target it
	/// is target itself.
	/// </summary>
	static internal Vector3 SpringLerp (Vector3 pos, Vector3 target, float strength, float delta)
	{
		pos = Vector3.Lerp(pos, target, 1f - Mathf.Exp(-strength * delta));
		return (pos - target).sqrMagnitude < 0.0001f ? target : pos;
	}

	/// <summary>
	/// Springs go's local position to pos.
	/// </summary>
	static public SpringPosition Begin (GameObject go, Vector3 pos, float strength)
	{
		SpringPosition sp = go.GetComponent<SpringPosition>();
		if (sp == null) sp = go.AddComponent<SpringPosition>();
		sp.target = pos;
		sp.strength = strength;
		sp.enabled = true;
		return sp;
	}
}
