// Stand-in for NGUI's UIScrollView: a clipped panel whose contents are dragged by moving the
// panel's transform, with momentum after release.
using UnityEngine;

public class UIScrollView : MonoBehaviour
{
	public delegate void OnDragFinished ();

	// A Custom movement's drag axes (1 moves along that axis); only the game reads them, as drags
	// here keep NGUI's default, horizontal movement.
	public Vector2 customMovement = new Vector2(1f, 0f);
	public float momentumAmount = 35f;
	public UIProgressBar horizontalScrollBar;
	public UIProgressBar verticalScrollBar;
	public OnDragFinished onDragFinished;

	UIPanel mPanel;
	Vector3 mMomentum = Vector3.zero;
	bool mPressed = false;
	bool mHasStart = false;
	Vector3 mStartPos;
	float mLastReal = -1f;

	public UIPanel panel { get { if (mPanel == null) mPanel = GetComponent<UIPanel>(); return mPanel; } }

	public Vector3 currentMomentum { get { return mMomentum; } set { mMomentum = value; } }

	void Awake () { RememberStart(); }

	void RememberStart ()
	{
		if (mHasStart) return;
		mHasStart = true;
		mStartPos = transform.localPosition;
	}

	/// <summary>
	/// Moves the contents by a local offset (the panel moves, the clip stays with it).
	/// </summary>
	public void MoveRelative (Vector3 relative)
	{
		RememberStart();
		transform.localPosition += relative;
	}

	/// <summary>
	/// Moves the contents by a world-space offset.
	/// </summary>
	public void MoveAbsolute (Vector3 absolute)
	{
		Vector3 a = transform.InverseTransformPoint(absolute);
		Vector3 b = transform.InverseTransformPoint(Vector3.zero);
		MoveRelative(a - b);
	}

	/// <summary>
	/// Scrolls back to where the contents started and stops any momentum or spring.
	/// </summary>
	public void ResetPosition ()
	{
		RememberStart();
		mMomentum = Vector3.zero;
		SpringPanel sp = GetComponent<SpringPanel>();
		if (sp != null) sp.enabled = false;
		transform.localPosition = mStartPos;
	}

	/// <summary>
	/// A finger went down on (or came up from) the contents; see UIDragScrollView.
	/// </summary>
	public void Press (bool pressed)
	{
		mPressed = pressed;
		if (pressed)
		{
			mMomentum = Vector3.zero;
			SpringPanel sp = GetComponent<SpringPanel>();
			if (sp != null) sp.enabled = false;
		}
		else if (onDragFinished != null) onDragFinished();
	}

	/// <summary>
	/// The finger moved by delta screen pixels (one pixel per local unit); the contents follow it
	/// horizontally.
	/// </summary>
	public void Drag (Vector2 delta)
	{
		Vector3 offset = new Vector3(delta.x, 0f, 0f);
		mMomentum = Vector3.Lerp(mMomentum, mMomentum + offset * (0.01f * momentumAmount), 0.67f);
		MoveRelative(offset);
	}

	void LateUpdate ()
	{
		float now = Time.realtimeSinceStartup;
		float delta = (mLastReal < 0f || now < mLastReal) ? 0f : now - mLastReal;
		mLastReal = now;
		if (mPressed || mMomentum.sqrMagnitude < 0.0001f)
		{
			if (!mPressed) mMomentum = Vector3.zero;
			return;
		}
		// After release the contents glide on and the momentum dies away (to about a tenth in
		// 0.25 s of real time).
		MoveRelative(mMomentum * (delta * 9f));
		mMomentum *= Mathf.Exp(-9f * delta);
	}
}
