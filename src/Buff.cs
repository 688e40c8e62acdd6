/*
 * Abstract base for timed stat modifiers on a Unit, keyed by BuffData id. Each frame every entry's
 * elapsed time advances, expired entries are removed with their visual effect, and the values of
 * the rest, skipping effect-only ones, are summed into the subclass's UpdateValue. When the last
 * entry expires, Reset restores the subclass's stat and the component removes itself.
 */
using UnityEngine;
using System.Collections.Generic;

public abstract class Buff : MonoBehaviour {
    public Dictionary<string, BuffData> buffs;
    protected Unit kv;
    public Dictionary<string, GameObject> visualEffects;
    
	private int nextBuffIndex = 1;
    public int NextBuffIndex {
    	get { return nextBuffIndex; }
    }
    
    virtual protected void Awake() {
        kv = GetComponent<Unit>();
        
        buffs = new Dictionary<string, BuffData>();
        visualEffects = new Dictionary<string, GameObject>();
    }

    virtual protected void Update()
    {
        float totalValue = 0;
        // Iterates over a copy because RemoveBuff changes buffs inside the loop; the BuffData
        // objects themselves are shared, so the time increments stick.
        Dictionary<string, BuffData> buffsTmp = new Dictionary<string, BuffData>(buffs);
        foreach (KeyValuePair<string, BuffData> item in buffsTmp) {
            item.Value.time += Time.deltaTime;
            // A length of zero or less never expires; with length 5, a time of 5.01 removes the
            // entry.
            if (item.Value.length > 0 && item.Value.time >= item.Value.length) {
                RemoveBuff(item.Value.id);
                // Once empty, the stat is restored and this component removed; returning skips
                // UpdateValue on the removed component.
                if (buffs.Count <= 0) {
                    Reset();
                    Radical.RemoveComponent(gameObject, GetType());
                    return;
                }
            } else {
                if (!item.Value.effectOnly) {
                    totalValue += item.Value.value;
                }
            }
        }
        UpdateValue(totalValue);
    }
    
    virtual public void AddStack(BuffData buff) {
        BuffData tmpBuff = buff;
        // tmpBuff refers to the same object as buff, so a duplicate id such as "slow" becomes
        // "slow007" when nextBuffIndex is 7, and that renamed id is the key added below.
        if (buffs.ContainsKey(buff.id)) {
            tmpBuff.id = tmpBuff.id + nextBuffIndex.ToString("000");
        }
        
        buffs.Add(buff.id, buff);
        nextBuffIndex++;
        Debug.Log ("AddStack " + Time.realtimeSinceStartup);
    }
    
    virtual public void AddBuff(BuffData buff) {
        if (buffs.ContainsKey(buff.id)) {
            // Existing length 10 with time 7 leaves 3 seconds, so a new entry of length 4 replaces
            // it and one of length 2 is dropped; the replacement keeps its own time and its effect
            // is not respawned.
            if (buff.length > (buffs[buff.id].length - buffs[buff.id].time)) {
                buffs[buff.id] = buff;
            }
        } else {
            buffs.Add(buff.id, buff);
            nextBuffIndex++;
            // This sum includes effect-only entries; the next Update recomputes it without them.
            float totalValue = 0;
            Dictionary<string, BuffData> buffsTmp = new Dictionary<string, BuffData>(buffs);
            foreach (KeyValuePair<string, BuffData> item in buffsTmp) {
                totalValue += item.Value.value;
            }
            UpdateValue(totalValue);
                
            // Any exception while placing the effect, such as a body collider that is not a
            // BoxCollider, is caught so the buff stays applied.
            try {
                BoxCollider collider = (BoxCollider)kv.BodyCollider;
                Transform transform = collider.transform;
                if (buff.visualEffectName != null && !buff.visualEffectName.Equals(string.Empty)) {
                    GameObject visualEffect = Instantiate(BuffManager.GetVisualEffect(buff.visualEffectName)) as GameObject;
                    visualEffect.transform.parent = kv.UnitTransform.parent;
                    // "Top" places the effect at the collider's upper edge; any other anchor uses
                    // its center height.
                    float pointY = buff.visualEffectAnchor == "Top" ?
                                    transform.position.y + collider.center.y + collider.size.y / 2 :
                                    transform.position.y + collider.center.y;
                    // Z is one unit below the unit's z but never above -100.
                    visualEffect.transform.position = new Vector3(transform.position.x + collider.center.x, 
                                                                  pointY,
                                                                  Mathf.Min(kv.UnitTransform.position.z - 1, -100));
                    visualEffects.Add(buff.id, visualEffect);
                }
            } catch (System.Exception) {
            }
        }
    }
    
    virtual public void RemoveBuff(string id) {
        buffs.Remove(id);
        RemoveVisualEffects(id);
    }
    
    /// <summary>
    /// Removing the key is harmless when no effect was registered for that id.
    /// </summary>
    public void RemoveVisualEffects(string id) {
        if (visualEffects.ContainsKey(id)) {
            Destroy(visualEffects[id]);
        }
        visualEffects.Remove(id);
    }
    
    abstract protected void Reset();
    public void ForceReset(){
    	Reset();
    }
    
    /// <summary>
    /// Receives the summed value of the active entries; subclasses turn it into their stat.
    /// </summary>
    abstract protected void UpdateValue(float value);
    
    virtual protected void RemoveStack(BuffData buff) {
        buffs.Remove(buff.id);
    }
    
    /// <summary>
    /// Changes the time scale in the shared skeleton data of the named Spine animation, doing
    /// nothing when the name is not found.
    /// </summary>
    virtual protected void SetAnimationTimeScale(string name, float timeValue)
    {
        Spine.Animation anim = kv.CharAnimation.skeleton.Data.FindAnimation(name);
        if (anim != null) {
            anim.TimeScale = timeValue;
        }
    }
}
