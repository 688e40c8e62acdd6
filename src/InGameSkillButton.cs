/*
 * A skill slot button that reads its skill index and a cooldown from the skill definition,
 * preferring the per-level cooldown. It raises skillActivedHandler with that index when a release
 * makes the slot control throw the skill. Its DisableButton overload lets callers set the cooldown
 * fill directly or keep the current one.
 */
using UnityEngine;
using System;

public class InGameSkillButton : InGameSlotButton, IComparable<InGameSkillButton> {

    public int spIndex;
    public event GameDelegate.IntegerDelegate skillActivedHandler;

    [SerializeField]
    protected UILabel spLabel;

    private Vector3 iconScale;

	public override void DisableButton(bool disable){
		DisableButton(disable, disable ? 1f : 0f);
	}
    
    public void DisableButton(bool disable, float fillDuration){
        // Passing -1 restores the fill saved before the base call, which would otherwise reset it
        // to 1 or 0. Any other value, such as 0.4, becomes the new fill.
        float fillBackup = coolDownLayer.fillAmount;
		base.DisableButton(disable);
        if(fillDuration == -1f){
            coolDownLayer.fillAmount = fillBackup;
        }else{
            coolDownLayer.fillAmount = fillDuration;
        }
	}
    
    public override void EmptyButton(){
        base.EmptyButton();
        spIndex = -1;
    }
    
	public override void SetupButton(Definition spDef, BaseData skillData) {
        base.SetupButton(spDef, skillData);
        if(spDef.AttributeMap.ContainsKey("spIndex")){
            spIndex = int.Parse((string)spDef.AttributeMap["spIndex"]);
        }
     
        if(spDef.AttributeMap.ContainsKey("attackCoolDown")){
            // Level is 1-based, so level 1 reads LevelArray[0]. If the level has no
            // "attackCoolDown", the definition-wide value is used. If the definition lacks the
            // key, the cooldown is 1 second.
            ObjectLevelDefinition ald = (ObjectLevelDefinition) spDef.LevelArray[((SkillData)skillData).Level -1 ];
            string cdAttribute = ald.GetAttributeValue("attackCoolDown");
            if(cdAttribute != null){
                maxCDTime = float.Parse(cdAttribute, System.Globalization.CultureInfo.InvariantCulture);
            }else{
                maxCDTime = float.Parse((string)spDef.AttributeMap["attackCoolDown"], System.Globalization.CultureInfo.InvariantCulture);
            }
        }else{
            maxCDTime = 1f;
        }
        
        spLabel.enabled = false;
		DisableButton(true);
	}
    
    public override void UpdateCoolDownLayer(float timerValue){
        coolDownLayer.fillAmount = timerValue / maxCDTime;
        // The label shows the remaining time rounded to whole seconds.
        spLabel.text = timerValue.ToString("0.");
    }
    
    public void UnLockButton(){
        gameObject.SetActive(true);
    }
    
    public override void OnPress(bool isPressed){
        base.OnPress(isPressed);
        
        if(!isPressed){
            TriggerSkill();
        }
    }

	public void TriggerSkill(){
        if(slotControl != null && !isEmpty){
            bool skillThrown = slotControl.PressedSkillButton(buttonIndex);
            if(skillThrown && skillActivedHandler != null){
                skillActivedHandler(spIndex);
            }
        }  
	}

    public int CompareTo(InGameSkillButton other) {
        return buttonIndex.CompareTo(other.buttonIndex);
    }
}
