using System.Collections.Generic;
using UnityEngine;

// Extensions based on NGUI's UI Image Button.
//
// This script swaps the button's sprite on mouse over.
// To use it, you need to attach it to a sprite with a collider and two additional sprites:
// - The button normal state sprite
// - The button hover state sprite
//
// Make sure to add a Box Collider to the same game object that this script has been attached to.
// Ideally add two UIImageButtons - there usually is a purpose for two buttons. One swaps game textures and the other swaps content in certain controls etc.
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Filled Image Button")]
public class UIFilledButton : MonoBehaviour 
{
	public UISprite target;
	public string normalSprite;
	public string hoverSprite;
	public string disabledSprite;
	public string pressedSprite;
	
	UILabel label;
	
	// Fill bar
	public UISprite fillTarget;
	
	/// <summary>
	/// Cooldown length in seconds. It is used as a divisor in Update, so it must not be zero while
	/// filling.
	/// </summary>
	float fillDuration;
	
	public bool filling = false;
	
	List<UIFilledButton> coolDownGroup;

    public bool allowPress = true;

    public float FillDuration {
		get { return fillDuration; }
		set { fillDuration = value; }
	}
	
	public UILabel Label {
		get {return label;}
		set {label = value;}
	}
	
	public List<UIFilledButton> CoolDownGroup {
		get {return coolDownGroup;}
		set {coolDownGroup = value;}
	}

    public bool AllowPress {
        get { return allowPress; }
        set { allowPress = value; }
    }
	
	/// <summary>
	/// Removes the button from every other member's list and then from this one. Each button holds
	/// its own list, which must be non-null here.
	/// </summary>
	public void RemoveButtonInCoolDownGroup(UIFilledButton removeTarget){
		foreach(UIFilledButton button in new List<UIFilledButton>(coolDownGroup)){
            if(button!=removeTarget){
                button.coolDownGroup.Remove(removeTarget);
            }
		}
		coolDownGroup.Remove(removeTarget);
	}
	
	void Awake () {
		if (target == null)
			target = GetComponentInChildren<UISprite>();
		
		// With no explicit fillTarget, this finds the same first child sprite as target, so the
		// cooldown fill is drawn on the button sprite itself.
		if (fillTarget == null)
			fillTarget = GetComponentInChildren<UISprite>();
		
		filling = false;
		
		if (label == null)
			label = GetComponentInChildren<UILabel>();
	}
	
	void OnHover (bool isOver)
	{
		if (filling)
			return;
		
		if (target != null)
			target.spriteName = isOver ? hoverSprite : normalSprite;
	}
	
	public void OnPress (bool pressed)
	{ 
		if(filling || !allowPress)
			return;
		
		// The cooldown starts on release, not on press, so the pressedSprite branch below never
		// applies here.
		if (fillTarget != null && !pressed) {
			if (target != null) {
				target.spriteName = pressed ? pressedSprite : normalSprite;
				target.MakePixelPerfect();
			}
			filling = true;
			
			fillTarget.fillAmount = 1f;
			// This overwrites the sprite just set above, so the button shows disabledSprite during
			// the cooldown.
			target.spriteName = disabledSprite;
			
			// Pressing one button puts every button in the group on cooldown, this one included if
			// it is in the list.
			if (coolDownGroup != null) {
				for (int i = 0; i < coolDownGroup.Count; i++) {
					coolDownGroup[i].TriggerButton(true);
				}
			}
			
		}
	}
	
	void Update() {
		if (filling) {
			// The fill shrinks linearly, by deltaTime/fillDuration each frame. For example, with a
			// duration of 2s the fill drops 0.5 each second, reaching 0 after 2s.
			fillTarget.fillAmount = (fillTarget.fillAmount * fillDuration - Time.deltaTime) / fillDuration;
			// The clamp makes the fill land exactly on 0, so the equality check below ends the
			// cooldown.
			fillTarget.fillAmount = Mathf.Max(fillTarget.fillAmount, 0.0f);
			if (fillTarget.fillAmount == 0f) {
				EnfFilling();
			}
		}
	}
	
	void EnfFilling() {
		filling = false;
		target.spriteName = normalSprite;
	}
	
	/// <summary>
	/// A true value starts a full cooldown; a false value cancels it at once and restores the
	/// normal sprite.
	/// </summary>
	public void TriggerButton(bool trigger) {
		if (trigger) {
			filling = true;
			fillTarget.fillAmount = 1f;
			target.spriteName = disabledSprite;
		}
		else {
			filling = false;
			fillTarget.fillAmount = 0f;
			target.spriteName = normalSprite;
		}	
	}
	
	/// <summary>
	/// The duration is applied only to the group members, not to this button unless it is in the
	/// list.
	/// </summary>
	public void SetGroupFillDuration(float fillDuration) {
		if (coolDownGroup != null) {
			for (int i = 0; i < coolDownGroup.Count; i++) {
				coolDownGroup[i].FillDuration = fillDuration;
			}
		}
	}
	
	public void TriggerGroupButton(bool trigger) {
		if (coolDownGroup != null) {
			for (int i = 0; i < coolDownGroup.Count; i++) {
				coolDownGroup[i].TriggerButton(trigger);
			}
		}
	}
}
