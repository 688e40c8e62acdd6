// Stand-in for NGUI's UIImageButton: a button that swaps its sprite for hover and press.
using UnityEngine;

public class UIImageButton : MonoBehaviour
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;

	void OnEnable ()
	{
		if (target == null) target = GetComponentInChildren<UISprite>();
		if (target != null) target.spriteName = UICamera.IsHighlighted(gameObject) ? hoverSprite : normalSprite;
	}

	void OnHover (bool isOver)
	{
		if (enabled && target != null) target.spriteName = isOver ? hoverSprite : normalSprite;
	}

	void OnPress (bool pressed)
	{
		if (!enabled || target == null) return;
		if (pressed) target.spriteName = pressedSprite;
		else target.spriteName = UICamera.IsHighlighted(gameObject) ? hoverSprite : normalSprite;
	}
}
