// Stand-in for NGUI's TweenAlpha: tweens the alpha of the widget (or else the panel) on its object.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIWidget mWidget;
	UIPanel mPanel;

	public float value
	{
		get
		{
			Find();
			if (mWidget != null) return mWidget.alpha;
			return mPanel != null ? mPanel.alpha : 1f;
		}
		set
		{
			Find();
			if (mWidget != null) mWidget.alpha = value;
			else if (mPanel != null) mPanel.alpha = value;
		}
	}

	void Find ()
	{
		if (mWidget != null || mPanel != null) return;
		mWidget = GetComponent<UIWidget>();
		if (mWidget == null) mPanel = GetComponent<UIPanel>();
		if (mWidget == null && mPanel == null) mWidget = GetComponentInChildren<UIWidget>();
	}

	protected override void OnUpdate (float factor, bool isFinished) { value = Mathf.Lerp(from, to, factor); }
}
