/*
 * Skill button. SetupButton loads the icon and cooldown from a definition and leaves the button
 * disabled, and UpdateCoolDownLayer fills the cover from a timer. DisableButton(false) brightens
 * the icon, starts the ready glow and raises skillReadyHandler. A click ends the glow and asks the
 * assigned HeroControl to cast, and only an accepted cast raises skillActivedHandler; buttons sort
 * by buttonIndex.
 */
using UnityEngine;
using System;

public class SkillButton : MonoBehaviour, IComparable<SkillButton> {
	
	public int buttonIndex;
	
	public int spIndex;
	
	//==========After new images============//
	[SerializeField] protected UISprite bg;
	[SerializeField] protected UISprite debuffIcon;
	[SerializeField] protected TweenAlpha debuffTweenAlpha;

	[SerializeField] protected UISprite skillIcon;
	[SerializeField] protected UISprite coolDownLayer;
	[SerializeField] protected UILabel spLabel;

	[SerializeField] protected UISprite glowBG;
	[SerializeField] protected TweenAlpha glowTweenAlpha;
	
	private float maxCDTime;
	public string buttonOnImageName = "icon_skill_on";
	public string buttonOffImageName = "icon_skill_off";
	private Vector3 iconScale;
	
	public event GameDelegate.IntegerDelegate skillActivedHandler;
	public event GameDelegate.IntegerDelegate skillReadyHandler;
	
	
	public HutongGames.PlayMaker.Actions.HeroControl heroControl;
	
	public void Start () {
		
	}
	
	public virtual void SetupButton(Definition spDef, int spIndex) {
		if (spDef.GetAttributeValue("icon") != null) {
			iconScale = skillIcon.cachedTransform.localScale;
			
			buttonOnImageName = spDef.GetAttributeValue("icon");
			buttonOffImageName = spDef.GetAttributeValue("icon") + "_b";
			
			skillIcon.spriteName = buttonOnImageName;
			skillIcon.MakePixelPerfect();
			
			// MakePixelPerfect resizes the icon to the sprite's native size, so this step restores
			// the old box while keeping the aspect ratio. An 80x80 slot with a 100x50 sprite gives
			// min(0.8, 1.6) = 0.8, which is 80x40.
			float scale = Mathf.Min(iconScale.x / skillIcon.cachedTransform.localScale.x,
					iconScale.y / skillIcon.cachedTransform.localScale.y);
			
			skillIcon.cachedTransform.localScale *= scale;
		}
		
		this.spIndex = spIndex;
		
		if(spDef.GetAttributeValue("attackCoolDown") != null){
			// Invariant culture makes a decimal point parse the same on every device locale.
			// Without the attribute the cooldown is 1, so UpdateCoolDownLayer uses the timer value
			// directly as the fill.
			maxCDTime = float.Parse((string)spDef.AttributeMap["attackCoolDown"], System.Globalization.CultureInfo.InvariantCulture);
		} else {
			maxCDTime = 1f;
		}
		
		DisableButton(true);
	}
	
	private bool isEmpty = false;
	/// <summary>
	/// Together, spIndex -1, the hidden icon and isEmpty make TriggerSkill ignore this button even
	/// if something calls it.
	/// </summary>
	public virtual void EmptyButton() {
		spIndex = -1;
		HideIcon();
		
		// 将按钮设置为不可触发状态
		this.gameObject.SetActive(false);
		isEmpty = true;
	}
	
	protected void HideIcon() {
		skillIcon.enabled = false;
	}
	
	
	public void DisableButton (bool disable)
	{
		if(disable) {
			coolDownLayer.fillAmount = 1f;
			skillIcon.color = new Color(0.7f, 0.7f, 0.7f);
		} else {
			PlayReadyEffect(!disable);
			
			skillIcon.color = UnityEngine.Color.white;
			if(skillReadyHandler != null)
				skillReadyHandler(spIndex);
		}
		// Both branches reset the sprite, which undoes the lock icon that LockButton sets.
		skillIcon.spriteName = buttonOnImageName;
	}
	
	public void UpdateCoolDownLayer (float timerValue)
	{
		// A timer of 2.5 with a 5-second cooldown fills half the cover.
		coolDownLayer.fillAmount = (timerValue)/maxCDTime;
	}
	
	public void LockButton()
	{
		debuffIcon.enabled = true;
		this.coolDownLayer.fillAmount = 1f;
		
		skillIcon.spriteName = "icon_lock";
		
		// 将按钮设置为不可触发状态
		this.gameObject.SetActive(false);
		if(bg!=null){
			bg.color = new Color(0.5f,0.5f,0.5f);
		}
	}
	
	/// <summary>
	/// Only reactivates the object and restores the background tint; the sprite and debuff icon
	/// from LockButton stay until DisableButton or PlayDebuffEffect change them.
	/// </summary>
	public void UnLockButton()
	{
		// 将按钮设置为可触发状态
		this.gameObject.SetActive(true);
		if (bg!=null){
			bg.color = new Color(1f,1f,1f);
		}
	}
	
	public void PlayDebuffEffect(bool trigger) {
		debuffIcon.enabled = trigger;
		
		debuffTweenAlpha.ResetToBeginning();
		debuffTweenAlpha.enabled = trigger;
	}
	
	public void PlayReadyEffect(bool trigger)
	{
		// The glow's enabled flag serves as the state, so repeated calls with the same value don't
		// restart the tween.
		if (glowBG.enabled == trigger) {
			return;
		}
		
		glowBG.enabled = trigger;
		
		if (glowTweenAlpha == null) {
			return;
		}
		
		glowTweenAlpha.ResetToBeginning();
		
		if (trigger) {
			glowTweenAlpha.from = 0f;
			glowTweenAlpha.to = 1f;
		}
		else {
			glowTweenAlpha.from = 1f;
			glowTweenAlpha.to = 0f;
		}
		
		glowTweenAlpha.enabled = true;
	}
	
	public void EndReadyEffect()
	{
		if (glowTweenAlpha != null) {
			glowTweenAlpha.enabled = false;
		}
		glowBG.enabled = false;
	}
	
	public void OnClick()
	{
		EndReadyEffect();
		TriggerSkill();
	}

	public int CompareTo (SkillButton other)
	{
		return buttonIndex.CompareTo(other.buttonIndex);
	}
	
	public void TriggerSkill ()
	{
		if (heroControl != null && !isEmpty) {
			// The hero control decides whether the skill fires, and skillActivedHandler is raised
			// only when it reports true.
			bool isPressed = heroControl.PressedSkillButton(spIndex);
			if (isPressed) {
				if(skillActivedHandler != null){
					skillActivedHandler(spIndex);
				}
			}
		}
	}
}
