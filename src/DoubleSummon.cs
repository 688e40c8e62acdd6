using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Name : DoubleSummon
/// Description : Summon double unit (summon skill)
/// Trigger : UnitSpawn -> trigger spawning 1 more unit
/// </summary>
public class DoubleSummon : Item 
{
    private UnitManager unitManager;
    
    // To prevet clone unit summon more clones
    private bool isSummonClone;

	protected override void Awake()
	{
		base.Awake();
		unitManager = GameObject.Find("GameCore").GetComponent<UnitManager>();
	}
	
	public override bool TriggerEffect(GameEventType eventType, Hashtable args)
	{
        // While clones spawn, further triggers return false so clone spawns cannot start more
        // clones.
        if (unitManager == null || isSummonClone) return false;
        
        // To get unit spawn def.
        Character forCheckType = (Character)args["Character"];
        Definition unitDef = (Definition)args["UnitDef"];
        
        // Trigger only defener-summoned units. (item's effect only for defender.) 
		if (forCheckType.UnitOwner == UnitOwner.Player)
		{
	        Debug.Log(GetType() + " trigger Event");
	        affectedValue = float.Parse(itemDef.GetAttributeValue("affectedValue"), System.Globalization.CultureInfo.InvariantCulture);

            // Check whether the unit is SummonUnit
            string unitType = unitDef.GetAttributeValue("unitType");

            // Compared by enum name, so the config string must read exactly SummonUnit.
            if (unitType.Equals(Enum.GetName(typeof(UnitType), UnitType.SummonUnit))
                && unitManager.UnitCounter.IsValidSpwan(unitDef.Key))
            {
                // Handle Code for clone unit
                isSummonClone = true;
                StopCoroutine("UnitSpawn");
                StartCoroutine(UnitSpawn(unitDef));
            }
		}
        
        
        return true;
	}

    /// <summary>
    /// Executing spawn a monster
    /// </summary>
    /// <param name="unitDef">Unit Defenition</param>
    /// <returns></returns>
    private IEnumerator UnitSpawn(Definition unitDef)
    {
        // affectedValue is the clone count; a fraction rounds up, so 1.5 spawns 2.
        for (int i = 0; i < affectedValue; ++i)
        {
			// The first clone appears one second after the original, then one per second.
			yield return new WaitForSeconds(1f); // add 1 second delay for the clone unit spawning
			unitManager.UnitSpawn(unitDef.Key);

			// spend special skill fee to get player MP
			if (unitDef.AttributeMap.ContainsKey("requireMP"))
            {
                // Each clone adds its requireMP to PlayerMP: two clones of a 30 MP unit add 60.
                MPGenerator.PlayerMP += float.Parse((string)unitDef.AttributeMap["requireMP"], System.Globalization.CultureInfo.InvariantCulture);
            }
        }

        // To prevet clone unit summon more clones
        isSummonClone = false;
    }
}
