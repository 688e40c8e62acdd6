/*
 * Lists items that can be taken into a battle, with the count of each that can still go into a
 * slot. In PVE, Start fills selectableItem from the before-game items flagged for the mode, using
 * the profile's owned quantity, and then subtracts one for each key already among the active
 * items. One button is made per selectableItem entry, so in other modes the list stays empty and
 * no buttons appear. A press puts one copy in a slot and lowers the count, and SlotButtonPress
 * gives one copy back.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectItem : SelectPanel
{
    [SerializeField]
    private GameObject selectButtonObject;
    [SerializeField]
    private SlotGroupControl slotGroupControl;
    /// <summary>
    /// One button per item key, used to update count labels when copies move in or out of slots.
    /// </summary>
    private Dictionary<string, SelectButton> buttonDict;
    /// <summary>
    /// Remaining count per item key. It can drop below zero after the active-item subtraction, for
    /// example quantity 0 with the item active gives -1.
    /// </summary>
    private Dictionary<string, int> selectableItem;
    private List<string> originalSelectItemKey;

    public void Start()
    {
        TitleKey = "txt_SelectItem";

        ItemConfiguration itemConfig = ConfigGroup.ItemConfig;
        UserProfileManager userProfile = Manager.UserProfileManager;
        uiTabHost = NGUITools.FindInParents<UITabHost>(this.gameObject);
        buttonDict = new Dictionary<string, SelectButton>();
        selectableItem = new Dictionary<string, int>();

        Definition def;
        GameObject gameObject;
        SelectButton selectButton;

        GamePlayMode gameMode = userProfile.GetSelectedProfile().GameMode;

        if (gameMode == GamePlayMode.PVE)
        {
            AddBeforeGameToSelectableList(userProfile.GetSelectedProfile().GameMode);
            UserProfile profile = userProfile.GetSelectedProfile();

            // Each active item key lowers its count by exactly one. Keys that are not selectable
            // are ignored.
            foreach (string key in profile.GetItemInfo(UserProfile.ItemDictIndex.ActiveItem).Keys)
            {
                if (selectableItem.ContainsKey(key))
                    selectableItem[key]--;
            }
        }

        foreach (KeyValuePair<string, int> entry in selectableItem)
        {
            def = itemConfig.GetDefinitionByInternalKey(entry.Key);

            gameObject = (GameObject)GameObject.Instantiate(selectButtonObject);
            gameObject.transform.parent = this.transform;
            gameObject.transform.localScale = Vector3.one;
            selectButton = gameObject.GetComponentInChildren<SelectButton>();
            selectButton.pressHandler = new SelectButton.PressHandler(SelectButtonPressed);
            selectButton.SetupButton(def);
            // Negative counts are clamped for display only: a count of -1 shows "x 0".
            selectButton.Labels[0].text = "x " + System.Math.Max(0, entry.Value);

            buttonDict.Add(entry.Key, selectButton);
        }
        this.gameObject.GetComponent<UITable>().Reposition();
        this.Refresh();
    }

    private void AddBeforeGameToSelectableList(GamePlayMode gameMode)
    {
        // Picks the "PVE" or "PVP" column of each item's attribute map. Only items whose flag is
        // "1" become selectable.
        string key = gameMode == GamePlayMode.PVE ? "PVE" : "PVP";
        List<Definition> beforeBattleItemList = UtilsExtensions.ArrayToList<Definition>(ConfigGroup.ItemConfig.BeforeItemList);

        for (int i = 0; i < beforeBattleItemList.Count; i++)
        {
            if ((string)beforeBattleItemList[i].AttributeMap[key] == "1")
            {

                UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
                // The profile must hold a BeforeGameItem entry for every flagged item, and a
                // repeated item key would make Add throw.
                selectableItem.Add(beforeBattleItemList[i].Key, profile.GetItemInfo(UserProfile.ItemDictIndex.BeforeGameItem)[beforeBattleItemList[i].Key].Qty);
            }
        }
    }

    public override void Refresh()
    {
        int layer = 2;
        // Buttons join the UI layer only while the "Item" tab is current and stay on layer 2
        // otherwise.
        if (uiTabHost.CurrentTab != null && uiTabHost.CurrentTab.Panel.name == "Item")
            layer = LayerMask.NameToLayer("UI");

        foreach (SelectButton selectButton in buttonDict.Values)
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

    public void SelectButtonPressed(SelectButton selectButton)
    {
        slotGroupControl.InfoPanel.setupInfo(SelectionTab.Item, selectButton.Def);
        slotGroupControl.InfoPanel.showInfo(true);

        // The count check comes first, so AddToSlot is never called for an exhausted item. With a
        // count of 1, one press leaves "x 0" and the next press is refused.
        if (selectableItem[selectButton.Def.Key] > 0 && slotGroupControl.AddToSlot(selectButton.Def))
        {
            Debug.Log("add to slot " + selectButton.Def.Key);

            if (Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVE)
            {
                selectableItem[selectButton.Def.Key]--;
                buttonDict[selectButton.Def.Key].Labels[0].text = "x " + selectableItem[selectButton.Def.Key];

                // The button is dimmed after a single copy is placed, even when copies remain: a
                // count of 3 becomes 2 and the button is still dimmed.
                selectButton.inSlot = true;
                selectButton.LockButton(true);
            }
        }
    }

    public SelectButton GetSelectedItemByKey(string itemKey)
    {
        foreach (SelectButton selectButton in buttonDict.Values)
        {
            if (selectButton.Def.Key == itemKey)
                return selectButton;
        }

        return null;
    }

    public void LockAllButton(bool isLock)
    {
        foreach (SelectButton selectButton in buttonDict.Values)
        {
            selectButton.LockButton(isLock);
        }
    }

    public void SlotButtonPress(Slot slotButton)
    {
        // Only a slot that holds a definition returns a copy. The count goes up and inSlot clears,
        // but the button stays dimmed until the next Refresh or LockButton call.
        if (Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVE && slotButton.Def != null)
        {
            // The slot's key must be in both dictionaries, or the indexers throw.
            selectableItem[slotButton.Def.Key]++;

            SelectButton selectButton = buttonDict[slotButton.Def.Key];

            selectButton.Labels[0].text = "x " + selectableItem[slotButton.Def.Key];

            selectButton.inSlot = false;
        }
    }
}
