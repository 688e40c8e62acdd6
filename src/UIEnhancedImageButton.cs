/*
 * A sprite-swapping button whose enabled state is its collider: isEnabled toggles the collider and
 * picks the normal, hover or disabled sprite, a press shows the pressed sprite, and a click runs
 * the onClick delegates with current set to this button while they execute.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Simple sprite-swapping image button.
/// </summary>

[AddComponentMenu("NGUI/UI/Enhanced Image Button")]
public class UIEnhancedImageButton : MonoBehaviour
{
	static public UIEnhancedImageButton current;

	public UILabel label;
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string pressedSprite;
	public string disabledSprite;
	public List<EventDelegate> onClick = new List<EventDelegate>();

	public bool isEnabled
	{
		get
		{
			Collider col = collider;
			// With no collider the button counts as disabled, so UpdateImage shows disabledSprite
			// and clicks are ignored.
			return col && col.enabled;
		}
		set
		{
			Collider col = collider;
			if (!col) return;

			if (col.enabled != value)
			{
				col.enabled = value;
				UpdateImage();
			}
		}
	}

	void Awake()
	{
		label = GetComponentInChildren<UILabel>();
	}

	void OnEnable()
	{
		if(target==null){
			target = GetComponentInChildren<UISprite>();
		}

		UpdateImage();
	}

	void UpdateImage()
	{
		if (target != null)
		{
			if (isEnabled)
			{
				target.spriteName = UICamera.IsHighlighted(gameObject) ? hoverSprite : normalSprite;
			}
			else
			{
				target.spriteName = disabledSprite;
			}
			target.MakePixelPerfect();
		}
	}

	void OnHover (bool isOver)
	{
		if (isEnabled && target != null)
		{
			target.spriteName = isOver ? hoverSprite : normalSprite;
			target.MakePixelPerfect();
		}
	}

	void OnPress (bool pressed)
	{
		if (pressed)
		{
			target.spriteName = pressedSprite;
			target.MakePixelPerfect();
		}
		else
		{
			// On release, restores the hover, normal or disabled sprite from the current state.
			UpdateImage();
		}
	}

	void OnClick ()
	{
		if (isEnabled)
		{
			current = this;
			EventDelegate.Execute(onClick);
			current = null;
		}
	}
}
