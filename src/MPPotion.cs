/*
 * A potion that restores MP. On contact it is counted into the profile like the other potions.
 * Using it adds the integer affectedValue to the static MPGenerator.PlayerMP, and the use is
 * refused when MP has already reached capacity.
 */
using UnityEngine;
using System.Collections;

public class MPPotion : Item {

    Character hero;
    UnitManager unitManager;
    MPGenerator mpGenerator;
    protected override void Awake() {
        base.Awake();
        unitManager = GameObject.Find("GameCore").GetComponent<UnitManager>();
        mpGenerator = unitManager.gameObject.GetComponent<MPGenerator>();
        hero = unitManager.SummonedHero;
    }

    #region Item Method
    public override void TriggerEffect(Collider collider) {
        Manager.Audio.SoundControl.PlaySFX((int)SoundControl.InGameSFX.PickMP, false);
        AddToUserProfile(1);
        PlayGetItemEffect();
        SentDestoryEvent();
    }

    public override bool TriggerEffect(GameEventType eventType, Hashtable args) {
        // With an event sender, PVE refreshes the tracked hero from UnitManager, while Tournament
        // keeps the one cached in Awake.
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
        if (mpGenerator != null) {
            string attributeKey = "affectedValue";

            // MP is added only while the tracked hero is still the summoned one. Capacity is
            // checked before adding, not after, so the total can pass it: PlayerMP 95 with
            // capacity 100 and affectedValue 20 gives 115.
            if (itemDef != null && itemDef.AttributeMap.ContainsKey(attributeKey) && hero == unitManager.SummonedHero) {
                if (MPGenerator.PlayerMP < mpGenerator.Capacity)
                    MPGenerator.PlayerMP += int.Parse((string)itemDef.AttributeMap[attributeKey]);
                else
                    return false;
            }
        }

        Manager.Audio.SoundControl.PlaySFX((int)SoundControl.InGameSFX.PickMP, false);
        return true;
    }
    #endregion


}
