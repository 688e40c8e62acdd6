/*
 * When used, parses affectedValue from the definition and sets it as DropItemsManager.BonusRound.
 * If GameCore has no DropItemsManager, the use returns false and nothing changes.
 */
using UnityEngine;
using System.Collections;

public class LuckyPotion : Item {

    private DropItemsManager dropItemManager;
	
	public LuckyPotion() {
    }

    protected override void Awake() {
        base.Awake();
        dropItemManager = GameObject.Find("GameCore").GetComponent<DropItemsManager>();
    }

    public override bool TriggerEffect(GameEventType eventType, Hashtable args) {

        if (dropItemManager == null)
            return false;

        Debug.Log(this.GetType() + " trigger Event");
        affectedValue = float.Parse((string)ItemDef.AttributeMap["affectedValue"], System.Globalization.CultureInfo.InvariantCulture);
        dropItemManager.BonusRound = affectedValue;
        return true;
    }
}
