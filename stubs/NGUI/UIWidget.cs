// Stand-in for NGUI's UIWidget: the base of every UI element; keeps colour, alpha, depth, pivot and
// size (nothing is drawn).
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public enum Pivot
	{
		TopLeft,
		Top,
		TopRight,
		Left,
		Center,
		Right,
		BottomLeft,
		Bottom,
		BottomRight,
	}

	protected Color mColor = Color.white;
	protected Pivot mPivot = Pivot.Center;
	protected int mWidth = 100;
	protected int mHeight = 100;
	protected int mDepth = 0;
	protected Transform mTrans;

	// Nothing is ever drawn, so a widget never has a draw call.
	public UIDrawCall drawCall { get { return null; } }

	public Transform cachedTransform { get { if (mTrans == null) mTrans = transform; return mTrans; } }

	public Color color { get { return mColor; } set { mColor = value; } }

	public float alpha { get { return mColor.a; } set { mColor.a = value; } }

	public int depth { get { return mDepth; } set { mDepth = value; } }

	public Pivot pivot { get { return mPivot; } set { mPivot = value; } }

	public int width { get { return mWidth; } set { mWidth = Mathf.Max(2, value); } }

	public int height { get { return mHeight; } set { mHeight = Mathf.Max(2, value); } }

	/// <summary>
	/// Snaps the widget to whole pixels (position and scale); textures also take their image's size.
	/// </summary>
	public virtual void MakePixelPerfect ()
	{
		Transform t = cachedTransform;
		Vector3 pos = t.localPosition;
		pos.x = Mathf.Round(pos.x);
		pos.y = Mathf.Round(pos.y);
		t.localPosition = pos;
		Vector3 scale = t.localScale;
		t.localScale = new Vector3(Mathf.Sign(scale.x), Mathf.Sign(scale.y), 1f);
	}

	/// <summary>
	/// The widget's rectangle in its own local space, placed around the transform by the pivot.
	/// </summary>
	internal Rect localRect
	{
		get
		{
			int p = (int)mPivot;
			float x = (p % 3 == 0) ? 0f : (p % 3 == 1 ? -mWidth * 0.5f : -mWidth);
			float y = (p / 3 == 0) ? -mHeight : (p / 3 == 1 ? -mHeight * 0.5f : 0f);
			return new Rect(x, y, mWidth, mHeight);
		}
	}
}

/// <summary>
/// Stand-in for NGUI's UIDrawCall (never created: nothing is drawn).
/// </summary>
public class UIDrawCall
{
	public int renderQueue;
}
