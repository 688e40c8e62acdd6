/*
 * When used, finds the unit definition whose internal key is the item's affectedValue in the
 * ArmyUnitConfiguration on the Configuration object. It then spawns that unit through UnitManager
 * by the definition's Key.
 */
using UnityEngine;
using System.Collections;

public class SummonCreature : Item {
    private UnitManager unitManager;
    private ArmyUnitConfiguration unitConfig;
    public SummonCreature() {
    }

    protected override void Awake() {
        base.Awake();
        unitManager = GameObject.Find("GameCore").GetComponent<UnitManager>();
        unitConfig = GameObject.Find("Configuration").GetComponent<ArmyUnitConfiguration>();
    }

    public override bool TriggerEffect(GameEventType eventType, Hashtable args) {
        // Returns false only when GameCore had no UnitManager. Otherwise the spawn is reported as
        // done.
        if (unitManager == null)
            return false;

        Debug.Log(name + " trigger Event");
        
        string unitName = itemDef.GetAttributeValue("affectedValue");
        Definition unitDef = unitConfig.GetDefinitionByInternalKey(unitName);

        unitManager.UnitSpawn(unitDef.Key);
        return true;
    }
}
