/*
 * An item that, when used with an event sender, gives the summoned hero a SummonCoolDownBuff whose
 * value is affectedValue and whose length is affectedDuration. Contact behaves like the other
 * potions: it plays a sound, raises the pick event with quantity one and hands removal to the FSM.
 */
using UnityEngine;
using System.Collections;

public class SummonCoolDown : Item {
    private Hero hero;
    private UnitManager unitManager;
    public SummonCoolDown() {
    }

    protected override void Awake() {
        base.Awake();
        unitManager = GameObject.Find("GameCore").GetComponent<UnitManager>();
    }
    public override void TriggerEffect(Collider collider) {
        Manager.Audio.SoundControl.PlaySFX((int)SoundControl.InGameSFX.PickItem, false);
        AddToUserProfile(1);
        PlayGetItemEffect();
        SentDestoryEvent();
    }

    public override bool TriggerEffect(GameEventType eventType, Hashtable args) {
        if (args[ItemArgsKey.EventSender] != null) {

            float percentage = float.Parse(itemDef.GetAttributeValue("affectedValue"), System.Globalization.CultureInfo.InvariantCulture);
            float duration = float.Parse(itemDef.GetAttributeValue("affectedDuration"), System.Globalization.CultureInfo.InvariantCulture);

            BuffData buffData = new BuffData();
            buffData.id = "SummonCoolDown";
            buffData.value = percentage;
            buffData.length = duration;

            // The hero is read again on every use instead of being cached in Awake, so in every
            // game mode the buff targets the currently summoned hero.
            hero = unitManager.SummonedHero;

            return addBuff(buffData);
        }
        else
            return false;
    }

    /// <summary>
    /// Unlike SpeedPotion, repeated uses stack: the first adds the component and later ones call
    /// AddStack. It returns false only when no hero is summoned.
    /// </summary>
    private bool addBuff(BuffData buffData) {
        if (hero != null) {
            SummonCoolDownBuff buff = hero.GetComponent<SummonCoolDownBuff>();
            if (buff == null) {
                SummonCoolDownBuff b = hero.gameObject.AddComponent<SummonCoolDownBuff>();
                b.AddBuff(buffData);
            }
            else {
                buff.AddStack(buffData);
            }
        }
        else
            return false;
        return true;
    }
}
