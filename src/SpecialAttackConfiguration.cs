/*
 * Loads special attack definitions from an XML asset through the Configuration base and turns them
 * into stats for heroes and actions. The list queries filter definitions by owner and lazily load
 * the definitions if they are not yet loaded. One SetupConfig overload attaches definitions to a
 * hero by key. The other copies one level's damage, critical rate, buff and special keys onto an
 * action, picking attribute names by action type. The static helpers map an attribute type, or a
 * comma-separated "name:key" string, to display names and value keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;

using UnityEngine;

public class SpecialAttackConfiguration : Configuration {
	private const string KEY_OWNER = "owner";
	private const string VALUE_OWNER = "All";

	public TextAsset spAttacklDefinitionXMLName;

	// Used as special action exclusive attribute
	public readonly string[] KEY_ATTACK_DAMAGE = {"attackDamage" , 
									         "rangeAtkDamage" , 
									         "powerAtkDamage"};
	public readonly string[] KEY_ATTACK_HIT_COUNT = {"attackHitCount", 
											    "rangeHitCount", 
											    "powerHitCount"};
	public readonly string[] KEY_ATTACK_CRITICAL = {"attackCritical" , 
											   "rangeAtkCritical" , 
											   "powerAtkCritical"};
	/// <summary>
	/// Only these attributes are copied into a SpecialAttack's SpecialKeyConfig, and each only when
	/// the level defines it.
	/// </summary>
	public readonly string[] KEY_SPECIAL_ATTACK_KEY = {"summonPool", "summonHpLimit", "chance", "summonAmountLimit"};
	
	/// <summary>
	/// The enum values index the key arrays above, so its order must match theirs.
	/// </summary>
	private enum AttackType {Melee = 0, Range = 1, Power = 2}
	/// <summary>
	/// The two ByType helpers return parallel lists: slowAndDamage gives the names Slow, Duration,
	/// Damage and the keys buff-value, buff-duration, powerAtkDamage, paired by position.
	/// </summary>
	public enum AttributeType {
		damage = 1,
		healAndInvincible = 2,
		slowAndDamage = 3,
		multiAtk = 4
	}
	
	void Awake(){
		LoadDefinitions();
	}
	
	/// <summary>
	/// DefinitionsLoaded is set after parsing, and the lazy checks in the query methods depend on
	/// it.
	/// </summary>
	public void LoadDefinitions() {
		configType = ConfigType.SpecialAttack;
		DefinitionXMLName = spAttacklDefinitionXMLName;
		ParseDefinitions(configType);
		DefinitionsLoaded = true;
	}
	
	/// <summary>
	/// Definitions owned by "All" come first, then those owned by heroKey; passing "All" returns
	/// the shared set twice.
	/// </summary>
	public List<Definition> GetHeroSPList(string heroKey) {
		if (!DefinitionsLoaded) LoadDefinitions();
		List<Definition> spList = null;
		Dictionary<string, string> attributeMap = new Dictionary<string, string>();
		attributeMap.Add(KEY_OWNER, VALUE_OWNER);
		
		ArrayList list = filterByAttributeMap(attributeMap);
		spList = UtilsExtensions.ArrayToList<Definition> (list);
		
		// The map is cleared before it is reused because Dictionary.Add throws on a key that
		// already exists.
		attributeMap.Clear();
		attributeMap.Add(KEY_OWNER, heroKey);
		
		list = filterByAttributeMap(attributeMap);
		spList.AddRange(UtilsExtensions.ArrayToList<Definition> (list));
		
		return spList;
	}
	
	/// <summary>
	/// Looks up each key in order, appends it to the hero's SpDef, and returns the same hero
	/// instance that was passed in.
	/// </summary>
	public Hero SetupConfig(Definition unitDef, Hero paramHero, List<string> spKey) {
		Hero hero = paramHero;
		for(int i = 0; i < spKey.Count; i++) {
			hero.SpDef.Add(GetDefinitionByInternalKey(spKey[i]));
		}
		return hero;
	}
	
	public PlayerAction SetupConfig(Definition spDef, PlayerAction action, int level) {
		// level is 1-based, so level 1 reads LevelArray[0].
		ObjectLevelDefinition attackLevelDef = (ObjectLevelDefinition) spDef.LevelArray[level - 1];
		
		AttackType attackType = AttackType.Melee;
		// A RangedAttack uses the ranged keys, a PowerAttack or SpecialAttack uses the power keys,
		// and any other action uses the melee keys.
		if (action is RangedAttack){ 
			attackType = AttackType.Range;
		}
		else if (action is PowerAttack || action is SpecialAttack) {
			attackType = AttackType.Power;
		}
		
		action.Power = float.Parse(attackLevelDef.GetAttributeValue(KEY_ATTACK_DAMAGE[(int) attackType]), CultureInfo.InvariantCulture);
		
		// Damage is always parsed, but critical rate is optional, so the action keeps its existing
		// CriticalRate when the level has none.
		if (attackLevelDef.HasAttribute(KEY_ATTACK_CRITICAL[(int) attackType])) {
			action.CriticalRate = float.Parse(attackLevelDef.GetAttributeValue(KEY_ATTACK_CRITICAL[(int) attackType]), CultureInfo.InvariantCulture);
		}
		
		// This becomes null when the definition has no buff child.
		action.BuffDataList = RetrieveSPBuffData(spDef, attackLevelDef);
		
		if (action is SpecialAttack) {
			Dictionary<string, string> specialKeyConfig = new Dictionary<string, string>();
			foreach (string k in KEY_SPECIAL_ATTACK_KEY) {
				if (attackLevelDef.HasAttribute(k)) {
					specialKeyConfig.Add(k, attackLevelDef.GetAttributeValue(k));
				}
			}
			((SpecialAttack) action).SpecialKeyConfig = specialKeyConfig;
		}
		return action;
	}
	
	public ArrayList GetSpUnitListByUnlockLevel(string owner, int unlockLevel) {
		if (!DefinitionsLoaded) LoadDefinitions();
		
		Dictionary<string, string> attributeMap = new Dictionary<string, string>();
		attributeMap.Add(KEY_OWNER, owner);
		attributeMap.Add(KEY_UNLOCK_LEVEL, unlockLevel.ToString());
		
		ArrayList returnValue = filterByAttributeMap(attributeMap);
		
		return returnValue;
	}
	
	/// <summary>
	/// Builds at most one BuffData from the "buff" child. Duration, chance and value come from the
	/// level definition when present and otherwise from the buff definition; the anchor defaults to
	/// "Center".
	/// </summary>
	private List<BuffData> RetrieveSPBuffData(Definition spDef, ObjectLevelDefinition levelDef) {
		if (spDef.ChildObjectMap != null && spDef.ChildObjectMap.ContainsKey("buff")) {
			List<BuffData> buffDataList = new List<BuffData>();
			Definition buffDef = (Definition) spDef.ChildObjectMap["buff"];
			BuffData newBuffData = new BuffData();			
			newBuffData.id = buffDef.GetAttributeValue("id");
			newBuffData.visualEffectName = buffDef.AttributeMap.ContainsKey("visualEffectName") ? buffDef.GetAttributeValue("visualEffectName") : null;
			newBuffData.visualEffectAnchor = buffDef.AttributeMap.ContainsKey("visualEffectAnchor") ? buffDef.GetAttributeValue("visualEffectAnchor") : "Center";
			newBuffData.name = buffDef.GetAttributeValue("name");
			// If the level has duration "5" and the buff has "3", the buff lasts 5.
			if(levelDef.GetAttributeValue("duration") != null) {
				newBuffData.length = float.Parse(levelDef.GetAttributeValue("duration"), CultureInfo.InvariantCulture);
			} else {
				newBuffData.length = float.Parse(buffDef.GetAttributeValue("duration"), CultureInfo.InvariantCulture);	
			}
			
			if(levelDef.GetAttributeValue("chance") != null) {
				newBuffData.chance = float.Parse(levelDef.GetAttributeValue("chance"), CultureInfo.InvariantCulture);
			} else {
				newBuffData.chance = float.Parse(buffDef.GetAttributeValue("chance"), CultureInfo.InvariantCulture);	
			}
			
			if(levelDef.GetAttributeValue("value") != null) {
				newBuffData.value = float.Parse(levelDef.GetAttributeValue("value"), CultureInfo.InvariantCulture);
			} else {
				newBuffData.value = float.Parse(buffDef.GetAttributeValue("value"), CultureInfo.InvariantCulture);	
			}
			
			buffDataList.Add(newBuffData);
			return buffDataList;
		
		}
		return null;
	}
	
	public static List<string> GetAttributeNamesByType(AttributeType attributeType) {
		List<string> result = new List<string>();
		
		switch (attributeType) {
		case AttributeType.damage:
			result.Add("Damage");
			break;
		case AttributeType.healAndInvincible:
			result.Add("Duration");
			result.Add("Heal");
			break;
		case AttributeType.multiAtk:
			result.Add("Hit");
			result.Add("Damage");
			break;
		case AttributeType.slowAndDamage:
			result.Add("Slow");
			result.Add("Duration");
			result.Add("Damage");
			break;
		default:
			break;
		}
		return result;
	}
	public static List<string> GetAttributeValueKeyByType(AttributeType attributeType) {
		List<string> result = new List<string>();
		
		switch (attributeType) {
		case AttributeType.damage:
			result.Add("powerAtkDamage");
			break;
		case AttributeType.healAndInvincible:
			result.Add("buff-duration");
			result.Add("powerAtkDamage");
			break;
		case AttributeType.multiAtk:
			result.Add("powerHitCount");
			result.Add("powerAtkDamage");
			break;
		case AttributeType.slowAndDamage:
			result.Add("buff-value");
			result.Add("buff-duration");
			result.Add("powerAtkDamage");
			break;
		default:
			break;
		}
		return result;
	}
	
	/// <summary>
	/// "Damage:powerAtkDamage,Hit:powerHitCount" yields the localized texts for Damage and Hit.
	/// </summary>
	public static List<string> GetAttributeNamesByString(string attributeString) {
		Localization lelocale = Localization.instance;
		List<string> result = new List<string>();
		string[] attrAndKey = attributeString.Split(new char[]{','});
		for(int i = 0; i < attrAndKey.Length; ++i) {
			string[] nameAndKey = (attrAndKey[i]).Split(new char[]{':'});
			result.Add(lelocale.Get(nameAndKey[0]));
		}
		return result;
	}
	
	/// <summary>
	/// The same string yields powerAtkDamage and powerHitCount. Entries without a colon are skipped
	/// here but not in the names list, so the two lists can differ in length.
	/// </summary>
	public static List<string> GetAttributeValueKeyByString(string attributeString) {
		List<string> result = new List<string>();
		string[] attrAndKey = attributeString.Split(new char[]{','});
		for(int i = 0; i < attrAndKey.Length; ++i) {
			string[] nameAndKey = (attrAndKey[i]).Split(new char[]{':'});
			if (nameAndKey.Length > 1)
				result.Add(nameAndKey[1]);
		}
		return result;
	}
}
