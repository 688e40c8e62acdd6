/*
 * Holds the behaviour shared by the item, skill and summon slot buttons: icon, cooldown overlay,
 * glow and debuff sprites. It loads icon names and a cooldown from a definition and raises the
 * frame, icon and glow while pressed. The cooldown layer's fill also gates presses: DisableButton
 * sets it to 1 or 0, and a press is refused while it is above zero. The shown subclasses call the
 * base OnPress first and act on release.
 */
using UnityEngine;

public class InGameSlotButton : MonoBehaviour {	

    public HutongGames.PlayMaker.Actions.InGameSlotControl slotControl;
    /// <summary>
    /// buttonIndex and coolDownTimerIndex are what the subclasses pass to the slot control to name
    /// this slot.
    /// </summary>
    public int buttonIndex;
    public int coolDownTimerIndex;
    public float coolDownTime = 0f;
    
    /// <summary>
    /// Raised with buttonIndex each time DisableButton(false) enables the button.
    /// </summary>
    public event GameDelegate.IntegerDelegate readyHandler;
    
    protected float maxCDTime = 0f;
    protected bool disabled = false;
    
    /// <summary>
    /// True while a press has raised the button, so the lowering step runs once per raise.
    /// </summary>
    private bool isPop = false;
    public bool isEmpty = false;
    protected string originalText;
    
    [SerializeField]
    protected UISprite icon;
	[SerializeField]
    protected TweenColor iconTweenColor;
    [SerializeField]
    protected UISprite buttonFrame;
    [SerializeField]
    protected UISprite debuffIcon;
    [SerializeField]
    protected TweenAlpha debuffTweenAlpha;
    [SerializeField]
    protected UISprite glowBG;
    [SerializeField]
    protected TweenAlpha glowTweenAlpha;
    [SerializeField]
    protected UISprite coolDownLayer;
    
    [SerializeField]
    protected float IconPopOffsetY = 100f;
    
    protected string buttonOnImageName = string.Empty;
    protected string buttonOffImageName = string.Empty;
        
    public float MaxCDTime{
        get{return maxCDTime;}
    }
    public bool Disabled{
        get{return disabled;}
        set{disabled = value;}
    }

	// Use this for initialization
	public virtual void Awake () {
        coolDownLayer.fillAmount = 0f;
	}

	public virtual void DisableButton(bool disable){
        disabled = disable;
        
        // Disabling fills the cooldown overlay, which also blocks presses in OnPress until the
        // fill drops back to zero.
        if(disable){
            coolDownLayer.fillAmount = 1f;
        }else{
            coolDownLayer.fillAmount = 0f;
            if(readyHandler != null){
                readyHandler(buttonIndex);
            }
        }
	}
    
    public void PlayReadyEffect(bool trigger){
		// glowBG is set before the null check, so a button with no glow tween still shows or hides
		// its glow.
		glowBG.enabled = trigger;

        if(glowTweenAlpha == null){
            return;
        }
        
        // The ready state fades the glow in and brightens the icon from 0.7 grey to white. The
        // not-ready state runs both the other way.
        if(trigger){
            glowTweenAlpha.from = 0f;
            glowTweenAlpha.to = 1f;
            iconTweenColor.from = new Color(0.7f, 0.7f, 0.7f);
            iconTweenColor.to = new Color(1f, 1f, 1f);
        }else{
            glowTweenAlpha.from = 1f;
            glowTweenAlpha.to = 0f;
            iconTweenColor.from = new Color(1f, 1f, 1f);
            iconTweenColor.to = new Color(0.7f, 0.7f, 0.7f);
        }
		
        // Resetting before enabling restarts each tween from its new from value.
        glowTweenAlpha.ResetToBeginning();
        iconTweenColor.ResetToBeginning();
		
        glowTweenAlpha.enabled = true;
        iconTweenColor.enabled = true;		
	}
    
    public void EndReadyEffect(){
        glowTweenAlpha.enabled = false;
        glowBG.enabled = false;
	}
    
    public void PlayDebuffEffect(bool trigger){
        debuffIcon.enabled = trigger;
        // The fade restarts on every call and runs only while the debuff icon is shown.
        debuffTweenAlpha.ResetToBeginning();
        debuffTweenAlpha.enabled = trigger;
	}
    
	public virtual void LockButton(){
        HideIcon();
        gameObject.SetActive(false);
	}

    public virtual void EmptyButton(){
        HideIcon();
        glowBG.alpha = 0f;
        // Marks the slot as empty, so OnPress and the subclasses' trigger methods ignore it.
        isEmpty = true;
	}
    
