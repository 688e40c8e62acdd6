// Stand-in for NGUI's TweenScale: tweens its object's local scale.
using UnityEngine;

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	Transform mTrans;

	public Vector3 value
	{
		get { if (mTrans == null) mTrans = transform; return mTrans.localScale; }
		set { if (mTrans == null) mTrans = transform; mTrans.localScale = value; }
	}

	// Unclamped, so a curve that overshoots 1 scales past "to".
	protected override void OnUpdate (float factor, bool isFinished) { value = from * (1f - factor) + to * factor; }

	/// <summary>
	/// Scales go from its current scale to scale over duration seconds.
	/// </summary>
	static public TweenScale Begin (GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = UITweener.Begin<TweenScale>(go, duration);
		comp.from = comp.value;
		comp.to = scale;
		if (duration <= 0f)
		{
			comp.Sample(1f, true);
			comp.enabled = false;
		}
		return comp;
	}
}
