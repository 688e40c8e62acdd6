/*
 * Lists the skills whose level entry is not "-1" and shows each one's total damage. Validation
 * blocks leaving the page until at least one key is selected in the slot group, showing a warning
 * popup and sound otherwise. Refresh uses the same layer and dimming rules as the other panels,
 * keyed to the "Skill" tab.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SelectSkill : SelectPanel
{
    [SerializeField]
    private GameObject selectButtonObject;
    [SerializeField]
    private SlotGroupControl slotGroupControl;

    private List<SelectButton> selectButtons;

    public void Start()
    {
        TitleKey = "txt_SelectSkill";

        uiTabHost = NGUITools.FindInParents<UITabHost>(this.gameObject);
        UserProfile userProfile = Manager.UserProfileManager.GetSelectedProfile();
        selectButtons = new List<SelectButton>();

        // The loop walks a copy of the profile's skill-level dictionary, so profile changes during
        // setup cannot break the enumeration.
        Dictionary<string, ObjectLevelDefinition> SPDict = new Dictionary<string, ObjectLevelDefinition>(userProfile.SPLevel);

        GameObject gameObject;
        Definition def;
        SelectButton selectButton;
        Configuration spConfig = ConfigGroup.SpConfig;

        foreach (KeyValuePair<string, ObjectLevelDefinition> entry in SPDict)
        {
            if (entry.Value.LevelNum != "-1")
            {
                def = spConfig.GetDefinitionByInternalKey(entry.Key);

                gameObject = (GameObject)GameObject.Instantiate(selectButtonObject);
                gameObject.transform.parent = this.transform;
                gameObject.transform.localScale = Vector3.one;
                selectButton = gameObject.GetComponentInChildren<SelectButton>();
                selectButton.pressHandler = new SelectButton.PressHandler(SelectButtonPressed);
                selectButton.SetupButton(def);

                selectButton.SetupButton(def);

                // Total damage is the sum, over each damage key present on the level entry, of
                // that damage times the definition's hit count at the same index. A 12.5 damage
                // hit 4 times plus a 10 damage hit once gives 60.
                float damageValue = 0f;
                for (int a = 0; a < ConfigGroup.SpConfig.KEY_ATTACK_DAMAGE.Length; a++)
                {
                    if (entry.Value.HasAttribute(ConfigGroup.SpConfig.KEY_ATTACK_DAMAGE[a]))
                    {
                        // Invariant culture makes "12.5" parse the same on every device locale.
                        // KEY_ATTACK_HIT_COUNT must cover every index used in KEY_ATTACK_DAMAGE,
                        // and a missing or malformed value makes float.Parse throw.
                        damageValue += float.Parse(entry.Value.GetAttributeValue(ConfigGroup.SpConfig.KEY_ATTACK_DAMAGE[a]), System.Globalization.CultureInfo.InvariantCulture) * float.Parse(def.GetAttributeValue(ConfigGroup.SpConfig.KEY_ATTACK_HIT_COUNT[a]), System.Globalization.CultureInfo.InvariantCulture);
                    }
                }

                selectButton.Labels[0].text = damageValue.ToString();

                selectButtons.Add(selectButton);

            }

        }
        this.gameObject.GetComponent<UITable>().Reposition();
        Refresh();
    }

	public override bool ValidateSelectPage () {
        // One selected key is enough to pass.
        if (slotGroupControl.GetSelectedSlotKeyList().Count >= 1)
            return true;

        Localization loc = Localization.instance;
        Hashtable data = new Hashtable();
        data.Add("Title", loc.Get("txt_SelectSkill"));
        data.Add("Message", loc.Get("txt_WarnSelectSkill"));
        // The popup shows only a blank confirm button, because the close and cancel buttons are
        // hidden.
        data.Add("ConfirmButtonLabel", " ");
        data.Add("CloseButtonVisible", "False");
        data.Add("CancelButtonVisible", "False");
        data.Add("PopupIcon", "icon_notice");
        Manager.PopupManager.ShowPopup(PopupType.Message, null, data);
        Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Warning);

        // Returning false stops both the back and continue buttons before they save or switch
        // tabs.
        return false;
	}

    public override void Refresh()
    {
        int layer = 2;
        // Buttons join the UI layer only while the "Skill" tab is current and stay on layer 2
        // otherwise.
        if (uiTabHost.CurrentTab!= null && uiTabHost.CurrentTab.Panel.name == "Skill")
            layer = LayerMask.NameToLayer("UI");

        foreach (SelectButton selectButton in selectButtons)
        {
            selectButton.gameObject.layer = layer;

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

    public SelectButton GetSelectedItemByKey(string itemKey)
    {
        foreach (SelectButton selectButton in selectButtons)
        {
            if (selectButton.Def.Key == itemKey)
                return selectButton;
        }

        return null;
    }

    public void LockAllButton(bool isLock)
    {
        foreach (SelectButton selectButton in selectButtons)
        {
            selectButton.LockButton(isLock);
        }
    }

    public void SelectButtonPressed(SelectButton selectButton)
    {
        slotGroupControl.InfoPanel.setupInfo(SelectionTab.Skill, selectButton.Def);
        slotGroupControl.InfoPanel.showInfo(true);

        // As on the ally page, only an accepted skill is flagged and dimmed.
        if (slotGroupControl.AddToSlot(selectButton.Def))
        {
            selectButton.inSlot = true;
            selectButton.LockButton(true);
            Debug.Log("add to slot " + selectButton.Def.Key);
        }
    }
}
