/*
 * A summon button variant whose setup uses the unit definition's "assiIcon" attribute for its
 * images and its "requireMP" value for the MP label. A click passes its summon and cooldown
 * indices to summonControl. Locking hides and deactivates the button, and also turns off its tint
 * tween, stick images and backgrounds.
 */
using UnityEngine;

public class AutoHeroSummonButton : SummonButton {

    [SerializeField]
    private UISprite bg;

    [SerializeField]
    private UISprite[] stickImage;

    private float coolDownTimerLimit = 0f;
    private float coolDownTimer = 0f;

    private TweenColor tweenBGColor;

    public TweenColor TweenBGColor{
        set{ tweenBGColor = value;}
        get{ return tweenBGColor;}
    }

    public float CoolDownTimerLimit{
        get{ return coolDownTimerLimit;}
        set{ coolDownTimerLimit = value;}
    }

	public override void Awake () {
        base.Awake();
	}

    public override void LockButton(){
        HideIcon();
        gameObject.SetActive(false);

        if(tweenBGColor != null){
            tweenBGColor.enabled = false;            
        }
        for(int i = 0; i < stickImage.Length; i++){
            stickImage[i].enabled = false;
        }
        
        bg.enabled = false;
        glowBG.enabled = false;
    }

    public override void SetupButton(Definition unitDef){
        if(mpLabel != null && unitDef.AttributeMap["requireMP"] != null){
            mpLabel.text = unitDef.GetAttributeValue("requireMP");
        }
        
        // The same icon name serves as both the on and the off image, so this button looks the
        // same in either state.
        buttonOnImageName = unitDef.GetAttributeValue("assiIcon");
        buttonOffImageName = unitDef.GetAttributeValue("assiIcon");
    }

    public void OnClick(){
        if(enabled && summonControl != null){
            GameObject unit = summonControl.PressedSummonButton(summonIndex, coolDownTimerIndex);
            // A null unit means no summon happened, so the ready effect keeps playing.
            if(unit != null){
                PlayReadyEffect(false);
            }
        }
    }  
    
    public void CoolDownButton(object sender){
        coolDownTimer = coolDownTimerLimit;
    }

    public override void DisableButton(bool disable){
        base.DisableButton(disable);
    }
}
