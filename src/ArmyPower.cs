using UnityEngine;
using System.Collections;

/// <summary>
/// Name : ArmyPower
/// Description : Increase the user's army's power (50%)
/// Trigger : UnitSpawn -> add item's boost to the spawned unit
/// </summary>
public class ArmyPower : Item
{
    private UnitManager unitManager;
	
	protected override void Awake()
	{
		base.Awake();
		unitManager = GameObject.Find("GameCore").GetComponent<UnitManager>();
	}
	
	public override bool TriggerEffect(GameEventType eventType, Hashtable args)
	{
        // Without a UnitManager, nothing is boosted and false is returned.
        if (unitManager == null) return false;
        Debug.Log(GetType() + " trigger Event");
        // Every Unit value in args is considered; other values are skipped.
        foreach (string key in args.Keys)
        {
			// got the spawned unit
			if (args[key] is Unit )
			{
				Unit unit = (Unit)args[key] ;
				
				// enhance defender only
				if (unit.UnitOwner == UnitOwner.Player)
				{
					// affectedValue is a percentage: 50 raises Power 10 to 15.
					float boost = float.Parse(itemDef.GetAttributeValue("affectedValue"), System.Globalization.CultureInfo.InvariantCulture);
					
					// change Melee - Unit ATK
					MeleeAttack melee = unit.GetComponent<MeleeAttack>();
					// Each trigger compounds on the current Power: 10, 15, then 22.5.
					if (melee != null) melee.Power += melee.Power*boost*0.01f;
						
					// change Ranged - Unit ATK
					RangedAttack ranged = unit.GetComponent<RangedAttack>();
					if (ranged != null) ranged.Power += ranged.Power*boost*0.01f;
					
					// change Healing - Unit ATK
					HealingSpell healing = unit.GetComponent<HealingSpell>();
					if (healing != null) healing.Power += healing.Power*boost*0.01f;

					// change PowerAttack power
					PowerAttack powerAttack = unit.GetComponent<PowerAttack>();
					if (powerAttack != null) powerAttack.Power += powerAttack.Power * boost * 0.01f;
				}
			}
        }
        return true;
	} 
}