	public virtual void SetupButton(Definition def, BaseData baseData) { 
        // Nothing changes unless both the definition and the data are given.
        if(def != null && baseData != null){
            if(def.AttributeMap.ContainsKey("icon")){
                // For an icon "fire" this gives "fire_a" and "fire_off", or "t_fire" and
                // "t_fire_off" on the Tablet01 layout.
                buttonOnImageName = def.GetAttributeValue("icon") +"_a";
                buttonOffImageName = def.GetAttributeValue("icon") +"_off";
                
                if(Manager.UserProfileManager.LayoutSetting == UILayout.Tablet01){
                    buttonOnImageName = "t_"+def.GetAttributeValue("icon");
                    buttonOffImageName = "t_"+def.GetAttributeValue("icon") +"_off";
                }
                
                icon.spriteName = buttonOnImageName;
                // The cooldown overlay uses the same sprite as the icon.
                coolDownLayer.spriteName = icon.spriteName;
            }
            
            if(def.AttributeMap.ContainsKey("coolDownTime")){
                // A missing "coolDownTime" means no cooldown. The value is parsed with invariant
                // culture.
                maxCDTime = float.Parse((string)def.AttributeMap["coolDownTime"], System.Globalization.CultureInfo.InvariantCulture);
            }else{
                maxCDTime = 0f;
            }
            
            // The base UpdateCoolDownLayer divides by coolDownTime, which starts here at the
            // button's own cooldown. Subclasses divide by maxCDTime instead.
            coolDownTime = maxCDTime;
        }
    }
 
    protected virtual void HideIcon(){
        icon.enabled = false;
        coolDownLayer.enabled = false;
        // Clearing maxCDTime leaves a hidden slot with no cooldown.
        maxCDTime = 0f;
    }
    
    public virtual void UpdateCoolDownLayer(float timerValue){
        coolDownLayer.fillAmount = timerValue / coolDownTime;
    }
    
    private void onStartDrag(){
        if(!isPop){
            return;
        }
        // The lowering here is skipped on Tablet01, where the press never raised the button.
        isPop = false;
        if(Manager.UserProfileManager.LayoutSetting == UILayout.Tablet01){
            return;
        }
        // Undoes the press's raise by moving the frame, icon and glow down by IconPopOffsetY. A
        // later release then finds isPop false and does not lower them again.
        Vector3 newPosition = buttonFrame.cachedTransform.localPosition;
        newPosition.y -= IconPopOffsetY;
        buttonFrame.cachedTransform.localPosition = newPosition;
        
        newPosition = icon.cachedTransform.localPosition;
        newPosition.y -= IconPopOffsetY;
        icon.cachedTransform.localPosition = newPosition;  
        
        newPosition = glowBG.cachedTransform.localPosition;
        newPosition.y -= IconPopOffsetY;
        glowBG.cachedTransform.localPosition = newPosition;    
    }
    
	public virtual void OnPress(bool isPressed){
		if(isEmpty){
            return;
        }
        
        if(isPressed){            
            // A second press while raised, or any press while the cooldown overlay is filled, is
            // ignored.
            if(isPop || coolDownLayer.fillAmount > 0){
                return;
            }
            isPop = true;

            // The frame, icon and glow rise by IconPopOffsetY (100 by default), except on
            // Tablet01.
            if(Manager.UserProfileManager.LayoutSetting != UILayout.Tablet01){
                Vector3 newPosition = buttonFrame.cachedTransform.localPosition;
                newPosition.y += IconPopOffsetY;
                buttonFrame.cachedTransform.localPosition = newPosition;

                newPosition = icon.cachedTransform.localPosition;
                newPosition.y += IconPopOffsetY;
                icon.cachedTransform.localPosition = newPosition;  
                
                newPosition = glowBG.cachedTransform.localPosition;
                newPosition.y += IconPopOffsetY;
                glowBG.cachedTransform.localPosition = newPosition;                
            }
        }else{           
            // Only a raised button lowers, which keeps the raise and the lowering paired.
            if(!isPop){
                return;
            }
            isPop = false;

            if(Manager.UserProfileManager.LayoutSetting != UILayout.Tablet01){
                Vector3 newPosition = buttonFrame.cachedTransform.localPosition;
                newPosition.y -= IconPopOffsetY;
                buttonFrame.cachedTransform.localPosition = newPosition;
                
                newPosition = icon.cachedTransform.localPosition;
                newPosition.y -= IconPopOffsetY;
                icon.cachedTransform.localPosition = newPosition;  
                
                newPosition = glowBG.cachedTransform.localPosition;
                newPosition.y -= IconPopOffsetY;
                glowBG.cachedTransform.localPosition = newPosition; 
            }
        }
    }
}
