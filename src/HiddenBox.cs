/*
 * A hidden pickup whose profile reward depends on its configured itemType.
 */
using System;
using UnityEngine;
using System.Collections;

public class HiddenBox : Item {

    public override void TriggerEffect(Collider collider) {

        // Currency boxes credit affectedValue units, so affectedValue 50 credits 50, and any other
        // type credits one. Enum.Parse throws if itemType names no ItemType member. The event
        // overload always credits affectedValue.
        if ((ItemType)Enum.Parse(typeof(ItemType), (string)itemDef.AttributeMap["itemType"]) == ItemType.Currency) {
            affectedValue = int.Parse(itemDef.GetAttributeValue("affectedValue"));
            AddToUserProfile((int)affectedValue);
        }
        else
            AddToUserProfile(1);

        PlayGetItemEffect();
		SentDestoryEvent();
    }

    public override bool TriggerEffect(GameEventType eventType, Hashtable args) {
        AddToUserProfile(int.Parse(itemDef.GetAttributeValue("affectedValue")));
        PlayGetItemEffect();
        SentDestoryEvent();
        return true;
    }

	public override void PlaySfx() {
		Manager.Audio.SoundControl.PlaySFX((int)SoundControl.InGameSFX.PickItem, false);
	}
}
