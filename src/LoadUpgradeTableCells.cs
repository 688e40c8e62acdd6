/*
 * Builds and switches the rows of a tabbed upgrade list. On the first entry it takes the selected
 * user profile and instantiates hidden UpgradeCells under the grid: one for the selected hero, and
 * one for each special skill, army unit, base, environment unit, support entry and eligible item,
 * sorted into four tab lists. Later entries skip the building. Each entry then hides the tab shown
 * last, updates and shows the tab named by targetIndex, and finishes at once. Every cell gets
 * OnClickUpgrade, whose popup callback reruns the refresh, and an update handler that rebuilds the
 * cell's data dictionary from the profile's current level.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using System.Collections.Generic;

[ActionCategory("UIControl")]
public class LoadUpgradeTableCells : FsmStateAction
{
    [RequiredField]
    public UIScrollView panel;
    [RequiredField]
    public UIGrid cellContainer;
    [RequiredField]
    public UpgradeCell upgradeCellPrefab;
    /// <summary>
    /// Compared against UpgradeTab values cast to int; a value matching none of them leaves no tab
    /// shown.
    /// </summary>
    [RequiredField]
    public FsmInt targetIndex;

    /// <summary>
    /// One list per tab, filled by LoadAllCell and afterwards only toggled and refreshed; the hero
    /// list also holds the special-skill cells.
    /// </summary>
    private List<UpgradeCell> heroCellList;
    private List<UpgradeCell> allyCellList;
    private List<UpgradeCell> supportCellList;
    private List<UpgradeCell> itemCellList;
    private UserProfile userProfile;
    /// <summary>
    /// Set on the first OnEnter, so the cells are built only once for this action instance.
    /// </summary>
    private bool isLoadedCell;
    /// <summary>
    /// Tab shown last; it holds the int default of 0 until the first RefreshCell stores
    /// targetIndex.
    /// </summary>
    private int activedList;

    public override void OnEnter()
    {
        if (isLoadedCell)
        {
            RefreshCell();
            Finish();
            return;
        }
        isLoadedCell = true;
        // The profile is read once here and kept for all later refreshes and update handlers.
        userProfile = Manager.UserProfileManager.GetSelectedProfile();
        // Building has to come before the first refresh, which enumerates the four lists.
        LoadAllCell();
        RefreshCell();
        Finish();
        return;
    }

    public void RefreshCell()
    {
        // Hides every cell of the tab shown last; cells of other tabs are already hidden, since
        // each is created inactive.
        switch (activedList)
        {
            case (int)UpgradeTab.Hero:
            {
                foreach (UpgradeCell cell in heroCellList)
                {
                    cell.gameObject.SetActive(false);
                }
            }
            break;
            case (int)UpgradeTab.Ally:
            {
                foreach (UpgradeCell cell in allyCellList)
                {
                    cell.gameObject.SetActive(false);
                }
            }
            break;
            case (int)UpgradeTab.Support:
            {
                foreach (UpgradeCell cell in supportCellList)
                {
                    cell.gameObject.SetActive(false);
                }
            }
            break;
            case (int)UpgradeTab.Item:
            {
                foreach (UpgradeCell cell in itemCellList)
                {
                    cell.gameObject.SetActive(false);
                }
            }
            break;
        }
        // Updates each cell of the requested tab and shows it. Example: switching from Hero to
        // Ally hides the hero and special-skill cells, updates and shows the ally cells, resets
        // the scroll view and records Ally.
        switch (targetIndex.Value)
        {
            case (int)UpgradeTab.Hero:
            {
                foreach (UpgradeCell cell in heroCellList)
                {
                    cell.UpdateCellData(true);
                    cell.gameObject.SetActive(true);
                }
            }
            break;
            case (int)UpgradeTab.Ally:
            {
                foreach (UpgradeCell cell in allyCellList)
                {
                    cell.UpdateCellData(true);
                    cell.gameObject.SetActive(true);
                }
            }
            break;
            case (int)UpgradeTab.Support:
            {
                foreach (UpgradeCell cell in supportCellList)
                {
                    cell.UpdateCellData(true);
                    cell.gameObject.SetActive(true);
                }
            }
            break;
            case (int)UpgradeTab.Item:
            {
                foreach (UpgradeCell cell in itemCellList)
                {
                    cell.UpdateCellData(true);
                    cell.gameObject.SetActive(true);
                }
            }
            break;
            // An unmatched index shows nothing, though the previous tab was still hidden above.
            default:
            break;
        }
        // The scroll position is reset only on a tab change, so refreshing the same tab, such as
        // after a purchase, keeps the scroll offset.
        if (activedList != targetIndex.Value)
        {
            panel.ResetPosition();
        }
        activedList = targetIndex.Value;
        // The grid is laid out again after the set of active cells has changed.
        cellContainer.Reposition();
    }

    /// <summary>
    /// Creates each of the four lists or empties it, then builds every tab's cells.
    /// </summary>
    public void LoadAllCell()
    {
        if (heroCellList == null)
        {
            heroCellList = new List<UpgradeCell>();
        }
        else
        {
            heroCellList.Clear();
        }
        if (allyCellList == null)
        {
            allyCellList = new List<UpgradeCell>();
        }
        else
        {
            allyCellList.Clear();
        }
        if (supportCellList == null)
        {
            supportCellList = new List<UpgradeCell>();
        }
        else
        {
            supportCellList.Clear();
        }
        if (itemCellList == null)
        {
            itemCellList = new List<UpgradeCell>();
        }
        else
        {
            itemCellList.Clear();
        }
        // The hero cell is built before the special skills, so it heads the hero list.
        LoadHeroUpgradeCell();
        LoadSPUpgradeCell();
        LoadAllyUpgradeCell();
        LoadSupportUpgradeCell();
        LoadItemUpgradeCell();
        cellContainer.Reposition();
    }

    /// <summary>
    /// Flattens a definition into the string dictionary that UpgradeCell.SetupCell takes. Id and
    /// name come from def; a level of -1 selects the unlevelled path, and any other level looks up
    /// that level's definition in config for the level, buy unit, price and one attribute pair.
    /// </summary>
    public Dictionary<string, string> DefToCellDict(Definition def, Configuration config, int level)
    {
        Dictionary<string, string> dict = new Dictionary<string, string>();
        dict.Add(UpgradeCell.KEY_ID, def.Key);
        dict.Add(UpgradeCell.KEY_NAME, def.GetAttributeValue(UpgradeCell.KEY_NAME));
        // A missing icon entry is logged and left out of the dictionary rather than added as null.
        if (def.AttributeMap[UpgradeCell.KEY_ICON] == null)
        {
            Debug.LogError("icon not find:" + def.Key);
        }
        else
        {
            dict.Add(UpgradeCell.KEY_ICON, def.GetAttributeValue(UpgradeCell.KEY_ICON));
        }
        if (level != -1)
        {
            // If config has no definition for this key and level, the dictionary keeps only id,
            // name and icon.
            ObjectLevelDefinition levelDef = config.GetSpecificLevel(def.Key, level);
            if (levelDef != null)
            {
                dict.Add(UpgradeCell.KEY_LEVEL, level.ToString());
                if (levelDef.AttributeMap[UpgradeCell.KEY_BUY_UNIT] != null)
                {
                    dict.Add(UpgradeCell.KEY_BUY_UNIT, levelDef.GetAttributeValue(UpgradeCell.KEY_BUY_UNIT));
                }
                // An upgradePrice of "Max" leaves the price key out for this level.
                if (!levelDef.GetAttributeValue("upgradePrice").Equals("Max"))
                {
                    dict.Add(UpgradeCell.KEY_PRICE, levelDef.GetAttributeValue("upgradePrice"));
                }
                
                // The attribute string is a type code and a value joined by a comma: 0 for
                // maxLife, 1 for attackDamage, 2 for rangeAtkDamage, 3 for rangeHeal, or the
                // definition's attributeType for its upgradeAttribute. Example: a level whose only
                // stat is rangeHeal 10 yields "3,10".
                string attribute = string.Empty;
                string maxLife = levelDef.GetAttributeValue("maxLife");
                if (maxLife != null)
                {
                    attribute = attribute + "0," + levelDef.GetAttributeValue("maxLife");
                }
                // upgradeAttribute in the unit definition names which level attribute to read;
                // when this level defines it, it is chosen over the three fixed stats.
                if (def.AttributeMap["upgradeAttribute"] != null && levelDef.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]) != null)
                {
                    attribute += (!string.IsNullOrEmpty(attribute)) ? "," : string.Empty;
                    attribute = def.GetAttributeValue("attributeType") + "," + levelDef.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]);
                }
                else if (levelDef.GetAttributeValue("attackDamage") != null)
                {
                    attribute += (!string.IsNullOrEmpty(attribute)) ? "," : string.Empty;
                    attribute = "1," + levelDef.GetAttributeValue("attackDamage");
                }
                else if (levelDef.GetAttributeValue("rangeAtkDamage") != null)
                {
                    attribute += (!string.IsNullOrEmpty(attribute)) ? "," : string.Empty;
                    attribute ="2," + levelDef.GetAttributeValue("rangeAtkDamage");
                }
                else if (levelDef.GetAttributeValue("rangeHeal") != null)
                {
                    attribute += (!string.IsNullOrEmpty(attribute)) ? "," : string.Empty;
                    attribute = "3," + levelDef.GetAttributeValue("rangeHeal");
                }
                // No attribute key is added when no stat matched.
                if (!string.IsNullOrEmpty(attribute))
                {
                    dict.Add(UpgradeCell.KEY_ATTRIBUTES, attribute);
                }
            }
        }
        else
        {
            // Level -1 entries are priced from unlockPrice, else from upgradePrice, else "0".
            if (def.AttributeMap[UpgradeCell.KEY_BUY_UNIT] != null)
            {
                dict.Add(UpgradeCell.KEY_BUY_UNIT, def.GetAttributeValue(UpgradeCell.KEY_BUY_UNIT));
            }
            if (def.AttributeMap["unlockPrice"] != null)
            {
                dict.Add(UpgradeCell.KEY_PRICE, def.GetAttributeValue("unlockPrice"));
            }
            else if (def.AttributeMap["upgradePrice"] != null)
            {
                dict.Add(UpgradeCell.KEY_PRICE, def.GetAttributeValue("upgradePrice"));
            }
            else
            {
                dict.Add(UpgradeCell.KEY_PRICE, "0");
            }
            // Exact runtime type comparison, so a subclass of ItemConfiguration would take the
            // locked branch. Items show their held quantity: 3 held gives "0,x 3".
            if (config.GetType() == typeof(ItemConfiguration))
            {
                string attribute = "0,";
                int qty = 0;
                // The in-game item dictionary is checked first; otherwise the quantity is read
                // from the before-game items.
                if (userProfile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem).ContainsKey(def.Key))
                {
                    qty = userProfile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem)[def.Key].Qty;
                }
                else
                {
                    qty = userProfile.GetItemInfo(UserProfile.ItemDictIndex.BeforeGameItem)[def.Key].Qty;
                }
                attribute += "x " + qty;
                dict.Add(UpgradeCell.KEY_ATTRIBUTES, attribute);
            }
            else
            {
                // Every other level -1 entry is flagged as locked.
                dict.Add(UpgradeCell.KEY_LOCKED, "True");
            }
        }
        return dict;
    }

    /// <summary>
    /// Builds the single cell for the profile's selected hero, found by its internal key, at the
    /// profile's hero level.
    /// </summary>
    public void LoadHeroUpgradeCell()
    {
        UpgradeCell newCell = Object.Instantiate(upgradeCellPrefab) as UpgradeCell;
        Radical.SetParent(newCell.gameObject, cellContainer.gameObject);
        newCell.transform.localScale = Vector3.one;
        Definition heroUnitDef = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(userProfile.SelectedHeroKey);
        newCell.name = userProfile.SelectedHeroKey;
        newCell.KeyId = heroUnitDef.Key;
        newCell.PurchaseType = PurchaseType.Hero;
        newCell.SetupCell(DefToCellDict(heroUnitDef, ConfigGroup.ArmyUnitConfig, userProfile.HeroLevel));
        newCell.HandleClickUpgrade = OnClickUpgrade;
        // HandleUpdateHeroCell reads HeroLevel again each time it runs, so it reflects the level
        // at that moment.
        newCell.HandleUpdateCell = HandleUpdateHeroCell;
        // Cells start hidden; RefreshCell shows only the chosen tab.
        newCell.gameObject.SetActive(false);
        heroCellList.Add(newCell);
    }

    public void HandleUpdateHeroCell(UpgradeCell cell)
    {
        Definition heroUnitDef = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(cell.KeyId);
        cell.SetupCell(DefToCellDict(heroUnitDef, ConfigGroup.ArmyUnitConfig, userProfile.HeroLevel));
    }

    /// <summary>
    /// One cell per entry in the profile's special-skill levels; LevelNum has to be an integer
    /// string or int.Parse throws.
    /// </summary>
    public void LoadSPUpgradeCell()
    {
        int cellCount = 0;
        // Iterates a copy of the profile dictionary, so the enumeration doesn't depend on the
        // profile's own dictionary staying unchanged during setup.
        Dictionary<string, ObjectLevelDefinition> spLvDict = new Dictionary<string, ObjectLevelDefinition>(userProfile.SPLevel);
        foreach (KeyValuePair<string, ObjectLevelDefinition> item in spLvDict)
        {
            Configuration configuration = ConfigGroup.SpConfig;
            Definition unitDef = configuration.GetDefinitionByInternalKey(item.Key);
            UpgradeCell newCell = Object.Instantiate(upgradeCellPrefab) as UpgradeCell;
            Radical.SetParent(newCell.gameObject, cellContainer.gameObject);
            newCell.transform.localScale = Vector3.one;
            newCell.name = item.Key;
            newCell.KeyId = item.Key;
            newCell.PurchaseType = PurchaseType.SpecialSkill;
            newCell.SetupCell(DefToCellDict(unitDef, ConfigGroup.SpConfig, int.Parse(item.Value.LevelNum)));
            newCell.HandleClickUpgrade = OnClickUpgrade;
            newCell.HandleUpdateCell = HandleUpdateSPCell;
            newCell.gameObject.SetActive(false);

            // Special-skill cells go in the hero list, so they show and hide with the Hero tab.
            heroCellList.Add(newCell);
            cellCount++;
        }
    }

    void HandleUpdateSPCell(UpgradeCell cell)
    {
        Definition spDef = ConfigGroup.SpConfig.GetDefinitionByInternalKey(cell.KeyId);
        cell.SetupCell(DefToCellDict(spDef, ConfigGroup.SpConfig, int.Parse(userProfile.SPLevel[cell.KeyId].LevelNum)));
    }

    /// <summary>
    /// One cell per army unit in AllArmyLevel, at its parsed level.
    /// </summary>
    public void LoadAllyUpgradeCell()
    {
        int cellCount = 0;
        Dictionary<string, ObjectLevelDefinition> unitLvDict = new Dictionary<string, ObjectLevelDefinition>(userProfile.AllArmyLevel);
        foreach (KeyValuePair<string, ObjectLevelDefinition> item in unitLvDict)
        {
            Configuration configuration = ConfigGroup.ArmyUnitConfig;
            // AllArmyLevel also holds environment-unit levels, which LoadSupportUpgradeCell reads;
            // keys that aren't army units get no ally cell.
            if (!ConfigGroup.ArmyUnitConfig.IsUnitKey(item.Key))
            {
                configuration = ConfigGroup.EnvUnitConfig;
                continue;
            }

            Definition unitDef = configuration.GetDefinitionByInternalKey(item.Key);
            UpgradeCell newCell = Object.Instantiate(upgradeCellPrefab) as UpgradeCell;
            Radical.SetParent(newCell.gameObject, cellContainer.gameObject);
            newCell.transform.localScale = Vector3.one;
            ((UnityEngine.Object)(newCell)).name = item.Key;
            newCell.KeyId = item.Key;
            newCell.PurchaseType = PurchaseType.Unit;
            newCell.SetupCell(DefToCellDict(unitDef, ConfigGroup.ArmyUnitConfig, int.Parse(item.Value.LevelNum)));
            newCell.HandleClickUpgrade = OnClickUpgrade;
            newCell.HandleUpdateCell = HandleUpdateAllyCell;
            newCell.gameObject.SetActive(false);
            allyCellList.Add(newCell);
            cellCount++;
        }
    }

    void HandleUpdateAllyCell(UpgradeCell cell)
    {
        Definition allyDef = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(cell.KeyId);
        cell.SetupCell(DefToCellDict(allyDef, ConfigGroup.ArmyUnitConfig, int.Parse(userProfile.AllArmyLevel[cell.KeyId].LevelNum)));
    }

    /// <summary>
    /// Fills the Support tab in a fixed order: the base, then each environment unit in EnvUnitList
    /// order, then the mpGeneratorLevel entry, then the remaining AllSupportLevel entries that
    /// GameConfig defines.
    /// </summary>
    public void LoadSupportUpgradeCell()
    {
        int cellCount = 0;
        
        // Base Upgrade
        Definition baseDef = ConfigGroup.EnvUnitConfig.BaseDef;
        UpgradeCell newCell = Object.Instantiate(upgradeCellPrefab) as UpgradeCell;
        Radical.SetParent(newCell.gameObject, cellContainer.gameObject);
        newCell.transform.localScale = Vector3.one;
        ((UnityEngine.Object)(newCell)).name = baseDef.Key;
        newCell.KeyId = baseDef.Key;
        newCell.PurchaseType = PurchaseType.EnvUnit;
        // The base's level comes from GetCurrectLevelByKey rather than from a level dictionary.
        newCell.SetupCell(DefToCellDict(baseDef, ConfigGroup.EnvUnitConfig, userProfile.GetCurrectLevelByKey(baseDef.Key)));
        newCell.HandleClickUpgrade = OnClickUpgrade;
        newCell.HandleUpdateCell = HandleUpdateBaseCell;
        newCell.gameObject.SetActive(false);
        supportCellList.Add(newCell);
        
        // Environment-unit levels are read from the army level dictionary; each EnvUnitList key
        // has to be present there, or the lookup throws.
        Dictionary<string, ObjectLevelDefinition> envLvDict = new Dictionary<string, ObjectLevelDefinition>(userProfile.AllArmyLevel);
        List<Definition> envDefList = ConfigGroup.EnvUnitConfig.EnvUnitList.ArrayToList<Definition>();
        for (int i = 0; i < envDefList.Count;i++)
        {
            int level = int.Parse(envLvDict[envDefList[i].Key].LevelNum);
            newCell = Object.Instantiate(upgradeCellPrefab) as UpgradeCell;
            Radical.SetParent(newCell.gameObject, cellContainer.gameObject);
            newCell.transform.localScale = Vector3.one;
            ((UnityEngine.Object)(newCell)).name = envDefList[i].Key;
            newCell.KeyId = envDefList[i].Key;
            newCell.PurchaseType = PurchaseType.EnvUnit;
            newCell.SetupCell(DefToCellDict(envDefList[i], ConfigGroup.EnvUnitConfig, level));
            newCell.HandleClickUpgrade = OnClickUpgrade;
            newCell.HandleUpdateCell = HandleUpdateEnvUnitCell;
            newCell.gameObject.SetActive(false);
            supportCellList.Add(newCell);
        }


        // mpGeneratorLevel is built ahead of the loop so it comes first among support cells; the
        // loop skips it so it gets no second cell. AllSupportLevel has to contain this key.
        ObjectLevelDefinition itemData = userProfile.AllSupportLevel["mpGeneratorLevel"];
        baseDef = ConfigGroup.GameConfig.GetDefinitionByInternalKey("mpGeneratorLevel");
        newCell = Object.Instantiate(upgradeCellPrefab) as UpgradeCell;
        Radical.SetParent(newCell.gameObject, cellContainer.gameObject);
        newCell.transform.localScale = Vector3.one;
        ((UnityEngine.Object)(newCell)).name = baseDef.Key;
        newCell.KeyId = baseDef.Key;
        newCell.PurchaseType = PurchaseType.Support;
        newCell.SetupCell(DefToCellDict(baseDef, ConfigGroup.GameConfig, int.Parse(itemData.LevelNum)));
        newCell.HandleClickUpgrade = OnClickUpgrade;
        newCell.HandleUpdateCell = HandleUpdateSupportCell;
        newCell.gameObject.SetActive(false);
        supportCellList.Add(newCell);

        Dictionary<string, ObjectLevelDefinition> supportLvDict = new Dictionary<string, ObjectLevelDefinition>(userProfile.AllSupportLevel);

        foreach (KeyValuePair<string, ObjectLevelDefinition> item in supportLvDict)
        {
            if (item.Key == "mpGeneratorLevel")
                continue;

            Configuration configuration = ConfigGroup.GameConfig;
            baseDef = configuration.GetDefinitionByInternalKey(item.Key);
            // The base and the environment units, also in AllSupportLevel, have their cells above.
            if (baseDef == null)
                continue;
            newCell = Object.Instantiate(upgradeCellPrefab) as UpgradeCell;
            Radical.SetParent(newCell.gameObject, cellContainer.gameObject);
            newCell.transform.localScale = Vector3.one;
            ((UnityEngine.Object)(newCell)).name = item.Key;
            // The cell's KeyId is the definition's key, while the object's name is the dictionary
            // key.
            newCell.KeyId = baseDef.Key;
            newCell.PurchaseType = PurchaseType.Support;
            newCell.SetupCell(DefToCellDict(baseDef, ConfigGroup.GameConfig, int.Parse(item.Value.LevelNum)));
            newCell.HandleClickUpgrade = OnClickUpgrade;
            newCell.HandleUpdateCell = HandleUpdateSupportCell;
            newCell.gameObject.SetActive(false);
            supportCellList.Add(newCell);
        }
    }

    void HandleUpdateBaseCell(UpgradeCell cell)
    {
        Definition baseDef = ConfigGroup.EnvUnitConfig.GetDefinitionByInternalKey(cell.KeyId);
        cell.SetupCell(DefToCellDict(baseDef, ConfigGroup.EnvUnitConfig, userProfile.GetCurrectLevelByKey(baseDef.Key)));
    }

    /// <summary>
    /// Environment units read their level from AllArmyLevel, the same source used when their cells
    /// were built.
    /// </summary>
    void HandleUpdateEnvUnitCell(UpgradeCell cell)
    {
        Definition envDef = ConfigGroup.EnvUnitConfig.GetDefinitionByInternalKey(cell.KeyId);
        cell.SetupCell(DefToCellDict(envDef,ConfigGroup.EnvUnitConfig, int.Parse(userProfile.AllArmyLevel[cell.KeyId].LevelNum)));
    }

   /// <summary>
   /// AllSupportLevel is indexed with the cell's KeyId, which was set from the definition's key, so
   /// that key has to appear in AllSupportLevel.
   /// </summary>
   void HandleUpdateSupportCell(UpgradeCell cell)
    {
        Definition supportDef = ConfigGroup.GameConfig.GetDefinitionByInternalKey(cell.KeyId);
        cell.SetupCell(DefToCellDict(supportDef, ConfigGroup.GameConfig, int.Parse(userProfile.AllSupportLevel[cell.KeyId].LevelNum)));
    }

    //LoadItemUpgradeCell
    public void LoadItemUpgradeCell()
    {
        // Item cells come from three definition sources: shared in-game items, PVE in-game items,
        // and before-game items whose PVE attribute is "1".
        UpgradeCell newCell;
        Definition itemDef;
        // A copy of the in-game item dictionary, extended below with the before-game PVE items, so
        // that one lookup decides which definitions get a cell.
        Dictionary<string, ItemData> inGameItemDict = new Dictionary<string, ItemData>(userProfile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem));
        List<Definition> itemDefList = ConfigGroup.ItemConfig.GetSharedInGameItemList().ArrayToList<Definition>();
        itemDefList.AddRange(ConfigGroup.ItemConfig.GetPVEInGameItemList().ArrayToList<Definition>());
        for (int i = 0; i < ConfigGroup.ItemConfig.BeforeItemList.Count; i++)
        {
            itemDef = (Definition)ConfigGroup.ItemConfig.BeforeItemList[i];
            if ((string)itemDef.AttributeMap["PVE"] == "1")
            {
                itemDefList.Add(itemDef);
                int qty = 0;
                // Dictionary.Add throws if this key is already among the in-game items.
                inGameItemDict.Add(itemDef.Key, userProfile.GetItemInfo(UserProfile.ItemDictIndex.BeforeGameItem)[itemDef.Key]);
            }
        }
        for (int i = 0; i < itemDefList.Count; i++)
        {
            // Only definitions the player holds an entry for get a cell; a shared in-game item
            // absent from the merged dictionary is skipped.
            if (inGameItemDict.ContainsKey(itemDefList[i].Key))
            {
                newCell = Object.Instantiate(upgradeCellPrefab) as UpgradeCell;
                Radical.SetParent(newCell.gameObject, cellContainer.gameObject);
                newCell.transform.localScale = Vector3.one;
                ((UnityEngine.Object)(newCell)).name = itemDefList[i].Key;
                newCell.KeyId = itemDefList[i].Key;
                newCell.PurchaseType = PurchaseType.Item;
                // Level -1 sends items down DefToCellDict's unlevelled path, where the held
                // quantity becomes the attribute.
                newCell.SetupCell(DefToCellDict(itemDefList[i], ConfigGroup.ItemConfig, -1));
                newCell.HandleClickUpgrade = OnClickUpgrade;
                newCell.HandleUpdateCell = HandleUpdateItemCell;
                newCell.gameObject.SetActive(false);
                itemCellList.Add(newCell);
            }
        }
    }
    
    /// <summary>
    /// Rebuilds from the profile's current quantities, which DefToCellDict reads on each call.
    /// </summary>
    void HandleUpdateItemCell(UpgradeCell cell)
    {
        Definition itemDef = ConfigGroup.ItemConfig.GetDefinitionByInternalKey(cell.KeyId);
        cell.SetupCell(DefToCellDict(itemDef, ConfigGroup.ItemConfig, -1));
    }

    /// <summary>
    /// Opens the upgrade popup for the clicked cell's purchase type and key; the completion
    /// callback ignores its bool and refreshes whichever tab targetIndex names at that time.
    /// </summary>
    public void OnClickUpgrade(UpgradeCell cell)
    {
        Manager.UpgradeManager.ShowUpgradePopup(cell.PurchaseType, cell.KeyId, delegate(bool state)
        {
            RefreshCell();
        });
    }
}
