// Stand-in for NGUI's TweenScale: tweens its object's local scale.
using UnityEngine;

public class TweenScale : UITweener
{
	public Vector3 from = Vector3.one;
	public Vector3 to = Vector3.one;

	// Unclamped, so a curve that overshoots 1 scales past "to".
	protected override void OnUpdate (float factor, bool isFinished) { transform.localScale = from * (1f - factor) + to * factor; }

	/// <summary>
	/// Scales go from its current scale to scale over duration seconds.
	/// </summary>
	static public TweenScale Begin (GameObject go, float duration, Vector3 scale)
	{
		TweenScale comp = UITweener.Begin<TweenScale>(go, duration);
		comp.from = go.transform.localScale;
		comp.to = scale;
		return comp;
	}
}
