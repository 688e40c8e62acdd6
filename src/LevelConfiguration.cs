/*
 * Loads level definitions and turns one level's XML children into a LevelDefinition. That includes
 * the settings, item limits, awards, displayed enemies, stage backgrounds and waves. Levels are
 * addressed as "level" plus a three-digit stage number, clamped to the number of top-level
 * entries. Wave building looks up attacking units in the ArmyUnitConfiguration captured in Awake,
 * so GetLevel relies on Awake having run. The last LevelDefinition built is cached and reused when
 * the same stage is requested again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


public class LevelConfiguration : Configuration
{
    public static string KEY_COUNT = "count";
    public static string KEY_LEVEL = "level";
    public static string KEY_AIR = "air";

    private const string KEY_LEVEL_INTERNAL_KEY = "level";
    private const string KEY_LEVEL_SETTING = "level_setting";
		private const string KEY_DISPLAY_ENEMY = "display_enemy";
		private const string KEY_STAGE_BG_LIST = "stageBackgrounds";
    private const string KEY_ENABLE_ITEM = "enable_item";
    private const string KEY_AWARD_ITEM = "award_item";
    public const string KEY_LEVEL_WAVE_TIME_INTERVAL = "waveTimeInterval";
    public const string KEY_CRITICAL_WAVE = "criticalWave";
    public const string KEY_STAGE_WIDTH = "stageWidth";
		public const string KEY_STORY_WAVE = "storyWave";
    private const string KEY_WAVE = "wave";
    public TextAsset levelDefinitionXMLName;

    /// <summary>
    /// An ArmyUnitConfiguration is assigned before LoadDefinitions in Awake. LoadWaveConfig uses it
    /// for every wave unit lookup.
    /// </summary>
    private Dictionary<string, ArrayList> levelArray;
    private ArmyUnitConfiguration unitConfiguration;

    private LevelDefinition levelDefinition;

    public LevelConfiguration()
    {
    }

    public void Awake()
    {
        unitConfiguration = ConfigGroup.ArmyUnitConfig;
			
        LoadDefinitions();
    }

    // ** Interface methods **
    public void LoadDefinitions()
    {
			this.configType = ConfigType.Level;
			this.DefinitionXMLName = this.levelDefinitionXMLName;
			ParseDefinitions(configType);
			
			DefinitionsLoaded = true;
    }

    public int GetTotalLevel()
    {
        // Counts every top-level child of the parsed document, and this count is used as the
        // highest level number.
        return DefParser.ChildObjectMap.Count;
    }

    public Definition GetLevelSetting(int levelStage)
    {
			// Requests past the end are clamped: with 30 levels, stage 40 reads "level030". Stage
			// 7 is formatted as "level007".
			int level = Mathf.Min(levelStage, GetTotalLevel());

			ArrayList keyPath = new ArrayList();
			keyPath.Add(KEY_LEVEL_INTERNAL_KEY + level.ToString("000"));
			keyPath.Add(KEY_LEVEL_SETTING);

			// The key path reads the "level_setting" child inside the level's entry.
			return GetDefinitionByKeyPath(keyPath);
    }
		
    public LevelDefinition GetLevel(int levelStage)
    {	
				// The cached definition stores the clamped level. A request above the total
				// therefore never matches the cache and is rebuilt on every call. Callers that get
				// a cached hit share the same object.
				if(levelDefinition!=null&&levelDefinition.Level==levelStage){
						return levelDefinition;
				}
				
			int level = Mathf.Min(levelStage, GetTotalLevel());

			Definition definition = GetDefinitionByInternalKey(KEY_LEVEL_INTERNAL_KEY + level.ToString("000"));

			Hashtable tempMap = definition.ChildObjectMap;

			var keys = tempMap.Keys;
			
			levelDefinition = new LevelDefinition();

			foreach (string key in keys) {
				// The switch matches exact, case-sensitive child names. Names it does not list are
				// ignored.
				switch(key) {
					case KEY_LEVEL_SETTING:
							levelDefinition.LevelSetting = ConvertHashToDict(((Definition)tempMap[key]).AttributeMap);
							break;
					case KEY_ENABLE_ITEM:
							levelDefinition.LimitedItem = ConvertHashToDict(((Definition)tempMap[key]).AttributeMap);
							break;
					case KEY_AWARD_ITEM:
						levelDefinition.AwardItem = ConvertHashToDict(((Definition)tempMap[key]).AttributeMap);
						break;
					case KEY_DISPLAY_ENEMY:
						levelDefinition.DisplayEnemy = ConvertHashToDict(((Definition)tempMap[key]).AttributeMap);
						break;
					case KEY_STAGE_BG_LIST:
							levelDefinition.StageBackgrounds = ConvertHashToDict(((Definition)tempMap[key]).AttributeMap);
							break;
					// The wave case does nothing here, because waves are handled by the
					// case-insensitive check below, which also accepts "Wave" or "WAVE".
					case KEY_WAVE:
							break;
				}
				if(KEY_WAVE.ToUpper().Equals(key.ToUpper())) {
					ArrayList waveDefinitionList = LoadWaveConfig((Definition)tempMap[key]);
						levelDefinition.AddWaveList(waveDefinitionList);
				}
			}
				
				levelDefinition.Level = level;

				return levelDefinition;
    }
    public ArrayList LoadWaveConfig(Definition definition)
    {
        ArrayList waveList = new ArrayList();

        Hashtable waveArray = definition.WaveArray;

        for (int i = 0; i < waveArray.Count; i++) {
            string waveKey = KEY_WAVE + (i + 1).ToString("00");
            // Waves are looked up as wave01, wave02 … up to the number of wave entries. The keys
            // must therefore be numbered contiguously from 01.
            WaveLevelDefinition waveobj = (WaveLevelDefinition)waveArray[waveKey];
            WaveDefinition waveDefinition = new WaveDefinition();
            // ** Wave Unit setup
            for (int j = 0; j < waveobj.UnitKey.Count; j++) {
                string unitkey = waveobj.UnitKey[j];
                // Keys that the army configuration does not recognise as units are skipped without
                // any message.
                if (unitConfiguration.IsUnitKey(unitkey)) {
                    Definition attackUnitDef = unitConfiguration.GetDefinitionByInternalKey(unitkey);
                    // A summoner gets its own copy of the unit definition, so each wave keeps the
                    // summon list set for it.
                    if (attackUnitDef.AttributeMap["attackType"].Equals(System.Enum.GetName(typeof(AttackType), AttackType.Summoner))) {
                        attackUnitDef = attackUnitDef.Copy();

                        if (attackUnitDef.AttributeMap.ContainsKey("SummonList")) {
                            // The summon list is looked up by unit key plus the 1-based position
                            // in the wave: the first unit "orc" reads "orc001", the second reads
                            // "orc002".
                            attackUnitDef.AttributeMap["SummonList"] = waveobj.ChildUnitMap[unitkey + (j + 1).ToString("000")];
                        } else {
                            attackUnitDef.AttributeMap.Add("SummonList", waveobj.ChildUnitMap[unitkey + (j + 1).ToString("000")]);
                        }
                    }
                    waveDefinition.AddArmy(attackUnitDef, waveobj.GetUnitInfo(j));
                }
            }

            // ** Wave Attribute setup
            ArrayList attributeKeyList = waveobj.GetAttributeKeys();
            foreach (string key in attributeKeyList) {
                // Attribute names are compared case-insensitively, so "WaveTimeInterval" also
                // matches. The values must be integer text.
                if (LevelConfiguration.KEY_LEVEL_WAVE_TIME_INTERVAL.ToUpper().Equals(key.ToUpper())) {
                    waveDefinition.WaveInterval = int.Parse(waveobj.GetAttributeValue(key));
                }
                if (LevelConfiguration.KEY_CRITICAL_WAVE.ToUpper().Equals(key.ToUpper())) {
                    waveDefinition.CriticalWave = int.Parse(waveobj.GetAttributeValue(key));
                }
							if (LevelConfiguration.KEY_STORY_WAVE.ToUpper().Equals(key.ToUpper())) {
								// Any storyWave attribute marks the wave as a story wave. Its
								// value is parsed as the shot id.
								waveDefinition.StoryWave = true;
								waveDefinition.ShotID = int.Parse(waveobj.GetAttributeValue(key));
							}
            }
            waveList.Add(waveDefinition);
        }
        return waveList;
    }
	
    /// <summary>
    /// Copies every entry into a string dictionary. A non-string value throws InvalidCastException
    /// on the cast.
    /// </summary>
    protected Dictionary<string, string> ConvertHashToDict(Hashtable hashtable)
    {
			Dictionary<string, string> resultDict = new Dictionary<string, string>();

			var keys = hashtable.Keys;
			foreach (string key in keys) {
				resultDict.Add(key, (string)hashtable[key]);
			}
			return resultDict;
    }
}
