using UnityEngine;
using System.Collections;

/// <summary>
/// Name : ArmyRun
/// Description : Increase the user's army's movement Speed (50%)
/// Trigger : UnitSpawn -> add MoveSpeedBuff effect to the spawned unit
/// </summary>
public class ArmyRun : Item
{
    private UnitManager unitManager;
	
	protected override void Awake()
	{
		base.Awake();
		unitManager = GameObject.Find("GameCore").GetComponent<UnitManager>();
	}
	
	public override bool TriggerEffect(GameEventType eventType, Hashtable args)
	{
        if (unitManager == null) return false;
        foreach (string key in args.Keys)
        {
			// got the spawned unit
			if (args[key] is Unit )
			{
				Unit unit = (Unit)args[key] ;
				
				// enhance defender only
				if (unit.UnitOwner == UnitOwner.Player)
				{
					// The raw affectedValue goes to the buff, which decides how it is applied.
					float boost = float.Parse(itemDef.GetAttributeValue("affectedValue"), System.Globalization.CultureInfo.InvariantCulture);
					BuffData data = new BuffData();
					data.id = "MoveSpeedBuffData";
					data.value = boost;
					// A new component per trigger, so a unit passed twice carries two buffs.
					MoveSpeedBuff buff = unit.gameObject.AddComponent<MoveSpeedBuff>();
					buff.AddBuff(data);
				}
			}
        }
        return true;
	} 
}
