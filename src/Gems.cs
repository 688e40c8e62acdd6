using UnityEngine;
using System.Collections;

/// <summary>
/// Name : Gems
/// Description : Increase the quantity of Gems GemConsumption
/// Trigger : UnitDamage -> Can damage the job site
/// </summary>
public class Gems : Item
{
    private ItemManager itemMgr;
	
	protected override void Awake()
	{
		base.Awake();
		itemMgr = GameObject.Find("GameCore").GetComponent<ItemManager>();
        // Replaces whatever definition base.Awake assigned with the "Gems" entry.
        itemDef = ConfigGroup.ItemConfig.GetDefinitionByInternalKey("Gems");
	}

    /// <summary>
    /// Collect Item
    /// </summary>
    public override void TriggerEffect(Collider collider)
    {
        int value = int.Parse(itemDef.GetAttributeValue("affectedValue"));
        affectedValue = value;
        // No bonus rate for gems: the configured value goes to both CollectedGem and the profile.
        itemMgr.CollectedGem += (int)affectedValue;
        AddToUserProfile((int)affectedValue);
        
        PlayGetItemEffect();
        SentDestoryEvent();
    }

    // only when using item
    public override bool TriggerEffect(GameEventType eventType, Hashtable args)
    {
    	// Using the item credits the profile only, not CollectedGem.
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
