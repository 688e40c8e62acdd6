using UnityEngine;
using System.Collections;

/// <summary>
/// Name : FighterPotion
/// Description : Healing the user's army HP (20%)
/// Trigger : UnitSummonClick -> add HP to all units
/// </summary>
public class FighterPotion : Item
{
	private UnitManager unitManager;
	private Character hero;
	
	protected override void Awake()
	{
		base.Awake();
		unitManager = GameObject.Find("GameCore").GetComponent<UnitManager>();
		hero = unitManager.SummonedHero;
	}

    /// <summary>
    /// Collect Item
    /// </summary>
    public override void TriggerEffect(Collider collider)
    {
        Manager.Audio.SoundControl.PlaySFX(7, false);
        AddToUserProfile(1);

        PlayGetItemEffect();
        SentDestoryEvent();
    }

    // only when using item
    public override bool TriggerEffect(GameEventType eventType, Hashtable args)
    {
		if (unitManager == null) return false;
		
		// With a sender in adventure mode, the hero is re-read because the summoned hero may have
		// changed since Awake.
		if (args[ItemArgsKey.EventSender] != null) {
			// In adventure mode, current hero should be SummonedHero
			if (Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVE){
				hero = unitManager.SummonedHero;
			}
		}
		
		float healingRate = 0f;
		healingRate = float.Parse(itemDef.GetAttributeValue("affectedValue"), System.Globalization.CultureInfo.InvariantCulture);

        foreach (Character c in unitManager.UnitCounter.PlayerSpawnList.Values)
		{
			// affectedValue is a percentage of MaxHp: 20 on MaxHp 500 heals 100.
			c.HealDamage(c.MaxHp * healingRate * 0.01f);
		}
       
        Manager.Audio.SoundControl.PlaySFX(7, false);

        // The effect plays on the hero's body collider, so it plays only when a hero is set.
        if (hero != null)
            PlaySpecifictHealEffect(RESOURCE_HEALING, hero.BodyCollider);

        return true;
    }
}
