// Stand-in for NGUI's ActiveAnimation: plays a legacy Animation forward or in reverse.
using AnimationOrTween;
using UnityEngine;

public class ActiveAnimation : MonoBehaviour
{
	/// <summary>
	/// Plays every clip state of anim: forward from its start, reverse from its end backwards;
	/// Toggle turns the current direction round.
	/// </summary>
	static public ActiveAnimation Play (Animation anim, Direction playDirection)
	{
		if (anim == null) return null;
		ActiveAnimation aa = anim.GetComponent<ActiveAnimation>();
		if (aa == null) aa = anim.gameObject.AddComponent<ActiveAnimation>();
		foreach (AnimationState state in anim)
		{
			float speed = Mathf.Abs(state.speed);
			if (playDirection == Direction.Toggle) speed = state.speed > 0f ? -speed : speed;
			else if (playDirection == Direction.Reverse) speed = -speed;
			state.speed = speed;
			if (playDirection == Direction.Forward) state.time = 0f;
			else if (playDirection == Direction.Reverse) state.time = state.length;
		}
		anim.Play();
		return aa;
	}
}
