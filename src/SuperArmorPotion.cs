/*
 * A potion that makes the hero temporarily invincible. Contact plays a sound, reports one unit to
 * the profile and starts the FSM pick sequence. Use refreshes the hero in PVE, then adds an
 * InvincibleBuff with value 100000, an Invulnerable visual effect anchored at the top, and a
 * length of affectedDuration.
 */
using UnityEngine;
using System.Collections;

public class SuperArmorPotion : Item
{
    private UnitManager unitManager;
    private Hero hero;
    protected override void Awake()
    {
        base.Awake();
        unitManager = GameObject.Find("GameCore").GetComponent<UnitManager>();
        hero = unitManager.SummonedHero;
    }

    public override void TriggerEffect(Collider collider)
    {
        Manager.Audio.SoundControl.PlaySFX((int)SoundControl.InGameSFX.PickItem, false);
        AddToUserProfile(1);
        PlayGetItemEffect();
        SentDestoryEvent();
    }

    public override bool TriggerEffect(GameEventType eventType, Hashtable args) {
        // Tournament keeps the hero cached in Awake; only PVE looks it up again.
        if (args[ItemArgsKey.EventSender] != null)
        {
            GamePlayMode mode = Manager.UserProfileManager.GetSelectedProfile().GameMode;
            switch (mode)
            {
                case GamePlayMode.PVE:
                    hero = unitManager.SummonedHero;
                    break;
                case GamePlayMode.Tournament:
                    break;
            }
        }
        return addBuff();
    }

    private bool addBuff() {
        // The buff neither stacks nor refreshes. A hero that already carries an InvincibleBuff
        // makes the use fail, and so does a missing hero.
        if (hero != null && hero.GetComponent<InvincibleBuff>() == null)
        {
            float duration = float.Parse(itemDef.GetAttributeValue("affectedDuration"), System.Globalization.CultureInfo.InvariantCulture);
            BuffData buffData = new BuffData();
            buffData.id = "Armor";
            buffData.value = 100000;
            buffData.length = duration;
            buffData.visualEffectName = "Invulnerable";
            buffData.visualEffectAnchor = "Top";
            InvincibleBuff buff = hero.gameObject.AddComponent<InvincibleBuff>();
            buff.AddBuff(buffData);
        }
        else
            return false;
        return true;
    }
}
