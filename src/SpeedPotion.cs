/*
 * A speed item that does nothing on contact. When used through PlayerPressItem, it gives the
 * summoned hero a SpeedBuff built from affectedKey, affectedValue and affectedDuration.
 */
using UnityEngine;
using System.Collections;

public class SpeedPotion : Item {

    UnitManager unitManager;
    public SpeedPotion() {
    }

    protected override void Awake() {
        base.Awake();
        unitManager = GameObject.Find("GameCore").GetComponent<UnitManager>();
    }

    public override void TriggerEffect(Collider collider) {
        // don't do anything
    }

    /// <summary>
    /// Events other than PlayerPressItem return true without any effect. The attributes are parsed
    /// before the sender check, so malformed values throw even when there is no sender.
    /// </summary>
    public override bool TriggerEffect(GameEventType eventType, Hashtable args) {

        if (eventType == GameEventType.PlayerPressItem) {

            string attributeKey = itemDef.GetAttributeValue("affectedKey");
            float value = float.Parse(itemDef.GetAttributeValue("affectedValue"), System.Globalization.CultureInfo.InvariantCulture);
            float duration = float.Parse(itemDef.GetAttributeValue("affectedDuration"), System.Globalization.CultureInfo.InvariantCulture);

            if (args[ItemArgsKey.EventSender] == null) {
                Debug.Log("sender is null");
                return false;
            }
            else {
                Hero hero = unitManager.SummonedHero;
                BuffData buffData = new BuffData();
                buffData.id = attributeKey;
                buffData.value = value;
                buffData.length = duration;
                // Speed buffs do not stack. If the hero already has a SpeedBuff, the use returns
                // false and the existing buff is left as it is.
                if (hero.GetComponent<SpeedBuff>() == null)
                    AddBuff<SpeedBuff>(hero, buffData);
                else
                    return false;
            }
        }
        return true;
    }
}
