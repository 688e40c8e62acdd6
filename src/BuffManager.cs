/*
 * Gives units random buffs and removes all of them again. Each buff name is also the name of a
 * Buff component type. A unit has at most one such component per name, and every application
 * passes it its own Clone of the data. Buff effect prefabs are loaded from Resources/Prefabs/Buffs
 * by name and cached in a static dictionary until ReleaseVisualEffectsCache clears it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BuffManager {
	public static Dictionary<string, GameObject> visualEffects = new Dictionary<string, GameObject>();
	public static GameObject GetVisualEffect(string name) { 
		// The cache stores whatever Resources.Load returns, null included, so a prefab name that
		// is not found keeps returning null without a new load until the cache is cleared.
		if(!visualEffects.ContainsKey(name))
			visualEffects.Add(name, Resources.Load("Prefabs/Buffs/"+ name) as GameObject);
		return visualEffects[name];
	}
	public static void PreloadVisualEffects(){
	}
	
	public static void ReleaseVisualEffectsCache(){
		visualEffects.Clear();
	}

	/// <summary>
	/// Adds the buff.
	/// </summary>
	/// <param name='buffData'>
	/// Buff data.
	/// </param>
	/// <param name='target'>
	/// Target.
	/// </param>
	public static void AddBuff(BuffData buffData, Unit target){
		// The roll is uniform in 0..1, so a chance of 0.25 applies the buff about one time in
		// four, and a chance of 0 never applies it.
		float rnd = Random.Range(0, 1f);
		if(rnd < buffData.chance){
			// An existing component of this buff type is reused, and a new one is added only when
			// the unit lacks it.
			Buff buff = target.GetComponent(buffData.name) as Buff;
			if(buff == null)
				buff = target.gameObject.AddComponent(buffData.name) as Buff;
			buff.AddBuff(buffData.Clone() as BuffData);
		}
	}
	
	/// <summary>
	/// Removes all buff.
	/// </summary>
	/// <param name='target'>
	/// Target.
	/// </param>
	public static void RemoveAllBuff(Unit target){
		Buff[] buff = target.GetComponents<Buff>();
		for(int i=0; i<buff.Length; i++)
		{
			ICollection<BuffData> buffDatas = buff[i].buffs.Values;
			// RemoveVisualEffects runs while buffs.Values is being enumerated, so it must not
			// change buffs, or the foreach throws.
			foreach(BuffData data in buffDatas)
			{
				if(buff[i].visualEffects.ContainsKey(data.id))
				{
					buff[i].RemoveVisualEffects(data.id);	
				}
			}
			// The entries are cleared and the component reset before it is removed from the unit.
			buff[i].buffs.Clear();
			buff[i].ForceReset();
			Radical.RemoveComponent(target.gameObject, buff[i].GetType());
		}
		
	}
}
