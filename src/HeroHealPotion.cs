/*
 * A pickup that restores a flat amount of hero HP. Touching it plays a pickup sound, raises the
 * item-pick event with quantity one, and hands its removal to the FSM. Using it later through the
 * event overload heals the hero by affectedValue and attaches a healing effect to the hero's body
 * collider.
 */
using UnityEngine;
using System.Collections;

public class HeroHealPotion : Item {
    private UnitManager unitManager;

    private Hero hero;
    protected override void Awake() 
	{
        base.Awake();
        unitManager = GameObject.Find("GameCore").GetComponent<UnitManager>();
        hero = unitManager.SummonedHero;
	}

    /// <summary>
    /// Reached through Item's trigger callbacks on hero contact. SentDestoryEvent disables the
    /// collider, so further stay callbacks stop re-adding the item.
    /// </summary>
    public override void TriggerEffect(Collider collider) {
        Manager.Audio.SoundControl.PlaySFX((int)SoundControl.InGameSFX.PickItem, false);
        AddToUserProfile(1);
        PlayGetItemEffect();
        SentDestoryEvent();
	}

	public override bool TriggerEffect(GameEventType eventType, Hashtable args) 
	{
        // With an event sender, PVE re-reads the summoned hero from UnitManager rather than
        // trusting the Awake value, while Tournament keeps the cached hero.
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
            float affectedValue = float.Parse(itemDef.GetAttributeValue("affectedValue"), System.Globalization.CultureInfo.InvariantCulture);

            // A hero already at full HP makes the use return false, so no sound or effect plays.
            // The amount is absolute: affectedValue 30 heals 30 HP.
            if(hero.MaxHp > hero.Hp)
                hero.HealDamage(affectedValue);
            else
                return false;
		}
        else
            return false;

        Manager.Audio.SoundControl.PlaySFX((int)SoundControl.InGameSFX.Heal, false);
        PlaySpecifictHealEffect(RESOURCE_HEALING, hero.BodyCollider);
		return true;
	}
}
