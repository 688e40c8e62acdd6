/*
 * Builds the stat read-outs for an ally's upgrade card on top of the base upgrade button: a health
 * value, an attack or heal value and the sprite name for that value, all exposed through
 * properties for display code to read. SetupButton runs the base setup first, and the base setup
 * already calls the RefreshButton override. It then adjusts the shadow, the buy label for
 * slot-limit keys and the limit icon. RefreshButton resets the stat flags and fills the texts per
 * purchase type. It reads the current level's definition for a bought entry, or the base
 * definition when the level is -1. ClickUpgrade lets the base perform the upgrade and then applies
 * the new level's skin to a hero.
 */
using UnityEngine;
using System.Globalization;

public class UpgradeAlliesButton : UpgradeButton
{
    [SerializeField]
	private UISprite limitIcon;
	bool healthEnable;
	string healthText;
	bool atkEnable;
	string atkText;
    /// <summary>
    /// Reset to icon_ATK on each refresh. It may then become the definition's upgradeIcon, or
    /// icon_Heal when a level's only attack-like value is rangeHeal.
    /// </summary>
    string atkIconName;
	bool defEnable;
	bool healEnable;
	/// <summary>
	/// Cached by the first RefreshButton that finds a Character under the parent; later refreshes
	/// reuse it. It can also be set through the property.
	/// </summary>
	Character character;
    [SerializeField]
    private UISprite shadow;

    public Character Character
    {
        get { return character; }
        set { character = value; }
    }

    public bool HealthEnable
    {
        get { return healthEnable; }
        set { healthEnable = value; }
    }

    public string HealthText
    {
        get { return healthText; }
        set { healthText = value; }
    }

    public bool AtkEnable
    {
        get { return atkEnable; }
        set { atkEnable = value; }
    }

    public string AtkText
    {
        get { return atkText; }
        set { atkText = value; }
    }

    public bool DefEnable
    {
        get { return defEnable; }
        set { defEnable = value; }
    }

    public bool HealEnable
    {
        get { return healEnable; }
        set { healEnable = value; }
    }

    public string AtkIconName
    {
        get { return atkIconName; }
        set { atkIconName = value; }
    }

    public override void SetupButton(UIPanel buttonOwner, PurchaseType type, Configuration config, Definition def, int currentLevel)
    {
        // The base setup ends by calling RefreshButton, which dispatches to the override below.
        // The stats and buttonLabel are therefore already filled when the following lines run, and
        // the Buy label set here for slot limits replaces whatever the refresh chose.
        base.SetupButton(buttonOwner, type, config, def, currentLevel);

        if (def.Key.Contains("D01") || def.Key.Contains("D02") || def.Key.Contains("PortalA"))
        {
            shadow.enabled = false;
        }
	    if(purType == PurchaseType.Support || purType == PurchaseType.Base)
	    {
		    if(def.Key == "SPSlotLimit" || def.Key == "summonSlotLimit")
		    {
			    buttonLabel = Localization.instance.Get("txt_Buy");
		    }
	    }

	    // The map value is cast to string, so the entry must hold a string. A missing entry or any
	    // other value hides the icon.
	    if (def.AttributeMap.Contains("limitedSummon") && (string)def.AttributeMap["limitedSummon"] == "1" )
	    {
		    if ( limitIcon != null)
		    {
			    limitIcon.enabled = true;
		    }
	    }
	    else
	    {
		    if (limitIcon != null)
		    {
			    limitIcon.enabled = false;
		    }
	    }
    }

