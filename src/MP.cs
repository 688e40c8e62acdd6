/*
 * A pickup that adds its integer affectedValue directly to the static MPGenerator.PlayerMP on
 * contact, then plays its pick effect and hands its removal to the FSM.
 */
using UnityEngine;

public class MP : Item {

	public MP() {
	}

    public override void TriggerEffect(Collider collider) {
        MPGenerator mpGenerator = GameObject.Find("GameCore").GetComponent<MPGenerator>();

        if (mpGenerator != null) {
            string attributeKey = "affectedValue";

            // MP is added only when GameCore has an MPGenerator and a definition with
            // affectedValue exists. The item is consumed either way.
            if (itemDef != null && itemDef.AttributeMap.ContainsKey(attributeKey))
                MPGenerator.PlayerMP += int.Parse((string)itemDef.AttributeMap[attributeKey]);
        }

        PlayGetItemEffect();
        SentDestoryEvent();
    }

    public override void PlaySfx() {
        Manager.Audio.SoundControl.PlaySFX((int)SoundControl.InGameSFX.PickMP, false);
    }
}
