/*
 * Reads environment-unit definitions from an XML asset through the base parser and keeps two
 * results: the definition stored under the internal key "PortalA", and every definition whose
 * unitType is the EnvUnit enum name. Awake loads eagerly. The BaseDef and EnvUnitList getters load
 * on first use if DefinitionsLoaded is still false. SetupConfig copies a definition's stats onto
 * an existing Character. When a level other than -1 is given, it then overwrites those stats with
 * that level's entry.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Globalization;

public class EnvUnitConfiguration : BaseConfiuration, IConfiguration
{
		public EnvUnitConfiguration ()
		{
		}
		
		private const string KEY_UNIT_TYPE = "unitType";
		public const string KEY_SPWAN_POS = "spawnPos";
		public const string KEY_SPWAN_COUNT = "summonCount";
		
		/// <summary>
		/// Inspector-assigned asset that LoadDefinitions hands to DefinitionXMLName before parsing.
		/// </summary>
		public TextAsset levelDefinitionXMLName;
		private Definition baseDef;
		private ArrayList envUnitList;
	
		public Definition BaseDef {
				get {
						if (!DefinitionsLoaded)
								LoadDefinitions ();
						return baseDef;
				}
				set {
						baseDef = value;
				}
		}
	
		public ArrayList EnvUnitList {
				get {
						// The setter does not mark definitions as loaded, so a list assigned
						// before loading is replaced as soon as this getter triggers
						// LoadDefinitions.
						if (!DefinitionsLoaded)
								LoadDefinitions ();
						return envUnitList;
				}
				set {
						envUnitList = value;
				}
		}
	
		void Awake ()
		{			
				LoadDefinitions ();
		}
	
		// ** Interface methods **
		public void LoadDefinitions ()
		{
				// configType and the asset are set first so that ParseDefinitions runs for this
				// configuration's type and XML.
				this.configType = ConfigType.EnvUnit;
				this.DefinitionXMLName = this.levelDefinitionXMLName;
				ParseDefinitions (configType);

				Dictionary<string, string> tempMap = new Dictionary<string, string> ();

				baseDef = GetDefinitionByInternalKey ("PortalA");

				tempMap.Clear ();
				// Enum.GetName gives the member name, so this matches definitions whose unitType
				// attribute is the text "EnvUnit".
				tempMap.Add (KEY_UNIT_TYPE, System.Enum.GetName (typeof(UnitType), UnitType.EnvUnit));
				envUnitList = filterByAttributeMap (tempMap);
				// The flag is raised only after both cached values are filled, so the lazy getters
				// keep reloading until a full load has finished.
				DefinitionsLoaded = true;
		}

		public Character SetupConfig (Definition unitDef, Character paramChar)
		{
				// -1 is the no-level sentinel: only the base attributes and the base action setup
				// are applied.
				return SetupConfig (unitDef, paramChar, -1);
		}

		public Character SetupConfig (Definition unitDef, Character paramChar, int level)
		{
				Character targetChar = paramChar;
				// Only ArgumentException and its subclasses are caught and logged, such as
				// ArgumentNullException from float.Parse on a null string. A FormatException from
				// malformed number text is not caught and escapes. On a caught error, any stats
				// already written stay on the character.
				try {
						if (unitDef.AttributeMap ["maxLife"] != null) {
								// InvariantCulture makes "1.5" parse the same on every device
								// locale, with a dot as the decimal separator.
								targetChar.MaxHp = float.Parse ((string)unitDef.AttributeMap ["maxLife"], CultureInfo.InvariantCulture);
								targetChar.Hp = targetChar.MaxHp;
						}

						targetChar.BasicItemDict = new Dictionary<string, Dictionary<string, string>> ();
						targetChar.ItemList = new Dictionary<string, float> ();
						
						MeleeAttack Melee = paramChar.GetComponent<MeleeAttack> ();
						RangedAttack range = paramChar.GetComponent<RangedAttack> ();
						
						SetupActionConfig (range, unitDef, "ranged", "1");
						SetupActionConfig (Melee, unitDef, "melee", "1");
						
						// Levels are 1-based: level 3 reads LevelArray[2]. Its values are applied
						// after the base ones, so they win.
						if (level != -1) {
								ObjectLevelDefinition levelDef = (ObjectLevelDefinition)unitDef.LevelArray [level - 1];
	
								if (levelDef.GetAttributeValue ("maxLife") != null) {
										targetChar.MaxHp = float.Parse ((string)levelDef.GetAttributeValue ("maxLife", targetChar.MaxHp), CultureInfo.InvariantCulture);
										targetChar.Hp = targetChar.MaxHp;
								}									
								
								// These level-aware overloads run after the base calls above, so
								// level settings are layered over the base action setup.
								SetupActionConfig (range, unitDef, "ranged", "1", level);
								SetupActionConfig (Melee, unitDef, "melee", "1", level);
								
								if (levelDef.GetAttributeValue ("resistCritical") != null)
										targetChar.ResistCritical = float.Parse ((string)levelDef.GetAttributeValue ("resistCritical", targetChar.ResistCritical), CultureInfo.InvariantCulture);
	
								if (levelDef.GetAttributeValue ("defense") != null)
										targetChar.Defense = float.Parse ((string)levelDef.GetAttributeValue ("defense", targetChar.Defense), CultureInfo.InvariantCulture);
						}
				} catch (System.ArgumentException e) {
						Debug.LogWarning ("** EXCEPTION :" + e.Message + " Configuration Error");
				}
				return targetChar;
		}
	
		/// <summary>
		/// Compares keys case-insensitively, so "portala" matches "PortalA". It reads envUnitList
		/// directly without a lazy load, so LoadDefinitions must already have run.
		/// </summary>
		public bool IsEnvUnitKey (string key)
		{
				for (int i = 0; i < envUnitList.Count; i++) {
						if (key.ToUpper ().Equals (((Definition)envUnitList [i]).Key.ToUpper ())) {
								return true;
						}		
				}
				return false;
		}

		/**
		 *  Level Require Happend
		 */
		public ArrayList GetEnvUnitListByUnlockLevel (int unlockLevel)
		{
				if (!DefinitionsLoaded)
						LoadDefinitions ();

				Dictionary<string, string> tempMap = new Dictionary<string, string> ();
				// Both conditions must match: unitType must be EnvUnit, and the unlock attribute
				// must be the level as decimal text (5 becomes "5"). A new filtered list is built
				// on every call.
				tempMap.Add (KEY_UNIT_TYPE, System.Enum.GetName (typeof(UnitType), UnitType.EnvUnit));
				tempMap.Add (KEY_UNLOCK_LEVEL, unlockLevel.ToString ());
				ArrayList resultList = filterByAttributeMap (tempMap);
				return resultList;
		}

		/// <summary>
		/// Builds at most one BuffData from the definition's "buff" child. For duration, chance and
		/// value, the level entry's value is used when present, otherwise the buff's own. The
		/// anchor falls back to "Top". The method returns null when there is no buff child.
		/// </summary>
		[System.Obsolete ("Use 'base.RetrieveBuffData' instead")]
		private List<BuffData> RetrieveBuffData (Definition def, ObjectLevelDefinition levelDef)
		{
				if (def.ChildObjectMap != null && def.ChildObjectMap.ContainsKey ("buff")) {
						List<BuffData> buffDataList = new List<BuffData> ();
						Definition buffDef = (Definition)def.ChildObjectMap ["buff"];
						BuffData data = new BuffData ();
						data.id = buffDef.GetAttributeValue ("id");
						data.visualEffectName = buffDef.GetAttributeValue ("visualEffectName");
						//change default value
						data.visualEffectAnchor = buffDef.AttributeMap.ContainsKey ("visualEffectAnchor") ? buffDef.GetAttributeValue ("visualEffectAnchor") : "Top";
						data.name = buffDef.GetAttributeValue ("name");
						if (levelDef.GetAttributeValue ("duration") != null) {
								data.length = float.Parse (levelDef.GetAttributeValue ("duration"), CultureInfo.InvariantCulture);
						} else {
								data.length = float.Parse (buffDef.GetAttributeValue ("duration"), CultureInfo.InvariantCulture);
						}
						if (levelDef.GetAttributeValue ("chance") != null) {
								data.chance = float.Parse (levelDef.GetAttributeValue ("chance"), CultureInfo.InvariantCulture);
						} else {
								data.chance = float.Parse (buffDef.GetAttributeValue ("chance"), CultureInfo.InvariantCulture);
						}
						if (levelDef.GetAttributeValue ("value") != null) {
								data.value = float.Parse (levelDef.GetAttributeValue ("value"), CultureInfo.InvariantCulture);
						} else {
								data.value = float.Parse (buffDef.GetAttributeValue ("value"), CultureInfo.InvariantCulture);
						}
						buffDataList.Add (data);
						return buffDataList;
				}
				return null;
		}
}