    public override void RefreshButton()
    {
        base.RefreshButton();

        // Only the flags and the icon name are reset. healthText and atkText keep earlier values
        // in branches that don't assign them, such as Support and the skill branch's health, so
        // readers should check the enable flags first.
        healthEnable = false;
        atkEnable = false;
        atkIconName = "icon_ATK";

	    if (character == null)
        {
            // GetComponentInChildren on the parent searches the parent and its whole subtree, so
            // the Character can sit beside this button.
            character = gameObject.transform.parent.GetComponentInChildren<Character>();
        }

        if (character != null)
        {
            // This is an exact float test on the parent's local y. The base class applies the same
            // test to grey the icon and its background, and the skeleton is greyed here to match.
            // Nothing in this method sets the tint back to white.
            if (gameObject.transform.parent.transform.localPosition.y == 0)
            {
                character.CharAnimation.skeleton.R = Color.gray.r;
                character.CharAnimation.skeleton.G = Color.gray.g;
                character.CharAnimation.skeleton.B = Color.gray.b;
            }
        }

        if (isLocked)
        {
            // A single space keeps both labels blank. Both enable flags stay false from the reset
            // above.
            healthText = " ";
            atkText = " ";
        }
        else if (purType == PurchaseType.Unit || purType == PurchaseType.Base)
        {
            healthEnable = true;
            atkEnable = true;

            // This runs before the level branch, so a rangeHeal fallback below can still replace
            // this icon with icon_Heal.
            if(def.AttributeMap["upgradeIcon"] != null)
            {
                Debug.Log("atkIcon upgradeIcon: " + def.GetAttributeValue("upgradeIcon"));
                atkIconName = def.GetAttributeValue("upgradeIcon");
            }

            // A bought unit reads its stats from its current level's definition. Attack lookup
            // order is the attribute named by upgradeAttribute, then attackDamage, rangeAtkDamage
            // and rangeHeal. For example, a level with only rangeHeal 40 shows 40 with icon_Heal,
            // and a level with none of these hides the attack read-out.
            if (currentLevel != -1)
            {
                ObjectLevelDefinition currentDef = config.GetSpecificLevel(def.Key, currentLevel);
                string healthValue = currentDef.GetAttributeValue("maxLife");
                if (healthValue == null)
                {
                    healthEnable = false;
                    healthText = "---";
                }
                else
                {
                    healthText = healthValue;
                }

                if (def.AttributeMap["upgradeAttribute"] != null && currentDef.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]) != null)
                {
                    atkText = currentDef.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]);
                }
                else if (currentDef.GetAttributeValue("attackDamage") != null)
                {
                    atkText = currentDef.GetAttributeValue("attackDamage");
                }
                else if (currentDef.GetAttributeValue("rangeAtkDamage") != null)
                {
                    atkText = currentDef.GetAttributeValue("rangeAtkDamage");
                }
                else if (currentDef.GetAttributeValue("rangeHeal") != null)
                {
                    atkIconName = "icon_Heal";
                    atkText = currentDef.GetAttributeValue("rangeHeal");
                }
                else
                {
                    atkEnable = false;
                }
            }
            else
            {
                // For an unbought entry (level -1), stats come from the base definition's own
                // attributes. The fallback list ignores upgradeAttribute and ends with damage
                // rather than rangeHeal.
                if (def.AttributeMap["maxLife"] != null)
                {
                    string healthValue = def.GetAttributeValue("maxLife");
                    healthText = healthValue;
                }
                else
                {
                    healthEnable = false;
                    healthText = "---";
                }
                if (def.AttributeMap["attackDamage"] != null)
                {
                    atkText = def.GetAttributeValue("attackDamage");
                }
                else if (def.AttributeMap["rangeAtkDamage"] != null)
                {
                    atkText = def.GetAttributeValue("rangeAtkDamage");
                }
                else if (def.AttributeMap["damage"] != null)
                {
                    atkText = def.GetAttributeValue("damage");
                }
                else
                {
                    atkEnable = false;
                }
            }
        }
        else if (purType == PurchaseType.Hero || purType == PurchaseType.AutoHero)
        {
            healthEnable = true;
            atkEnable = true;

            // This assigns the inherited field. An unbought hero (-1) or level 0 reads level 1
            // stats, and currentLevel stays at 1 for later calls such as the skin index in
            // ClickUpgrade.
            currentLevel = Mathf.Max(currentLevel, 1);
            if (currentLevel != -1)
            {
                ObjectLevelDefinition currentDef = config.GetSpecificLevel(def.Key, currentLevel);
                // Unlike the unit branch there is no "---" fallback here. A level without maxLife
                // leaves healthText null while healthEnable stays true.
                healthText = currentDef.GetAttributeValue("maxLife");

                if (def.AttributeMap["upgradeAttribute"] != null && currentDef.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]) != null)
                {
                    atkText = currentDef.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]);
                }
                else
                {
                    // Without an upgradeAttribute value, the attack text comes from the level
                    // array through SetupAttackText.
                    SetupAttackText(def, currentLevel);
                }
            }
            else
            {
                ObjectLevelDefinition currentDef = config.GetSpecificLevel(def.Key, 1);
                healthText = currentDef.GetAttributeValue("maxLife");

                if (def.AttributeMap["upgradeAttribute"] != null && currentDef.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]) != null)
                {
                    atkText = currentDef.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]);
                }
                else
                {
                    SetupAttackText(def, currentLevel);
                }
            }
        }
        else if (purType == PurchaseType.SpecialSkill)
        {
            // Skills show only the attack read-out; healthEnable stays false from the reset.
            atkEnable = true;
            if(def.AttributeMap["upgradeIcon"] != null)
            {
                atkIconName = def.GetAttributeValue("upgradeIcon");
            }

            float damageAmount = 0;

            if (currentLevel != -1)
            {
                ObjectLevelDefinition currentDef = config.GetSpecificLevel(def.Key, currentLevel);
                if (def.AttributeMap["upgradeAttribute"] != null && currentDef.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]) != null)
                {
                    damageAmount = float.Parse(currentDef.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]), CultureInfo.InvariantCulture);
                }
                else
                {
                    // Total damage is the sum over the two parallel key arrays: each level damage
                    // times the base definition's hit count at the same index. For example,
                    // damages 12.5 and 10 with hit counts 2 and 1 give 35. Every damage key found
                    // needs its hit-count attribute in the definition, or float.Parse fails on the
                    // missing value.
                    for (int i = 0; i < ConfigGroup.SpConfig.KEY_ATTACK_DAMAGE.Length; i++)
                    {
                        if (currentDef.HasAttribute(ConfigGroup.SpConfig.KEY_ATTACK_DAMAGE[i]))
                        {
                            damageAmount += float.Parse(currentDef.GetAttributeValue(ConfigGroup.SpConfig.KEY_ATTACK_DAMAGE[i]), CultureInfo.InvariantCulture) *
                                float.Parse(def.GetAttributeValue(ConfigGroup.SpConfig.KEY_ATTACK_HIT_COUNT[i]), CultureInfo.InvariantCulture);
                        }
                    }
                }

            }
            else
            {
                ObjectLevelDefinition currentDef = config.GetSpecificLevel(def.Key, 1);

                // For an unbought skill, the attribute named by upgradeAttribute is looked up
                // first in the base definition, then in the level 1 definition. Only when neither
                // has it is the damage summed from the base definition's attributes.
                string overrideValue = null;

                if (def.AttributeMap["upgradeAttribute"] != null)
                {
                    if (def.AttributeMap[(string)def.AttributeMap["upgradeAttribute"]] != null)
                    {
                        overrideValue = def.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]);
                    }
                    else if (currentDef.HasAttribute((string)def.AttributeMap["upgradeAttribute"]))
                    {
                        overrideValue = currentDef.GetAttributeValue((string)def.AttributeMap["upgradeAttribute"]);
                    }
                }

                if (def.AttributeMap["upgradeAttribute"] != null && overrideValue != null)
                {
                    damageAmount = float.Parse(overrideValue, CultureInfo.InvariantCulture);
                }
                else
                {
                    for (int i = 0; i < ConfigGroup.SpConfig.KEY_ATTACK_DAMAGE.Length; i++)
                    {
                        if (def.AttributeMap[ConfigGroup.SpConfig.KEY_ATTACK_DAMAGE[i]] != null)
                        {
                            damageAmount += float.Parse(def.GetAttributeValue(ConfigGroup.SpConfig.KEY_ATTACK_DAMAGE[i]), CultureInfo.InvariantCulture) * 
                                 float.Parse(def.GetAttributeValue(ConfigGroup.SpConfig.KEY_ATTACK_HIT_COUNT[i]), CultureInfo.InvariantCulture);
                        }
                    }
                }
            }

            // A skill with no matching damage attributes shows 0.
            atkText = damageAmount.ToString();
        }
        else if (purType == PurchaseType.Support)
        {
	
        }
    }


    /// <summary>
    /// Reads the level entry straight from def.LevelArray at index level - 1, floored at 0: level 3
    /// uses index 2, level 0 uses index 0. For a SpecialAttackConfiguration it sums damage times
    /// hit count like the skill branch. Otherwise it takes the first of attackDamage,
    /// rangeAtkDamage and damage, and if none exists atkText keeps its earlier value.
    /// </summary>
    private void SetupAttackText(Definition def, int level)
    {
        ObjectLevelDefinition currentDef = (ObjectLevelDefinition)def.LevelArray[Mathf.Max(level - 1, 0)];

        if (config is SpecialAttackConfiguration)
        {
            float damageAmount = 0;
            for (int i = 0; i < ConfigGroup.SpConfig.KEY_ATTACK_DAMAGE.Length; i++)
            {
                if (currentDef.HasAttribute(ConfigGroup.SpConfig.KEY_ATTACK_DAMAGE[i]))
                {
                    damageAmount += float.Parse(currentDef.GetAttributeValue(ConfigGroup.SpConfig.KEY_ATTACK_DAMAGE[i]), CultureInfo.InvariantCulture) *
                        float.Parse(def.GetAttributeValue(ConfigGroup.SpConfig.KEY_ATTACK_HIT_COUNT[i]), CultureInfo.InvariantCulture);
                }
            }
            atkText = damageAmount.ToString();
        }
        else if (currentDef.HasAttribute("attackDamage"))
        {
            atkText = currentDef.GetAttributeValue("attackDamage");
        }
        else if (currentDef.HasAttribute("rangeAtkDamage"))
        {
            atkText = currentDef.GetAttributeValue("rangeAtkDamage");
        }
        else if (currentDef.HasAttribute("damage"))
        {
            atkText = currentDef.GetAttributeValue("damage");
        }
    }

    /// <summary>
    /// The base call performs the upgrade and, on success, stores the new level in currentLevel
    /// before the skin lookup reads it. For keys containing Hero, the Hero under the parent gets
    /// the skinName of entry currentLevel - 1, so level 2 uses entry 1. If the base upgrade fails,
    /// currentLevel is unchanged and the current level's skin is applied again.
    /// </summary>
    public override void ClickUpgrade()
    {
        base.ClickUpgrade();
        if ( def.Key.Contains("Hero"))
        {
            Hero hero = gameObject.transform.parent.GetComponentInChildren<Hero>();
            ObjectLevelDefinition currentDef = (ObjectLevelDefinition)def.LevelArray[currentLevel - 1];
            hero.CharAnimation.initialSkinName = currentDef.GetAttributeValue("skinName");
            
            Debug.Log("SkinName: " + currentDef.GetAttributeValue("skinName"));
            hero.CharAnimation.Initialize();
        }
    }
}
