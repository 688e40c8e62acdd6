/*
 * Loads unit definitions through the inherited parser, sorts them into lists by their unitType
 * attribute, and applies a chosen definition to a Character component. LoadDefinitions runs on
 * Awake. Any list getter also runs it while DefinitionsLoaded is false. SetupConfig first writes
 * base stats and base action settings. For a level of 1 or more, it then overwrites them from that
 * level's entry, so base values remain wherever a level says nothing. Action components the
 * character lacks are skipped by SetupActionConfig instead of failing the setup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class ArmyUnitConfiguration : BaseConfiuration, IConfiguration
{
	/// <summary>
	/// Set in the inspector; LoadDefinitions hands it to the base class as the XML source before
	/// parsing.
	/// </summary>
	public TextAsset unitDefinitionXmlName;
	
	/// <summary>
	/// Every parsed child definition, ordered by Id; IsUnitKey searches this list.
	/// </summary>
	private ArrayList armyUnitList;
	private ArrayList autoHeroList;
	private ArrayList heroList;
	private ArrayList summonableUnitList;
	/// <summary>
	/// Holds both EnemyUnit and Boss definitions: enemies ordered by Id first, then bosses ordered
	/// by Id appended after them.
	/// </summary>
	private ArrayList enemyUnitList;	
	
	public const string KEY_UNIT_TYPE = "unitType";
	public const string KEY_ATTACK_TYPE = "attackType";
	public const string KEY_DROP_ITEM_LIST = "DropList";
	public const string KEY_BASIC_ITEM = "BasicItem";
	public const string KEY_COINS = "Coins";
	public const string KEY_GEMS = "Gems";
	public const string KEY_MP = "MP";
	public const string KEY_BOND_UNIT = "bondUnit";
	public const string KEY_BOND_UNIT_LEVEL = "bondUnitLevel";
	public const string KEY_SUMMON_LIMIT = "limitedSummon";
	public const string KEY_START_VO_COUNT = "StartVOCount";
	public const string KEY_VICTORY_COUNT = "VictoryVOCount";
	public const string KEY_SUMMON_SFX = "SummonSFX";
	public const string KEY_SUMMON_LIST = "SummonList"; 
	public const string KEY_MAXLIFE	= "maxLife";
	
	void Awake () 
	{
		LoadDefinitions();
	}
	
	public void LoadDefinitions()
	{
		configType = ConfigType.ArmyUnit;
		DefinitionXMLName = unitDefinitionXmlName;
		ParseDefinitions(configType);
		
		//init army unit list;
		Dictionary<string, string> keyMap = new Dictionary<string, string>();
		// An empty key map matches every child definition, so this list is the whole unit set; the
		// same keyMap is then reused and emptied with Clear before each later filter.
		armyUnitList = filterByAttributeMap(keyMap);
		
		keyMap.Add(KEY_UNIT_TYPE, Enum.GetName(typeof(UnitType), UnitType.Hero));
		heroList = filterByAttributeMap(keyMap);
		
		keyMap.Clear();
		keyMap.Add(KEY_UNIT_TYPE, Enum.GetName(typeof(UnitType), UnitType.SummonHero));	
		autoHeroList = filterByAttributeMap(keyMap);

		keyMap.Clear();
		keyMap.Add(KEY_UNIT_TYPE, Enum.GetName(typeof(UnitType), UnitType.SummonUnit));
		summonableUnitList = filterByAttributeMap(keyMap);

		keyMap.Clear();
		keyMap.Add(KEY_UNIT_TYPE, Enum.GetName(typeof(UnitType), UnitType.EnemyUnit));
		enemyUnitList = filterByAttributeMap(keyMap);
		
		keyMap.Clear();
		keyMap.Add(KEY_UNIT_TYPE, Enum.GetName(typeof(UnitType), UnitType.Boss));
		// Matching checks each comma-separated unitType value, so a unit listing several types
		// lands in every matching list.
		enemyUnitList.AddRange(filterByAttributeMap(keyMap));
		
		// Set only after all lists are built; the getters load again while it is false.
		DefinitionsLoaded = true;
	}
	
	public bool IsUnitKey(string key)
	{
		
		// The comparison upper-cases both sides, so "abc" matches a definition keyed "ABC"; the
		// scan is linear in the number of units.
		for (int i=0;i<this.armyUnitList.Count;i++)
		{
			if(key.ToUpper().Equals(((Definition)armyUnitList[i]).Key.ToUpper()))
				return true;
		}
		
		return false;
	}
	
	public Character SetupConfig(Definition unitDef, Character paramChar)
	{
		// Level -1 makes the Math.Min in the overload below negative, so only base values are
		// applied.
		return SetupConfig(unitDef, paramChar, -1);
	}
	
	public Character SetupConfig(Definition unitDef, Character paramChar, int unitLevel)
	{
		Character charObj = paramChar;
		
		try
		{
			// GetComponent yields null for absent components, and SetupActionConfig returns early
			// for those.
			MeleeAttack melee = paramChar.GetComponent<MeleeAttack>();
			RangedAttack rangedAttack = paramChar.GetComponent<RangedAttack>();
			PowerAttack powerAttack = paramChar.GetComponent<PowerAttack>();
			MightyAttack healingMagic = paramChar.GetComponent<MightyAttack>();
			HealingSpell healingSpell = paramChar.GetComponent<HealingSpell>();
			BossAction bossAction = paramChar.GetComponent<BossAction>();
			SummoningSpell summoningSpell = paramChar.GetComponent<SummoningSpell>();	
			
			// Each component reads actions/<group>/<index>: melee 1, ranged 1, and spell 1 for
			// HealingSpell, 2 for MightyAttack, 3 for PowerAttack and 4 for BossAction.
			SetupActionConfig(melee, unitDef, "melee", "1");
			SetupActionConfig(rangedAttack, unitDef, "ranged", "1");
			SetupActionConfig(healingSpell, unitDef, "spell", "1");
			SetupActionConfig(powerAttack, unitDef, "spell", "3");
			SetupActionConfig(healingMagic, unitDef, "spell", "2");
			SetupActionConfig(bossAction, unitDef, "spell", "4");
			
			// Each SummonList entry registers its key minus the first two characters, with its
			// value parsed as an int, on the SummoningSpell component.
			if (unitDef.AttributeMap != null && unitDef.AttributeMap.ContainsKey(KEY_SUMMON_LIST))
            {
                Dictionary<string, string> SummonDicts = (Dictionary<string, string>)unitDef.AttributeMap[KEY_SUMMON_LIST];
                foreach (KeyValuePair<string, string> pair in SummonDicts)
                {
                    int num = int.Parse(pair.Value);
                    summoningSpell.AddSummonKey(pair.Key.Substring(2), num);
                }
            }
            	
			// maxLife is required here, and Hp starts full at the new maximum.
			charObj.MaxHp = float.Parse(unitDef.GetAttributeValue(KEY_MAXLIFE), CultureInfo.InvariantCulture);
			charObj.Hp = charObj.MaxHp;
			
			// lifeRegenRate is read only for Hero characters whose definition has the attribute.
			if (charObj is Hero && unitDef.AttributeMap.Contains("lifeRegenRate"))
			{
				((Hero) charObj).LifeRegenRate = float.Parse(unitDef.GetAttributeValue("lifeRegenRate"), CultureInfo.InvariantCulture);
			}
				
			if(unitDef.AttributeMap.Contains("lanes"))
			{
				// The value is upper-cased before Enum.Parse, so the Lanes members it names must
				// be upper case.
				charObj.Lane=(Lanes)Enum.Parse(typeof(Lanes),unitDef.GetAttributeValue("lanes").ToUpper());
			}
			
			charObj.MoveSpeed = float.Parse(unitDef.GetAttributeValue("moveSpeed"), CultureInfo.InvariantCulture);
			
			// The Hashtable indexer returns null for a missing key, so an absent resistCritical or
			// defense leaves the character's current value.
			if (unitDef.AttributeMap["resistCritical"] != null)
			{
				charObj.ResistCritical = float.Parse(unitDef.GetAttributeValue("resistCritical"), CultureInfo.InvariantCulture);
			}
			
			if (unitDef.AttributeMap["defense"] != null)
			{
				charObj.Defense = float.Parse(unitDef.GetAttributeValue("defense"), CultureInfo.InvariantCulture);
			}
			
			// Each attribute of the DropList child becomes a name-to-float entry; the character
			// always gets a new dictionary, which stays empty without a DropList.
			Dictionary<string, float> dict = new Dictionary<string, float>();
			if (unitDef.ChildObjectMap != null && unitDef.ChildObjectMap.ContainsKey(KEY_DROP_ITEM_LIST))
			{
				Definition dropListDef = (Definition)unitDef.ChildObjectMap[KEY_DROP_ITEM_LIST];
				
				foreach(string key in dropListDef.AttributeMap.Keys)
				{
					dict.Add(key, float.Parse((string)dropListDef.AttributeMap[key], CultureInfo.InvariantCulture));
				}
			}
			charObj.ItemList = dict;
			
			Dictionary<string, Dictionary<string, string>> basicItemDict = new Dictionary<string, Dictionary<string, string>>();
			if (unitDef.ChildObjectMap != null && unitDef.ChildObjectMap.ContainsKey(KEY_BASIC_ITEM) )
			{
				Definition basicItemDef = (Definition) unitDef.ChildObjectMap[KEY_BASIC_ITEM];

				// Indexing a Hashtable with a missing key yields null, so these lookups do not
				// throw; only the kinds present are added below.
				Definition basicCoinsDef = (Definition) basicItemDef.ChildObjectMap[KEY_COINS];
				Definition basicGemsDef = (Definition) basicItemDef.ChildObjectMap[KEY_GEMS];
				Definition basicMPDef = (Definition) basicItemDef.ChildObjectMap[KEY_MP];

				if (basicItemDef.ChildObjectMap.ContainsKey(KEY_COINS) )
				{
					basicItemDict.Add(KEY_COINS, getBasicItemDict(basicCoinsDef));
				}
				
				if (basicItemDef.ChildObjectMap.ContainsKey(KEY_GEMS) )
				{
					basicItemDict.Add(KEY_GEMS, getBasicItemDict(basicGemsDef));
				}
				
				if (basicItemDef.ChildObjectMap.ContainsKey(KEY_MP) )
				{
					basicItemDict.Add(KEY_MP, getBasicItemDict(basicMPDef));
				}
			}
			// Assigned even when empty, replacing any earlier item setup.
			charObj.BasicItemDict = basicItemDict;

			//Setup unit level if neccessary
			int limitedUnitLevel = Math.Min(unitDef.LevelArray.Count, unitLevel);
			if (limitedUnitLevel > 0 && unitDef.LevelArray.Count >= limitedUnitLevel)
			{	
				ObjectLevelDefinition levelDef = (ObjectLevelDefinition) unitDef.LevelArray[limitedUnitLevel - 1];
				
				// Level entries must carry maxLife; the other stats below change only when the
				// level defines them.
				charObj.MaxHp =float.Parse(levelDef.GetAttributeValue(KEY_MAXLIFE), CultureInfo.InvariantCulture);
				charObj.Hp = charObj.MaxHp;
				
				if (charObj is Hero && unitDef.AttributeMap.Contains("lifeRegenRate"))
				{
					((Hero) charObj).LifeRegenRate = float.Parse(unitDef.GetAttributeValue("lifeRegenRate"), CultureInfo.InvariantCulture);
				}
				
				if(levelDef.GetAttributeValue("moveSpeed") != null)
				{
					charObj.MoveSpeed = float.Parse(levelDef.GetAttributeValue("moveSpeed"), CultureInfo.InvariantCulture);
				}
				
				if (levelDef.GetAttributeValue("resistCritical") != null)
				{
					charObj.ResistCritical = float.Parse(levelDef.GetAttributeValue("resistCritical"), CultureInfo.InvariantCulture);
				}
				
				if (levelDef.GetAttributeValue("defense") != null)
				{
					charObj.Defense = float.Parse(levelDef.GetAttributeValue("defense"), CultureInfo.InvariantCulture);
				}
				
				// Skin errors are caught and logged separately, so a missing SkeletonComponent or
				// skin does not stop the level's action setup.
				try
				{
							if (levelDef.GetAttributeValue("skinName") != null)
							{
								SkeletonComponent skeleton = charObj.GetComponent<SkeletonComponent>();
						
								skeleton.initialSkinName = levelDef.GetAttributeValue("skinName");
								skeleton.skeleton.SetSkin(levelDef.GetAttributeValue("skinName"));
								skeleton.skeleton.SetSlotsToSetupPose();
							}
				}
				catch(Exception e)
				{						
					Debug.LogWarning("setup config Exception : " + e.Message);
				}
				
				// Second pass over the same actions using the level's actions node; each action's
				// current buffs are passed in and merged with the level's buffs rather than
				// discarded.
				SetupActionConfig(melee, unitDef, "melee", "1", limitedUnitLevel);
				SetupActionConfig(rangedAttack, unitDef, "ranged", "1", limitedUnitLevel);
				SetupActionConfig(healingSpell, unitDef, "spell", "1", limitedUnitLevel);
				SetupActionConfig(powerAttack, unitDef, "spell", "3", limitedUnitLevel);
				SetupActionConfig(healingMagic, unitDef, "spell", "2", limitedUnitLevel);
				SetupActionConfig(bossAction, unitDef, "spell", "4", limitedUnitLevel);
			} 
			
			// Definitions whose key starts with "EB" get their PowerAttack and BossAction
			// cooldowns reset with 120 after all configuration.
			if ( unitDef.Key.StartsWith("EB") && powerAttack != null)
			{				
				powerAttack.ResetCooldown(120);
			}
				
			if ( unitDef.Key.StartsWith("EB") && bossAction != null)
			{				
				bossAction.ResetCooldown(120);
			}
		}
		catch(ArgumentException e)
		{						
			// Only ArgumentException and its subclasses are caught, for example
			// ArgumentNullException from parsing a null string; the steps after the failing one
			// are skipped and the partly set character is still returned.
			Debug.LogWarning("setup config Exception : " + e.Message);
		}
		
		// These diagnostic logs run even when setup failed.
		Debug.Log("char " + paramChar.name + "hp " + paramChar.Hp);

		if(paramChar.GetComponent<MeleeAttack>())
			Debug.Log("melee attack power: " + paramChar.GetComponent<MeleeAttack>().Power);
		if(paramChar.GetComponent<RangedAttack>())
			Debug.Log("range attack power: " + paramChar.GetComponent<RangedAttack>().Power);
		
		return charObj;
	}

	private float SetLevelAttribute(float originalValue, ObjectLevelDefinition levelDef, string key)
	{
		// Returns originalValue unless the level defines key, so 2.5 with a level value of "3"
		// gives 3.
		float result = originalValue;
		
		if (levelDef.GetAttributeValue(key) != null)
		{
			result = float.Parse(levelDef.GetAttributeValue(key), CultureInfo.InvariantCulture);
		}
		
		return result;
	}
	
	private Dictionary<string, string> getBasicItemDict(Definition def)
	{
		// Copies the attribute map into a typed dictionary, casting each value to string.
		Dictionary<string, string> dict = new Dictionary<string, string>();
		
		foreach(string key in def.AttributeMap.Keys)
		{
			dict.Add(key, (string)def.AttributeMap[key]);
		}
		
		return dict;		
	}
	
	public ArrayList GetArmuUnitList()
	{
		// Each getter loads definitions first if they are not loaded, so a call before Awake still
		// gets filled lists.
		if(!DefinitionsLoaded)
			LoadDefinitions();
		
		return armyUnitList;
	}
	public ArrayList GetAutoHeroList()
	{
		if(!DefinitionsLoaded)
			LoadDefinitions();
		
		return autoHeroList;	
	}
	public ArrayList GetHeroList()
	{
		if(!DefinitionsLoaded)
			LoadDefinitions();
		
		return heroList;
	}

	public ArrayList GetSummonableUnitList()
	{
		if(!DefinitionsLoaded)
			LoadDefinitions();
		
		return summonableUnitList;		
	}
	
	public ArrayList GetEnemyUnitList()
	{
		if(!DefinitionsLoaded)
			LoadDefinitions();
		
		return enemyUnitList;		
	}
	
	public ArrayList GetSummonUnitListByUnlockLevel(int unlockLevel)
	{
		if(!DefinitionsLoaded)
			LoadDefinitions();
		
		// Builds a new list on every call. A unit matches when its unitType includes SummonUnit
		// and its unlockLevel lists the number. So 3 matches "3" or "1,3", but not "13" or "1, 3",
		// because values are not trimmed.
		Dictionary<string, string> keyMap = new Dictionary<string, string>();
		keyMap.Add(KEY_UNIT_TYPE, Enum.GetName(typeof(UnitType), UnitType.SummonUnit));
		keyMap.Add(KEY_UNLOCK_LEVEL, unlockLevel.ToString());
		ArrayList coinsInLevel = filterByAttributeMap(keyMap);
		
		return coinsInLevel;		
	}
}
