/*
 * Turns an action's definition node into the stats and buff list of an existing PlayerAction, and
 * keeps a cached list of rank definitions. SetupActionConfig takes the actions node either from
 * the base definition or from one level entry and reads its numbers. It then hands the action's
 * current buffs and the node to RetrieveBuffData, which merges in the buffs the node defines.
 * Failures inside action setup are logged as warnings and leave whatever was already assigned.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using System.Globalization;
using UnityEngine;

public class BaseConfiuration : Configuration
{
	private List<Definition> gachaList;
		
	/// <summary>
	/// Built on first access from definitions that have a child object named RankValue, then
	/// cached; later changes to the parsed data do not show up here.
	/// </summary>
	public List<Definition> GachaList
	{
		get
		{
			if (gachaList == null)
			{
				Dictionary<string, string> keyMap = new Dictionary<string, string>();
				keyMap.Add(KEY_CHECK_OBJECT, KEY_RANK_VALUE);
				gachaList = UtilsExtensions.ArrayToList<Definition>(filterByAttributeMap(keyMap));
			}
			
			return gachaList; 
		}	
	}
	
	protected void SetupActionConfig(PlayerAction action, Definition unitDef, string actionDefKey, string actionDefIndex)
	{		
	    // Level -1 selects the base actions node.
	    SetupActionConfig(action, unitDef, actionDefKey, actionDefIndex, -1);
	}
	
    protected void SetupActionConfig(PlayerAction action, Definition unitDef, string actionDefKey, string actionDefIndex, 
		int level)
	{
		try
		{		
			if (action == null)
			{				
				return;
			}
		        
			// use current PlayerAction instead of new instantiate one, keep the old buff for later use.
			PlayerAction playerAction = action;
			// The action object is reused, so its target is cleared before it is reconfigured.
			playerAction.ClearTarget();
			
			Definition actionsDef = (Definition) unitDef.ChildObjectMap["actions"];	
			
			// level is 1-based: level 2 reads LevelArray[1].
			if (level != -1)
			{

				actionsDef = (Definition) 
					((ObjectLevelDefinition) unitDef.LevelArray[level - 1]).ChildObjectMap["actions"];	
			
			}
			
			// Path is actions, then the group key such as melee or spell, then the index key; a
			// missing step yields a null Definition, the next member access throws, and the catch
			// below logs it.
			Definition actionDef = (Definition) ((Definition) actionsDef.ChildObjectMap[actionDefKey]).ChildObjectMap[actionDefIndex];
		    
			// power, criticalRate and interval are required; attackRatio and maxDamageTarget
			// change only when present.
			playerAction.Power = float.Parse(actionDef.GetAttributeValue("power"), CultureInfo.InvariantCulture);
		    
			playerAction.CriticalRate = float.Parse(actionDef.GetAttributeValue("criticalRate"), CultureInfo.InvariantCulture);
		    
			playerAction.interval = float.Parse(actionDef.GetAttributeValue("interval"), CultureInfo.InvariantCulture);
		    
			if (actionDef.AttributeMap.ContainsKey("attackRatio"))
			{
		        playerAction.AttackRatio = float.Parse(actionDef.GetAttributeValue("attackRatio"), CultureInfo.InvariantCulture);
		    }
		    
			if (actionDef.AttributeMap.ContainsKey("maxDamageTarget"))
			{
		        // Parsed with the current culture, unlike the float values above.
		        playerAction.MaxDamageTarget = int.Parse(actionDef.GetAttributeValue("maxDamageTarget"));
		    }
		    
			playerAction.BuffDataList = RetrieveBuffData(unitDef.Key, playerAction.BuffDataList, actionDef);
		}
		catch(Exception e)
		{						
			Debug.LogWarning("Setup action config exception : " + e.Message);
		}
    }
	
	protected List<BuffData> RetrieveBuffData(string unitKey, List<BuffData> existsBuffDataList, Definition actionDef)
	{
		List<BuffData> buffDatas = new List<BuffData>();
		
		//merge buff (replace old buff with the same name)
		Dictionary<string, BuffData> mergeBuff = new Dictionary<string, BuffData>();
		// Names in the existing list must be unique, because Dictionary.Add throws on a repeated
		// key.
		if (existsBuffDataList != null)
		{
			foreach (BuffData data in existsBuffDataList)
			{
				mergeBuff.Add(data.name, data);
			}
		}
		
		
		// Without child nodes, the current buffs come back unchanged as a new list.
		if (actionDef.ChildObjectMap == null || actionDef.ChildObjectMap.Count == 0)
        {
            buffDatas = new List<BuffData>(mergeBuff.Values);
            return buffDatas;
        }
		
		// merge or create new buff
		Definition buffsDef = (Definition) actionDef.ChildObjectMap["buffs"];	
		// A non-empty child map must contain "buffs"; each child of it is one buff kind, and kinds
		// other than the four in the switch add nothing.
		Hashtable buffsChildObjectMap = buffsDef.ChildObjectMap;
		foreach (string buffKey in buffsChildObjectMap.Keys)
		{					
			// retrieve buff base data
			Definition singleBuffDef = (Definition) buffsChildObjectMap[buffKey];
			// duration and chance are required; the effect name defaults to empty and the anchor
			// to "Center".
			float duration = float.Parse(singleBuffDef.GetAttributeValue("duration"), CultureInfo.InvariantCulture);				
			float chance = float.Parse(singleBuffDef.GetAttributeValue("chance"), CultureInfo.InvariantCulture);				
			string effect = string.Empty;
			if (singleBuffDef.AttributeMap.ContainsKey("visualEffectName"))
			{
				effect = singleBuffDef.GetAttributeValue("visualEffectName");
			}
			string anchor = (singleBuffDef.AttributeMap.ContainsKey("visualEffectAnchor"))
				? singleBuffDef.GetAttributeValue("visualEffectAnchor") : "Center";
			
			BuffData buffData = new BuffData();
			// Every buff records the owning unit's key as its id.
			buffData.id = unitKey;
			buffData.length = duration;
			buffData.chance = chance;
			buffData.visualEffectName = effect;
			buffData.visualEffectAnchor = anchor;
			
			// fields
			Definition fieldsDef = (Definition) singleBuffDef.ChildObjectMap["fields"];
			Hashtable fieldsChildObjectMap = fieldsDef.ChildObjectMap;
			foreach (string fieldKey in fieldsChildObjectMap.Keys)
			{
				Definition fieldDef = (Definition) fieldsChildObjectMap[fieldKey];
				
				// value is set on the shared buffData before each new BuffData(buffData) is built
				// from it, so every entry takes its own field's value.
				buffData.value = float.Parse(fieldDef.GetAttributeValue("value"), CultureInfo.InvariantCulture);
				
				// different type of buff will have different suffix of name.
				switch(buffKey)
				{
					// A field "Speed" gives "SpeedBuff" under attribute, "MaxSpeedBuff" under
					// maxPoint and "CurrentSpeedBuff" under currentPoint; under action, each
					// sub-child such as "Melee" gives "MeleeSpeedBuff".
					case "action":
						{
							Hashtable fieldChildsChildObjectMap = fieldDef.ChildObjectMap;
							foreach (string fieldSubKey in fieldChildsChildObjectMap.Keys)
							{
								BuffData dataClone = new BuffData(buffData);
								dataClone.name = fieldSubKey + fieldKey + "Buff";
								
								mergeBuff.MergeKeyPair(new KeyValuePair<string, BuffData>(dataClone.name, dataClone));
							}
							break;
						}
					case "attribute":
						{
							BuffData dataClone = new BuffData(buffData);
							dataClone.name = fieldKey + "Buff";
							mergeBuff.MergeKeyPair(new KeyValuePair<string, BuffData>(dataClone.name, dataClone));
							
							break;
						}
					case "maxPoint":
						{
							BuffData dataClone = new BuffData(buffData);
							dataClone.name = "Max" + fieldKey + "Buff";
							mergeBuff.MergeKeyPair(new KeyValuePair<string, BuffData>(dataClone.name, dataClone));
							break;
						}
					case "currentPoint":
						{
							BuffData dataClone = new BuffData(buffData);
							dataClone.name = "Current" + fieldKey + "Buff";
							mergeBuff.MergeKeyPair(new KeyValuePair<string, BuffData>(dataClone.name, dataClone));
							break;
						}
				}
			}
		}
		
		buffDatas = new List<BuffData>(mergeBuff.Values);
        return buffDatas;
	}
}
