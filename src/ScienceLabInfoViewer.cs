/*
 * Fills a detail panel from item, unit or skill data, showing the matching widget group and
 * reading name, rank, icon, stats and experience from the configuration definitions. RefreshInfo
 * branches on the runtime type of its input; data of any other type changes nothing. Level-based
 * stats come from the definition's level array and are resolved by GetActionValue, which walks a
 * dash-separated key path into nested definitions and falls back between melee, ranged and spell
 * power. Most optional widgets are null-checked, so the component also works in panels that lack
 * some of them.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class ScienceLabInfoViewer : MonoBehaviour {

    [SerializeField] private GameObject groupRobotsView;
    [SerializeField] private GameObject groupResourcesView;
    [SerializeField] private GameObject groupSkillView;

    [SerializeField] private UILabel lblName;
    [SerializeField] private UILabel lblDesc;
    [SerializeField] private UISprite spriteIcon;
    [SerializeField] private UISprite spRare;
    [SerializeField] private UISprite spBase;
    [SerializeField] private UILabel lblRank;
    [SerializeField] private UILabel lblLife;
    [SerializeField] private UILabel lblLv;
    [SerializeField] private UILabel[] lblInfo;

    [SerializeField] private UILabel lblQty;

    [SerializeField] private UISlider expBar;

    [SerializeField] private UILabel lblSkillLvName;
    [SerializeField] private UILabel lblSkillLv;
    [SerializeField] private List<UILabel> lblSkillInfoNames;
    [SerializeField] private List<UILabel> lblSkillInfoValues;

    /// <summary>
    /// Lets another component read or replace the bar that RefreshInfo fills.
    /// </summary>
    public UISlider ExpBar
    {
        get { return expBar; }
        set { expBar = value; }
    }

    private void Update()
    {
    }

    private const int UNDEFINED_VALUE = -1;

    public void RefreshInfo(BaseData inputData)
    {
        Localization local = Localization.instance;
        if (inputData is ItemData)
        {
            gameObject.SetActive(true);

            Definition itemDef = ConfigGroup.ItemConfig.GetDefinitionByInternalKey(inputData.Key);
            // Item icons use the icon name unchanged, while units and skills append "_a".
            if(itemDef.AttributeMap.ContainsKey("icon") && spriteIcon != null)
                spriteIcon.spriteName = (string)itemDef.AttributeMap["icon"];

            if (groupRobotsView != null) groupRobotsView.SetActive(false);
            if (groupSkillView != null) groupSkillView.SetActive(false);

            // Items show only the resources group, with the quantity label that only this branch
            // sets.
            if (groupResourcesView != null) groupResourcesView.SetActive(true);

            ItemData itemData = (ItemData)inputData;
            Configuration config = ConfigGroup.GetConfigByKey(itemData.Key);
            Definition def = config.GetDefinitionByInternalKey(itemData.Key);
            lblName.text = local.Get(def.GetAttributeValue("name"));
            lblQty.text = itemData.Qty.ToString();

            if (lblDesc != null)
                lblDesc.text = local.Get(def.GetAttributeValue("description"));

            if (lblRank != null)
            {
                lblRank.gameObject.SetActive(true);
                // The rank text is the "display" attribute of the RankValue child definition.
                string rank = (string)((Definition)def.ChildObjectMap["RankValue"]).AttributeMap["display"];
                lblRank.text = rank;

                if (spBase != null)
                {
                    // S, A, B, C and Item each map to a base color; any other rank falls back to
                    // the B color.
                    switch (rank)
                    {
                        case "S":
                            spBase.color = InvCell.COLOR_BASE_RANK_S;
                            break;
                        case "A":
                            spBase.color = InvCell.COLOR_BASE_RANK_A;
                            break;
                        case "B":
                            spBase.color = InvCell.COLOR_BASE_RANK_B;
                            break;
                        case "C":
                            spBase.color = InvCell.COLOR_BASE_RANK_C;
                            break;
                        case "Item":
                            spBase.color = InvCell.COLOR_BASE_SP;
                            break;
                        default:
                            spBase.color = InvCell.COLOR_BASE_RANK_B;
                            break;
                    }
                }

                // The rare marker shows only for A and S items.
                bool shouldShowRare = (rank == "A" || rank == "S") ? true : false;
                if (spRare != null)
                {
                    spRare.gameObject.SetActive(shouldShowRare);
                }
            }
        }
        else if (inputData is UnitData)
        {
            gameObject.SetActive(true);

            Definition unitDef = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(inputData.Key);
            // Unit icons are read without a key check and use the "_a" variant.
            if (spriteIcon != null)
                spriteIcon.spriteName = (string)unitDef.AttributeMap["icon"] + "_a";

            if (groupRobotsView != null) groupRobotsView.SetActive(true);
            if (groupResourcesView != null) groupResourcesView.SetActive(false);
            if (groupSkillView != null) groupSkillView.SetActive(false);

            // Units never show the rare marker, whatever their rank.
            if (spRare != null) spRare.gameObject.SetActive(false);

            UnitData unitData = (UnitData)inputData;
            Configuration config = ConfigGroup.GetConfigByKey(unitData.Key);
            Definition unitConfigDef = config.GetDefinitionByInternalKey(unitData.Key);

            if (lblName != null)
            {
                // A definition without a name attribute shows an empty name.
                if (unitConfigDef.AttributeMap.ContainsKey("name"))
                {
                    lblName.text = local.Get(unitConfigDef.GetAttributeValue("name"));
                }
                else
                    lblName.text = string.Empty;
            }
                
            if (lblRank != null)
            {
                lblRank.gameObject.SetActive(true);
                Definition rankDef = (Definition)unitConfigDef.ChildObjectMap["RankValue"];
                string rank = (string)rankDef.AttributeMap["display"];
                lblRank.text = rank;

                if (spBase != null)
                {
                    switch (rank)
                    {
                        case "S":
                            spBase.color = InvCell.COLOR_BASE_RANK_S;
                            break;
                        case "A":
                            spBase.color = InvCell.COLOR_BASE_RANK_A;
                            break;
                        case "B":
                            spBase.color = InvCell.COLOR_BASE_RANK_B;
                            break;
                        case "C":
                            spBase.color = InvCell.COLOR_BASE_RANK_C;
                            break;
                        case "Item":
                            spBase.color = InvCell.COLOR_BASE_SP;
                            break;
                        default:
                            spBase.color = InvCell.COLOR_BASE_RANK_B;
                            break;
                    }
                }
            }

            if (lblLife != null)
                lblLife.text = unitData.SummonLife + "";

            lblLv.text = "" + unitData.Level;

            // Keeps the index inside the level array: level 0 reads entry 0, and level 12 with 10
            // entries reads entry 9.
            int clampLv = Mathf.Clamp(unitData.Level, 1, unitConfigDef.LevelArray.Count);
            ObjectLevelDefinition levelDef = (ObjectLevelDefinition)unitConfigDef.LevelArray[clampLv - 1];

            // Max life, and first melee power, which GetActionValue replaces with ranged or spell
            // power when the melee path is missing.
            lblInfo[0].text = GetActionValue(levelDef, "maxLife");
            lblInfo[1].text = GetActionValue(levelDef, "actions-melee-1-power");

            if (expBar != null)
            {
                // The bar shows progress inside the current level. With minimums 100 and 250 and
                // 175 exp, it reads 75 / 150 = 0.5.
                int minExpByLv = ExpConfiguration.GetMinExpByLevel(unitData.ExpType, unitData.Level);
                int minExpByNextLv = ExpConfiguration.GetMinExpByLevel(unitData.ExpType, unitData.Level + 1);

                float twoExpDiff = unitData.Exp - minExpByLv;
                // When the next level's minimum is -1, the bar stays empty.
                if (minExpByNextLv == -1)
                {
                    expBar.value = 0;
                }
                else
                {
                    expBar.value = twoExpDiff / (minExpByNextLv - minExpByLv);
                }
                
            }
        }
        else if (inputData is SkillData)
        {
            // Skills hide rank and rare marker, and the base always takes the special color set
            // below.
            if (groupResourcesView != null) groupResourcesView.SetActive(false);
            if (groupRobotsView != null) groupRobotsView.SetActive(false);
            if (groupSkillView != null) groupSkillView.SetActive(true);

            if (lblRank != null)
            {
                lblRank.gameObject.SetActive(false);
            }

            if (spRare != null) spRare.gameObject.SetActive(false);

            Definition spDataDef = ConfigGroup.SpConfig.GetDefinitionByInternalKey(inputData.Key);

            if (spDataDef.AttributeMap.ContainsKey("icon") && spriteIcon != null)
                spriteIcon.spriteName = (string)spDataDef.AttributeMap["icon"] + "_a";

            SkillData skillData = (SkillData)inputData;
            Configuration config = ConfigGroup.GetConfigByKey(skillData.Key);
            Definition spConfigDef = config.GetDefinitionByInternalKey(skillData.Key);

            if (lblName != null)
            {
                if (spConfigDef.AttributeMap.ContainsKey("name"))
                {
                    lblName.text = local.Get(spConfigDef.GetAttributeValue("name"));
                }
                else
                    lblName.text = string.Empty;
            }

            if (lblSkillLvName != null)
            {
                // The level caption label is shown with fixed text.
                lblSkillLvName.text = "Lv:";
                lblSkillLvName.gameObject.SetActive(true);
            }

            if (lblSkillLv != null)
            {
                lblSkillLv.text = "" + skillData.Level;
                lblSkillLv.gameObject.SetActive(true);
            }

            // Same clamp as for units, so out-of-range levels read the first or last level entry.
            int clampLv = Mathf.Clamp(skillData.Level, 1, spConfigDef.LevelArray.Count);
            ObjectLevelDefinition levelDef = (ObjectLevelDefinition)spConfigDef.LevelArray[clampLv - 1];

            // attributeString gives two parallel lists: display names, and key paths into the
            // level definition.
            string attString = spConfigDef.GetAttributeValue("attributeString");

            if (spBase != null)
            {
                spBase.color = InvCell.COLOR_BASE_SP;
            }

            List<string> attNames = SpecialAttackConfiguration.GetAttributeNamesByString(attString);
            // Label slots beyond the parsed count are hidden, so two attributes in four slots show
            // two.
            for (int i = 0; i < lblSkillInfoNames.Count; i++)
            {
                if (i < attNames.Count)
                {
                    lblSkillInfoNames[i].gameObject.SetActive(true);
                    lblSkillInfoNames[i].text = attNames[i] + ":";
                }
                else
                {
                    lblSkillInfoNames[i].gameObject.SetActive(false);
                }
            }

            List<string> attValues = SpecialAttackConfiguration.GetAttributeValueKeyByString(attString);
            for (int i = 0; i < lblSkillInfoValues.Count; i++)
            {
                if (i < attValues.Count)
                {
                    lblSkillInfoValues[i].gameObject.SetActive(true);
                    // Each value is resolved on the clamped level's definition.
                    lblSkillInfoValues[i].text = GetActionValue(levelDef, attValues[i]);
                }
                else
                {
                    lblSkillInfoValues[i].gameObject.SetActive(false);
                }
            }

            // Same within-level fraction as for units, with -1 again leaving the bar empty.
            if (expBar != null)
            {
                int minExpByLv = ExpConfiguration.GetMinExpByLevel(skillData.ExpType, skillData.Level);
                int minExpByNextLv = ExpConfiguration.GetMinExpByLevel(skillData.ExpType, skillData.Level + 1);

                float twoExpDiff = skillData.Exp - minExpByLv;
                if (minExpByNextLv == -1)
                {
                    expBar.value = 0;
                }
                else
                {
                    expBar.value = twoExpDiff / (minExpByNextLv - minExpByLv);
                }
            }
        }
	}

    /// <summary>
    /// Resolves a dash-separated path: "actions-melee-1-power" follows children "actions", "melee"
    /// and "1", then reads attribute "power". A path without a dash reads an attribute directly on
    /// the level definition.
    /// </summary>
    protected string GetActionValue(ObjectLevelDefinition levelDef, string attKeyPath)
    {
        string[] attKeys = attKeyPath.Split('-');
        try
        {
            if (attKeys.Length == 1)
            {
                return levelDef.GetAttributeValue(attKeys[0]);
            }

            Definition tempDef = (Definition)levelDef.ChildObjectMap[attKeys[0]];

            for (int i = 1; i < attKeys.Length - 1; i++)
            {
                tempDef = (Definition)tempDef.ChildObjectMap[attKeys[i]];
            }

            return tempDef.GetAttributeValue(attKeys[attKeys.Length - 1]);
        }
        catch (Exception)
        {
            // Any exception on the path, such as a missing child key, tries melee, then ranged,
            // then spell power. Any other path, or a failed spell lookup, returns "-----".
            if (attKeyPath == "actions-melee-1-power")
                return GetActionValue(levelDef, "actions-ranged-1-power");

            if (attKeyPath == "actions-ranged-1-power" )
                return GetActionValue(levelDef, "actions-spell-1-power");
            return "-----";
        }
    }
}
