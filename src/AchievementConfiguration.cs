/*
 * Loads achievement definitions from the XML asset assigned in the editor, parsing it through the
 * base Configuration, and keeps the definitions whose type attribute is map in CompleteMapList.
 * Awake calls LoadDefinitions, which sets the config type and asset before parsing, then filters,
 * then marks loading done.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class AchievementConfiguration : Configuration
{
    // keywords in XML.
    private const string KEY_ACH_TYPE = "type";
    private const string KEY_ACH_TYPE_MAP = "map";   //for type="map"

    public const string KEY_ACH_DUNGEON = "dungeon";
    public const string KEY_ACH_STAGE = "stage";

    // content
    public TextAsset achDefinitionXmlName;   // set in editor

    private ArrayList completeMapList;
    public ArrayList CompleteMapList
    {
        get { return completeMapList; }
    }

    void Awake()
    {
        LoadDefinitions();
    }

    public void LoadDefinitions()
    {
        configType = ConfigType.Achievement;
        DefinitionXMLName = achDefinitionXmlName;

        // parse the xml file
        base.ParseDefinitions(configType);

        Dictionary<string, string> pairs = new Dictionary<string, string>();
        pairs.Add(KEY_ACH_TYPE, KEY_ACH_TYPE_MAP);
        completeMapList = this.filterByAttributeMap(pairs);

        // Set only after filtering, so CompleteMapList is already filled once loading reads as
        // done.
        DefinitionsLoaded = true;   //force loaded.
    }
}
