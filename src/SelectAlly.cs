/*
 * Lists the player's usable army units as buttons in a UITable and passes presses on to the slot
 * group. Start copies the profile's army-level dictionary and skips entries at level "-1" or whose
 * key is not a unit key. For each remaining entry it clones the button prefab, wires
 * SelectButtonPressed and fills the labels with life, one damage or heal value, and mana cost.
 * Refresh puts the buttons on the UI layer only while the "Ally" tab is current, and dims those
 * already placed in a slot.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectAlly : SelectPanel
{
    [SerializeField]
    private GameObject selectButtonObject;
    [SerializeField]
    private SlotGroupControl slotGroupControl;
    private List<SelectButton> selectButtons;
    private const string KEY_SPRITE_NAME_HEAL = "icon_heal";
    
    public void Start()
    {
        
        TitleKey = "txt_SelectAlly";
        uiTabHost = NGUITools.FindInParents<UITabHost>(this.gameObject);

        UserProfileManager userProfile = Manager.UserProfileManager;
        selectButtons = new List<SelectButton>();

        // The loop walks a copy, so changes made to the profile's dictionary while the buttons are
        // built cannot break the enumeration.
        Dictionary<string, ObjectLevelDefinition> armyDict = new Dictionary<string, ObjectLevelDefinition>(userProfile.GetSelectedProfile().AllArmyLevel);
        
        GameObject gameObject;
        Definition def;
        SelectButton selectButton;
        Configuration armyConfig = ConfigGroup.ArmyUnitConfig;

        foreach (KeyValuePair<string, ObjectLevelDefinition> entry in armyDict)
        {
            // Entries whose LevelNum is the string "-1" get no button.
            if(entry.Value.LevelNum != "-1"){
            if(!ConfigGroup.ArmyUnitConfig.IsUnitKey(entry.Key))
                continue;

            def = armyConfig.GetDefinitionByInternalKey(entry.Key);

            gameObject = (GameObject)GameObject.Instantiate(selectButtonObject);
            // Parenting under this panel lets the UITable.Reposition call after the loop lay the
            // buttons out.
            gameObject.transform.parent = this.transform;
            gameObject.transform.localScale = Vector3.one;
            selectButton = gameObject.GetComponentInChildren<SelectButton>();
            selectButton.pressHandler = new SelectButton.PressHandler(SelectButtonPressed);
            selectButton.SetupButton(def);

            // The label order is fixed: 0 is life, 1 is attack or heal, 2 is mana cost. The button
            // prefab needs at least three labels.
            selectButton.Labels[0].text = entry.Value.GetAttributeValue("maxLife");

            // The checks go in order: attackDamage, then rangeAtkDamage, then rangeHeal with the
            // heal icon. A unit with both range damage and range heal shows the damage and no heal
            // icon. If none of the three is present, label 1 keeps the prefab's text.
            if (entry.Value.GetAttributeValue("attackDamage") != null)
            {
                selectButton.Labels[1].text = entry.Value.GetAttributeValue("attackDamage");
            }
            else if (entry.Value.GetAttributeValue("rangeAtkDamage") != null)
            {
                selectButton.Labels[1].text = entry.Value.GetAttributeValue("rangeAtkDamage");
            }
            else if (entry.Value.GetAttributeValue("rangeHeal")!=null)
            {
                selectButton.AttributeIcon.spriteName = KEY_SPRITE_NAME_HEAL;
                selectButton.Labels[1].text = entry.Value.GetAttributeValue("rangeHeal");
            }

            // Mana cost comes from the base unit definition, not from the level entry.
            selectButton.Labels[2].text = def.GetAttributeValue("requireMP");

            selectButtons.Add(selectButton);
        }
    }
        // Runs once every button exists, laying out the table and applying layer and lock state in
        // one pass.
        this.gameObject.GetComponent<UITable>().Reposition();
        this.Refresh();
    }

    public override void Refresh()
    {
        // Layer 2 is Unity's built-in Ignore Raycast layer. Buttons stay on it unless the Ally tab
        // is current.
        int layer = 2;
        if (uiTabHost.CurrentTab != null && uiTabHost.CurrentTab.Panel.name == "Ally")
            layer = LayerMask.NameToLayer("UI");

        foreach (SelectButton selectButton in selectButtons)
        {
            selectButton.gameObject.layer = layer;

            // inSlot is the only input here: placed units are dimmed and all others are shown at
            // full colour.
            if (selectButton.inSlot)
            {
                selectButton.LockButton(true);
            }
            else
            {
                selectButton.LockButton(false);
            }
        }
    }

    public void LockAllButton(bool isLock)
    {
        foreach (SelectButton selectButton in selectButtons)
        {
            selectButton.LockButton(isLock);
        }
    }

    /// <summary>
    /// Linear search by definition key. Returns null when no button matches.
    /// </summary>
    public SelectButton GetSelectedItemByKey(string itemKey)
    {
        foreach (SelectButton selectButton in selectButtons)
        {
            if(selectButton.Def.Key == itemKey)
                return selectButton;
        }

        return null;
    }

    public void SelectButtonPressed(SelectButton selectButton)
    {
        // The info panel updates on every press, even when the slot group rejects the unit.
        slotGroupControl.InfoPanel.setupInfo(SelectionTab.Ally, selectButton.Def);
        slotGroupControl.InfoPanel.showInfo(true);

		// The button is flagged and dimmed only when AddToSlot returns true. A rejected press
		// leaves the button unchanged.
		if (slotGroupControl.AddToSlot(selectButton.Def))
		{
			selectButton.inSlot = true;
			selectButton.LockButton(true);
			Debug.Log("add to slot " + selectButton.Def.Key);
		}
    }
}
