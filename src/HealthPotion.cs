using UnityEngine;
using System.Collections;

/// <summary>
/// Name : HealthPotion
/// Description : Healing the units of User army (using)
/// Trigger : UnitSpawn -> Add maxHP of entirely user army
/// </summary>
public class HealthPotion : Item , ISlotItem 
{
	public override bool TriggerEffect(GameEventType eventType, Hashtable args)
	{
        Debug.Log(GetType() + " trigger Event");
        foreach (string key in args.Keys)
        {
			// got the spawned unit
			if (args[key] is Unit )
			{
				Unit unit = (Unit)args[key] ;
					
				// enhance defender only
				if (unit.UnitOwner == UnitOwner.Player)
				{
					// instantiate BuffData
					float boost = float.Parse(itemDef.GetAttributeValue("affectedValue"), System.Globalization.CultureInfo.InvariantCulture);
					BuffData data = new BuffData();
					data.id = "MaxHpData";
					data.value = boost;
					
					// add MaxHpBuff effect
					MaxHpBuff buff = unit.gameObject.AddComponent<MaxHpBuff>();
					buff.AddBuff(data);
					
					// healing after increase hp range
					unit.HealDamage(boost);
				}
			}
        }
        return true;
	}
}
