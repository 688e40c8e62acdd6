// Stand-in for NGUI's UIPanel: the container that widgets draw through; keeps alpha, depth and the
// clip region.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	float mAlpha = 1f;
	int mDepth = 0;
	Vector4 mClipRange = Vector4.zero;
	Transform mTrans;

	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	public float alpha { get { return mAlpha; } set { mAlpha = Mathf.Clamp01(value); } }

	public int depth { get { return mDepth; } set { mDepth = value; } }

	/// <summary>
	/// The clip rectangle in the panel's local space: x, y are its centre and z, w its size.
	/// </summary>
	public Vector4 baseClipRegion { get { return mClipRange; } set { mClipRange = value; } }

	/// <summary>
	/// Draw order: lower depth first.
	/// </summary>
	static public int CompareFunc (UIPanel a, UIPanel b)
	{
		if (a == b) return 0;
		if (a == null) return -1;
		if (b == null) return 1;
		return a.mDepth.CompareTo(b.mDepth);
	}
}
