/*
 * Loads the general game configuration XML and caches the definitions whose purchase-type
 * attribute is "Support". Awake loads eagerly, and SupportList loads on first read if that has not
 * happened yet.
 */
using System.Collections;
using System.Collections.Generic;

public class GameConfiguration : Configuration
{
    public GameConfiguration()
    {
    }

    public UnityEngine.TextAsset gameConfigXmlName;
		
		ArrayList supportList;

    public ArrayList SupportList {
        get {
            if (!DefinitionsLoaded)
                LoadDefinitions();
            return supportList;
        }
        // Assigning does not set DefinitionsLoaded, so a value set before loading is overwritten
        // by the next read.
        set {
			
            supportList = value;
        }
    }

    private const string KEY_ABLE_UPGRADE = "ableUpgrade";
    public const string KEY_COINS_AWARD_FACTOR = "coinsAwardReplayFactor";
    public const string KEY_GEMS_AWARD_FACTOR = "gemsAwardReplayFactor";
    public const string KEY_COINS_LIMIT_FACTOR = "coinsLimitReplayFactor";
    public const string KEY_GEMS_LIMIT_FACTOR = "gemsLimitReplayFactor";
    public const string KEY_MP_LIMIT_FACTOR = "mpLimitReplayFactor";
    public const string KEY_ITEM_LIMIT_FACTOR = "itemsLimitReplayFactor";

    public void Awake()
    {
        LoadDefinitions();
			
    }

    // ** Interface methods **
    public void LoadDefinitions()
    {
			this.configType = ConfigType.Game;
			this.DefinitionXMLName = this.gameConfigXmlName;
			ParseDefinitions(configType);
			
			Dictionary<string, string> tempMap = new Dictionary<string, string>();
			
			// KEY_PURCHASE_TYPE comes from the base Configuration. Only definitions with that
			// attribute equal to "Support" are kept.
			tempMap.Add(KEY_PURCHASE_TYPE, "Support");
			supportList = filterByAttributeMap(tempMap);
			DefinitionsLoaded = true;
    }
}
