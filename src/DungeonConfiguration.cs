/*
 * A Unity component that loads dungeon definitions from an assigned TextAsset and answers dungeon
 * and stage queries. Awake sets the config type, then LoadDefinitions parses through the inherited
 * ParseDefinitions and caches one Definition per dungeon, fetched by keys "dungeon001",
 * "dungeon002" and so on. Each dungeon's "levelConfig" child holds attributes keyed "1".."n" that
 * map a stage number to a level number. The query methods take 1-based dungeon ids and read that
 * cache, so LoadDefinitions must run first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DungeonConfiguration : Configuration {
    private const string KEY_DUNGEON_INTERNAL_KEY = "dungeon";

    private const string KEY_LEVEL = "level";

    private const string KEY_LEVEL_CONFIG = "levelConfig";

    private const string KEY_POINT_POS_LIST = "pointPositions";

    private const string KEY_SPECIAL_MARK = "specialMarks";

    public const string KEY_DUN_NAME = "nameKey";

    public const string KEY_DUN_DESC = "descKey";

    public const string KEY_DUN_THUMBNAIL = "thumbnail";

    public const string KEY_DUN_ICON_ON = "icon_on";

    public const string KEY_DUN_ICON_OFF = "icon_off";

    public const string KEY_DUN_ICON_PASS = "icon_pass";

    public const string KEY_DUN_ICON_BOSS = "icon_boss";

    public const string KEY_DUN_ICON_RES = "icon_res";

    /// <summary>
    /// Index i holds dungeon i+1, so callers pass 1-based ids and the code subtracts one.
    /// </summary>
    private List<Definition> dungeonDefs;

    public TextAsset dungeoDefinitionXMLName;

    public DungeonConfiguration()
    {
    }

    private void Awake()
    {
        // The config type is set before loading because ParseDefinitions receives it.
        configType = ConfigType.Dungeon;
        LoadDefinitions();
    }

    public void LoadDefinitions()
    {
        DefinitionXMLName = dungeoDefinitionXMLName;
        ParseDefinitions(configType);
        dungeonDefs = new List<Definition>();
        // The loop assumes dungeon keys run without gaps from dungeon001 up to the number of
        // top-level child objects.
        for (int i = 0; i < GetTotalDungeons(); i++)
        {
            dungeonDefs.Add(getDungeonSetting(i + 1));
        }
        DefinitionsLoaded = true;
    }

    public Definition getDungeonSetting(int dungeonId)
    {
        ArrayList arrayList = new ArrayList();
        // Pads the id to three digits, so 7 gives "dungeon007"; ids of 1000 or more keep all their
        // digits, so 1234 gives "dungeon1234".
        arrayList.Add("dungeon" + dungeonId.ToString("000"));
        return GetDefinitionByKeyPath(arrayList);
    }

    public int GetTotalStages(int dungeonId)
    {
        // The stage count is the number of levelConfig attributes; a dungeon without levelConfig
        // gives null from the indexer and so 0 stages.
        Definition val = dungeonDefs[dungeonId - 1].ChildObjectMap["levelConfig"] as Definition;
        if (val != null)
        {
            return val.AttributeMap.Count;
        }
        return 0;
    }

    public int GetStageLevel(int dungeonId, int stageId)
    {
        Definition val = dungeonDefs[dungeonId - 1].ChildObjectMap["levelConfig"] as Definition;
        if (val != null)
        {
            // Past the last stage, returns one more than the level of the last stage, e.g. 5
            // stages returns level of stage 5 plus 1. Stage keys are the numbers from 1.
            if (stageId > val.AttributeMap.Count)
            {
                return int.Parse(val.AttributeMap[val.AttributeMap.Count.ToString()] as string) + 1;
            }
            // Stage 3 reads key "3" and parses its value as the level number.
            return int.Parse(val.AttributeMap[stageId.ToString()] as string);
        }
        return 0;
    }

    public Definition GetStagePointDefinition(int dungeonId)
    {
        return dungeonDefs[dungeonId - 1].ChildObjectMap["pointPositions"] as Definition;
    }

    public Definition GetSpecialMarkDefinition(int dungeonId)
    {
        return dungeonDefs[dungeonId - 1].ChildObjectMap["specialMarks"] as Definition;
    }

    public int[] GetDungeonStageFromLevel(int level)
    {
        // Scans dungeons in list order and stages from 1 upward, and returns the first match.
        for (int i = 0; i < dungeonDefs.Count; i++)
        {
            Definition val = dungeonDefs[i].ChildObjectMap["levelConfig"] as Definition;
            if (val != null)
            {
                for (int j = 0; j < val.AttributeMap.Count; j++)
                {
                    int num = int.Parse(val.AttributeMap[(j + 1).ToString()] as string);
                    if (num == level)
                    {
                        // Returns the dungeon's Id from its definition rather than its list
                        // position, paired with the 1-based stage. For example, a dungeon with Id
                        // 2 and levelConfig {"1":"11","2":"12"} returns [2, 2] for level 12.
                        return new int[2]
                        {
                            dungeonDefs[i].Id,
                            j + 1
                        };
                    }
                }
            }
        }
        // Null means no stage in any dungeon has that level.
        return null;
    }

    public int GetTotalDungeons()
    {
        // Counts the top-level child objects of the base class's parser, one per dungeon.
        return DefParser.ChildObjectMap.Count;
    }
}
