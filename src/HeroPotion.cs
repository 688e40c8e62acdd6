/*
 * A pickup that heals the hero by a percentage of maximum HP. Contact plays a sound, raises the
 * item-pick event with quantity one and starts the FSM pick sequence. The event overload performs
 * the heal, plays the heal sound and attaches a healing effect to the hero's body collider.
 */
using UnityEngine;
using System.Collections;

public class HeroPotion : Item {
    private UnitManager unitManager;

    private Hero hero;
    protected override void Awake() 
	{
        base.Awake();
        unitManager = GameObject.Find("GameCore").GetComponent<UnitManager>();
        hero = unitManager.SummonedHero;
	}

    public override void TriggerEffect(Collider collider) {
        Manager.Audio.SoundControl.PlaySFX((int)SoundControl.InGameSFX.PickItem, false);
        AddToUserProfile(1);
        PlayGetItemEffect();
        SentDestoryEvent();
	}

	public override bool TriggerEffect(GameEventType eventType, Hashtable args) 
	{
        // In PVE mode the hero is looked up again, because the one cached in Awake may have
        // been replaced. Tournament keeps the cached hero.
        if (args[ItemArgsKey.EventSender] != null) 
		{
            GamePlayMode mode = Manager.UserProfileManager.GetSelectedProfile().GameMode;
            switch (mode) {
                case GamePlayMode.PVE:
                    hero = unitManager.SummonedHero;
                    break;
                case GamePlayMode.Tournament:
                    break;
            }
        }

        // recover hp
        if (hero != null) {
            // Parsed with the invariant culture, so a config value such as 25.5 reads the same on
            // any device locale.
            float affectedValue = float.Parse(itemDef.GetAttributeValue("affectedValue"), System.Globalization.CultureInfo.InvariantCulture);

            // The heal is relative: affectedValue 20 on a hero with MaxHp 500 heals 500 * 20 *
            // 0.01 = 100. A hero at full HP makes the use return false.
            if(hero.MaxHp > hero.Hp)
                hero.HealDamage(hero.MaxHp * affectedValue * 0.01f);
            else
                return false;
		}
        else
            return false;

        // Reached only after a heal. The effect is parented to the body collider's transform, so
        // it follows the hero.
        Manager.Audio.SoundControl.PlaySFX((int)SoundControl.InGameSFX.Heal, false);
        PlaySpecifictHealEffect(RESOURCE_HEALING, hero.BodyCollider);
		return true;
	}
}
