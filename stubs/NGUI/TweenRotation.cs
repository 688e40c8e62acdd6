// Stand-in for NGUI's TweenRotation: tweens its object's local rotation between two sets of Euler
// angles.
using UnityEngine;

public class TweenRotation : UITweener
{
	public Vector3 from;
	public Vector3 to;

	Transform mTrans;

	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	// The angles are interpolated, not the rotations, so a turn of more than 180 degrees keeps its
	// way round.
	protected override void OnUpdate (float factor, bool isFinished) { cachedTransform.localRotation = Quaternion.Euler(Vector3.Lerp(from, to, factor)); }
}
