/*
 * Drives the "freezeSkill" boolean of the PlayMaker FSM on the GameCore object: a nonzero summed
 * buff value sets it, zero clears it, and Reset restores the value captured at Awake. For
 * player-owned characters it also toggles the debuff effect on each SkillButton under the skill
 * control object for the current layout.
 */
using UnityEngine;
using HutongGames.PlayMaker;

using System.Collections.Generic;

public class FreezeSkillBuff : Buff {
	protected const string RESOURCE_EFFECT = "Effect/Item/curse/curse_effect";
       
	private Hero hero;
	private bool originalFreezeSkill;
	private PlayMakerFSM fsm;
	private FsmBool freezeSkill;
    protected exSpriteAnimation effectAnimation;
    
    private List<SkillButton> skillButtons;

	// Use this for initialization
	protected override void Awake () {
		base.Awake();
		
		fsm = GameObject.Find("GameCore").GetComponent<PlayMakerFSM>();
		freezeSkill = fsm.FsmVariables.GetFsmBool("freezeSkill");
		originalFreezeSkill = freezeSkill.Value;
		
		// The skill control object is chosen by the user's layout setting, so only that layout's
		// buttons are collected.
		SkillButton[] skillSet = GameObject.Find(GlobalConfig.GAMEOBJ_SKILLCONTROL[(int)Manager.UserProfileManager.LayoutSetting]).GetComponentsInChildren<SkillButton>();
		skillButtons = new List<SkillButton>(skillSet);
	}
	
	public override void AddBuff (BuffData buff)
	{
		base.AddBuff (buff);
		
		// A failure while showing the effect is logged as a warning and leaves the buff added
		// above in place.
		try {
			if (GetComponent<Character>().UnitOwner == UnitOwner.Player) {
				for (int i = 0; i < skillButtons.Count; i++) {
					skillButtons[i].PlayDebuffEffect(true);
				}
			}
		}
		catch (System.Exception ex) {
			Debug.LogWarning("FreezeSkillBuff AddBuff " + ex.Message);
		}
	}

	protected override void Reset () {
	    fsm.FsmVariables.GetFsmBool("freezeSkill").Value = originalFreezeSkill;
	    
	    if (GetComponent<Character>().UnitOwner == UnitOwner.Player) {
			for (int i = 0; i < skillButtons.Count; i++) {
				skillButtons[i].PlayDebuffEffect(false);
			}
		}
		
		Debug.Log ("Reset " + Time.realtimeSinceStartup);
	}
	
	protected override void UpdateValue (float value)
    {
		if (value == 0.0f) {
		    fsm.FsmVariables.GetFsmBool("freezeSkill").Value = false;
		} else {
		    fsm.FsmVariables.GetFsmBool("freezeSkill").Value = true;
		}
    }
}
