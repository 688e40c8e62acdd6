/*
 * Holds one buff instance: its key id, chance, value fed into the stat sum, length in seconds
 * where zero or less means no expiry, elapsed time, optional effect prefab name and anchor, and
 * whether it only shows an effect; Clone makes a shallow copy.
 */
using UnityEngine;

public class BuffData : System.ICloneable {
    public string id;
    public string name;
    public float chance;
    public float value;
    public float length;
    public float time;
    public string visualEffectName;
    public string visualEffectAnchor;
    public bool effectOnly;
    
    public BuffData() {
    }
    
    public BuffData(BuffData baseData) {
        id = baseData.id;
        name = baseData.name;
        chance = baseData.chance;
        value = baseData.value;
        length = baseData.length;
        time = baseData.time;
        visualEffectName = baseData.visualEffectName;
        visualEffectAnchor = baseData.visualEffectAnchor;
    }

    public object Clone() {
        return MemberwiseClone();
    }
}
