using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Name : FreezeMP
/// Description : Freeze the user MP acquainting skill
/// Trigger : UnitSummonClick -> freeze cost of summon
/// </summary>
public class FreezeMP : Item
{
    private Hero hero;
    private UnitManager unitManager;

	protected override void Awake()
	{
		base.Awake();
        unitManager = GameObject.Find("GameCore").GetComponent<UnitManager>();
	}

    /// <summary>
    /// Collect Item
    /// </summary>
    public override void TriggerEffect(Collider collider)
    {
        Manager.Audio.SoundControl.PlaySFX(6, false);
        AddToUserProfile(1);

        PlayGetItemEffect();
        SentDestoryEvent();
    }

    // only when using item
    public override bool TriggerEffect(GameEventType eventType, Hashtable args)
    { 
    	Debug.Log("FreezeMP trigger");
        // Read on every use, not at Awake, so a hero summoned later is found.
        hero = unitManager.SummonedHero;
        // Returns false when no hero is summoned.
        return addBuff();
    }

    /// <summary>
    /// Add MPBuff or Stack to existing MPBuff
    /// </summary>
    /// <returns></returns>
    private bool addBuff()
    {
        // add MPBuff to user unit
        if (hero != null)
        {
        	// Both attributes must parse as numbers.
        	float affectedValue = float.Parse(itemDef.GetAttributeValue("affectedValue"), System.Globalization.CultureInfo.InvariantCulture);
        	float duration = float.Parse(itemDef.GetAttributeValue("affectedDuration"), System.Globalization.CultureInfo.InvariantCulture);
        	
        	// to get appropriate buff.
            BuffData data= new BuffData();
            data.id="MP";
          	data.value =  affectedValue; 
            // length carries the affectedDuration.
            data.length = duration;
            
            // get existing Buff
            MPBuff buff = hero.GetComponent<MPBuff>();
            
            // if not exist , make new buff
            if (buff == null) {
                MPBuff nbuff =  hero.gameObject.AddComponent<MPBuff>();
            	nbuff.AddBuff(data);
            }
            else {
            	// append new buff to exist buff
            	buff.AddStack(data);
            }
        }
        else
        {
            return false;
        }
        return true;
    }
}
