// Stand-in for NGUI's TweenAlpha: tweens the alpha of the widget (or else the panel) on its object.
using UnityEngine;

public class TweenAlpha : UITweener
{
	public float from = 1f;
	public float to = 1f;

	UIWidget mWidget;
	UIPanel mPanel;

	protected override void OnUpdate (float factor, bool isFinished)
	{
		if (mWidget == null && mPanel == null)
		{
			mWidget = GetComponent<UIWidget>();
			if (mWidget == null) mPanel = GetComponent<UIPanel>();
			if (mWidget == null && mPanel == null) mWidget = GetComponentInChildren<UIWidget>();
		}
		float alpha = Mathf.Lerp(from, to, factor);
		if (mWidget != null) mWidget.alpha = alpha;
		else if (mPanel != null) mPanel.alpha = alpha;
	}
}
