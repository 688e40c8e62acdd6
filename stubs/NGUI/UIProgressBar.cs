// Stand-in for NGUI's UIProgressBar: a 0..1 value shown by a thumb over a background; a change
// runs onChange.
using System.Collections.Generic;
using UnityEngine;

public class UIProgressBar : MonoBehaviour
{
	public delegate void OnDragFinished ();

	/// <summary>
	/// The bar whose onChange is running.
	/// </summary>
	static public UIProgressBar current;

	public UIWidget backgroundWidget;
	public Transform thumb;
	// 0 or 1: any value; 2 or more: the value snaps to that many evenly spaced steps.
	public int numberOfSteps = 0;
	public List<EventDelegate> onChange = new List<EventDelegate>();
	public OnDragFinished onDragFinished;

	protected float mValue = 1f;

	public float value
	{
		get
		{
			if (numberOfSteps > 1) return Mathf.Round(mValue * (numberOfSteps - 1)) / (numberOfSteps - 1);
			return mValue;
		}
		set
		{
			float before = this.value;
			mValue = Mathf.Clamp01(value);
			if (before == this.value) return;
			ForceUpdate();
			UIProgressBar prev = current;
			current = this;
			EventDelegate.Execute(onChange);
			current = prev;
		}
	}

	/// <summary>
	/// Shows the value: the thumb moves along the background's width.
	/// </summary>
	void ForceUpdate ()
	{
		if (thumb == null || backgroundWidget == null) return;
		Rect r = backgroundWidget.localRect;
		thumb.position = backgroundWidget.transform.TransformPoint(new Vector3(Mathf.Lerp(r.xMin, r.xMax, this.value), r.center.y, 0f));
	}
}
