// Stand-in for NGUI's UIDragScrollView: put on a widget inside a scroll view, it passes the
// widget's presses and drags to the scroll view.
using UnityEngine;

public class UIDragScrollView : MonoBehaviour
{
	public UIScrollView scrollView;

	void Start ()
	{
		if (scrollView == null) scrollView = NGUITools.FindInParents<UIScrollView>(gameObject);
	}

	void OnPress (bool pressed)
	{
		if (enabled && scrollView != null) scrollView.Press(pressed);
	}

	void OnDrag (Vector2 delta)
	{
		if (enabled && scrollView != null) scrollView.Drag(delta);
	}
}
