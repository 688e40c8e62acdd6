using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The row of pick slots under the select tabs. The slots show the picks of the current tab:
/// RefreshSlotGroup loads them from the profile and SaveSlot writes them back, as the back and
/// continue buttons do around a tab change. panelTabSeq, tabTypes and selectPanel share indices.
/// </summary>
public class SlotGroupControl : MonoBehaviour
{
	[SerializeField]
	private InfoPanel infoPanel;
	[SerializeField]
	private UITabHost tabHost;
	[SerializeField]
	private UITab[] panelTabSeq;
	[SerializeField]
	private SelectionTab[] tabTypes;
	[SerializeField]
	private SelectPanel[] selectPanel;
	[SerializeField]
	private Slot[] slots;

	public InfoPanel InfoPanel
	{
		get { return infoPanel; }
	}

	void Start()
	{
		RefreshSlotGroup();
	}

	/// <summary>
	/// Puts def into the first empty slot of the current tab. Refused (false) when the tab's
	/// slots are full or one of them already holds the same key.
	/// </summary>
	public bool AddToSlot(Definition def)
	{
		int limit = GetSlotLimit(CurrentTabType());
		Slot emptySlot = null;
		for (int i = 0; i < limit; i++)
		{
			if (slots[i].Def == null)
			{
				if (emptySlot == null)
					emptySlot = slots[i];
			}
			else if (slots[i].Def.Key == def.Key)
			{
				return false;
			}
		}
		if (emptySlot == null)
			return false;

		emptySlot.SetupSlot(def);
		return true;
	}

	/// <summary>
	/// The keys of the current tab's filled slots in slot order, in a new list each call.
	/// </summary>
	public List<string> GetSelectedSlotKeyList()
	{
		List<string> keyList = new List<string>();
		foreach (Slot slot in slots)
		{
			if (slot.gameObject.activeSelf && slot.Def != null)
				keyList.Add(slot.Def.Key);
		}
		return keyList;
	}

	/// <summary>
	/// Writes the current tab's picks to the profile, the way SelectionController saves its slots;
	/// picked items become the profile's active items.
	/// </summary>
	public void SaveSlot()
	{
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		List<string> keyList = GetSelectedSlotKeyList();
		switch (CurrentTabType())
		{
		case SelectionTab.Hero:
			if (keyList.Count > 0)
			{
				profile.SelectedHeroKey = keyList[0];
				profile.SaveSelectedHero(keyList[0]);
			}
			break;
		case SelectionTab.Skill:
			profile.SelectedSP = keyList;
			profile.SaveSelectedSP();
			break;
		case SelectionTab.Ally:
			profile.SelectedArmy = keyList;
			profile.SaveSelectedArmy();
			break;
		case SelectionTab.Item:
			Dictionary<string, ItemData> activeItem = profile.GetItemInfo(UserProfile.ItemDictIndex.ActiveItem);
			Dictionary<string, ItemData> ownedItem = profile.GetItemInfo(UserProfile.ItemDictIndex.BeforeGameItem);
			activeItem.Clear();
			foreach (string key in keyList)
			{
				// The level is the owned item's, which ItemManager hands to the item component.
				int level = ownedItem.ContainsKey(key) ? ownedItem[key].Level : 1;
				activeItem.Add(key, new ItemData(key, 1, level));
			}
			break;
		}
	}

	/// <summary>
	/// Shows as many slots as the current tab allows, filled with its picks from the profile.
	/// </summary>
	public void RefreshSlotGroup()
	{
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		SelectionTab tab = CurrentTabType();
		List<string> keyList = new List<string>();
		Configuration config = ConfigGroup.ArmyUnitConfig;
		switch (tab)
		{
		case SelectionTab.Hero:
			keyList.Add(profile.SelectedHeroKey == string.Empty ? "Hero01" : profile.SelectedHeroKey);
			break;
		case SelectionTab.Skill:
			config = ConfigGroup.SpConfig;
			keyList = profile.SelectedSP;
			break;
		case SelectionTab.Ally:
			keyList = profile.SelectedArmy;
			break;
		case SelectionTab.Item:
			config = ConfigGroup.ItemConfig;
			keyList = new List<string>(profile.GetItemInfo(UserProfile.ItemDictIndex.ActiveItem).Keys);
			break;
		}

		int limit = GetSlotLimit(tab);
		for (int i = 0; i < slots.Length; i++)
		{
			// Cleared first, so an ally model from the last tab does not stay under the slot.
			slots[i].ClearSlot();
			slots[i].gameObject.SetActive(i < limit);
			Definition def = (i < limit && i < keyList.Count) ? config.GetDefinitionByInternalKey(keyList[i]) : null;
			slots[i].SetupSlot(tab, def, i, HandleSlotClicked);
		}
	}

	/// <summary>
	/// A tapped slot gives its pick back to the tab's panel, then empties.
	/// </summary>
	private void HandleSlotClicked(Slot sender)
	{
		SelectPanel panel = CurrentPanel();
		if (panel is SelectItem)
		{
			((SelectItem)panel).SlotButtonPress(sender);
		}
		else
		{
			SelectButton button = null;
			if (panel is SelectAlly)
				button = ((SelectAlly)panel).GetSelectedItemByKey(sender.Def.Key);
			else if (panel is SelectSkill)
				button = ((SelectSkill)panel).GetSelectedItemByKey(sender.Def.Key);
			if (button != null)
				button.inSlot = false;
		}

		sender.ClearSlot();
		if (panel != null)
			panel.Refresh();
	}

	private int CurrentIndex()
	{
		for (int i = 0; i < panelTabSeq.Length; i++)
		{
			if (tabHost.CurrentTab == panelTabSeq[i])
				return i;
		}
		return -1;
	}

	private SelectionTab CurrentTabType()
	{
		int index = CurrentIndex();
		return index < 0 ? SelectionTab.Hero : tabTypes[index];
	}

	private SelectPanel CurrentPanel()
	{
		int index = CurrentIndex();
		return index < 0 ? null : selectPanel[index];
	}

	/// <summary>
	/// The profile's limit for the tab, at most the number of slots in the row.
	/// </summary>
	private int GetSlotLimit(SelectionTab tab)
	{
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		int limit = slots.Length;
		switch (tab)
		{
		case SelectionTab.Hero:
			limit = 1;
			break;
		case SelectionTab.Skill:
			limit = profile.SpSlotLimit;
			break;
		case SelectionTab.Ally:
			limit = profile.SummonLimit;
			break;
		}
		return Mathf.Min(limit, slots.Length);
	}
}
