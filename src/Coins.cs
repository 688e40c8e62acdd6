/*
 * Coin item that credits coins to the player both when picked up in play and when used from the
 * inventory. On pickup the configured amount is scaled by the current level's bonus rate and added
 * to the run total and the profile; on use the unscaled amount goes only to the profile. Both
 * paths then play the pickup effect and send the destroy event.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Name : Coins
/// Description : Increase the quantity of Coins CoinConsumption
/// Trigger : UnitDamage -> Can damage the job site
/// </summary>
public class Coins : Item 
{
    private ItemManager itemMgr;

    /// <summary>
    /// Stays 1 unless the current level defines bonusRate, so coin amounts are unchanged by
    /// default.
    /// </summary>
    private float bonusRate = 1f;

	protected override void Awake()
	{
		base.Awake();
        itemMgr = GameObject.Find("GameCore").GetComponent<ItemManager>();
        // Overwrites whatever itemDef held after base.Awake with the Coins definition.
        itemDef = ConfigGroup.ItemConfig.GetDefinitionByInternalKey("Coins");

		// Level 0 skips the level lookup and keeps bonusRate at 1.
		if(LevelManager.CurrentLevel != 0){
	        LevelDefinition levelDef = ConfigGroup.LevelConfig.GetLevel(LevelManager.CurrentLevel);
	        if(levelDef.LevelSetting.ContainsKey("bonusRate")){      	
	        	bonusRate = float.Parse(levelDef.LevelSetting["bonusRate"], System.Globalization.CultureInfo.InvariantCulture);        	
	        }
		}
	}

    /// <summary>
    /// Collect Item
    /// </summary>
    public override void TriggerEffect(Collider collider)
    {
        int value = int.Parse(itemDef.GetAttributeValue("affectedValue"));
        // The cast truncates, so 15 coins at a bonus rate of 1.5 gives 22.
        affectedValue = (int)(value * bonusRate);
        itemMgr.CollectedCoin += (int)affectedValue;
        AddToUserProfile((int)affectedValue);

        PlayGetItemEffect();
        SentDestoryEvent();
    }

    // only when using item
    public override bool TriggerEffect(GameEventType eventType, Hashtable args)
    {
    	AddToUserProfile(int.Parse(itemDef.GetAttributeValue("affectedValue")));
        
        PlayGetItemEffect();
        SentDestoryEvent();
        return true; 
    }
    
    /// <summary>
    /// Play item sfx
    /// </summary>
    public override void PlaySfx()
    {
        Manager.Audio.SoundControl.PlaySFX(3, false);
    }
}
