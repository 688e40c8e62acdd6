/*
 * Overrides the summonInterval variable of the GameCore state machine with the buff value, and
 * restores the interval read at Awake on Reset. For player-owned units it also toggles a debuff
 * effect on the automatic and manual summon buttons. Awake gathers both kinds of button into one
 * list, picking the manual control object by the current layout setting.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;

public class SummonCoolDownBuff: Buff
{
	protected const string RESOURCE_EFFECT = "Effect/Item/silent/silent_effect";

	double originalCoolDown;
	PlayMakerFSM fsm;
	FsmFloat coolDown;
	Hero unit;
	
	
	protected exSpriteAnimation effectAnimation;
	
	private List<SummonButton> summonButtons;
	  
    protected override void Awake()
    {
        base.Awake();
 
        fsm = GameObject.Find("GameCore").GetComponent<PlayMakerFSM>();
        coolDown = fsm.FsmVariables.GetFsmFloat("summonInterval");
        originalCoolDown = coolDown.Value;
        // Owner checks in AddBuff and Reset read this Hero found in children.
        unit = GetComponentInChildren<Hero>();

        // Get the summon buttons.
        AutoHeroSummonButton[] summonButtonsAuto = GameObject.Find("AutoHeroControl").GetComponentsInChildren<AutoHeroSummonButton>();
        // The layout setting, cast to int, indexes the per-layout summon control object names.
        SummonButton[] summonButtonsManual = GameObject.Find(GlobalConfig.GAMEOBJ_SUMMONCONTROL[(int)Manager.UserProfileManager.LayoutSetting]).GetComponentsInChildren<SummonButton>();
		summonButtons = new List<SummonButton>(summonButtonsAuto);
		summonButtons.AddRange(summonButtonsManual);
    }

    /**
     * @override {@inheritdoc}
     */
    public override void AddBuff(BuffData buff)
    {
        base.AddBuff(buff);
        
        // The effect shows only for a value of exactly -10 or effect-only buffs, and only on the
        // player side.
        if(buff.value == -10f || buff.effectOnly)
        {
            if (unit.UnitOwner == UnitOwner.Player)
            {
                for (int i = 0; i < summonButtons.Count; ++i)
                {
                    summonButtons[i].PlayDebuffEffect(true);
                }
            }
        }

    }

    /**
     * @override {@inheritdoc}
     */
    protected override void Reset()
    {
        fsm.FsmVariables.GetFsmFloat("summonInterval").Value = (float)originalCoolDown;

        // Turns the button effect off on every player-side reset, whether or not it was shown.
        if (unit.UnitOwner == UnitOwner.Player)
        {
            for (int i = 0; i < summonButtons.Count; ++i)
            {
                summonButtons[i].PlayDebuffEffect(false);
            }
        }
    }

    /**
     * @override {@inheritdoc}
     */
    protected override void UpdateValue(float value)
    {
         // Replaces the interval outright rather than scaling the original.
         fsm.FsmVariables.GetFsmFloat("summonInterval").Value = value;
    }
}
