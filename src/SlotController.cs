using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Owns the pick slots of the selection screen, rebuilding them per tab like SelectTableController
/// does its cells. Picks fill the first empty slot, and a slot's taps go to the handler given to
/// AddSlots.
/// </summary>
public class SlotController : MonoBehaviour
{
	[SerializeField]
	private GameObject slotPrefab;

	// Made here rather than in Start, because SelectionController.Start adds the first slots.
	public List<Slot> slotList = new List<Slot>();

	/// <summary>
	/// The number of slots that hold no definition.
	/// </summary>
	public int emptySlotCount
	{
		get
		{
			int count = 0;
			foreach (Slot slot in slotList)
			{
				if (slot.Def == null)
					count++;
			}
			return count;
		}
	}

	/// <summary>
	/// Replaces the slots with one per entry of defList; a null entry gives an empty slot. A
	/// slot's id is its index in defList.
	/// </summary>
	public void AddSlots(SelectionTab currentTab, List<Definition> defList, Slot.ClickSlotHandler clickDelegate)
	{
		RemoveAllSlots();

		for (int i = 0; i < defList.Count; i++)
		{
			Slot slot = NGUITools.AddChild(gameObject, slotPrefab).GetComponentInChildren<Slot>();
			slot.SetupSlot(currentTab, defList[i], i, clickDelegate);
			slotList.Add(slot);
		}

		UIGrid grid = GetComponent<UIGrid>();
		if (grid != null)
			grid.Reposition();
	}

	/// <summary>
	/// Puts def into the first empty slot, keeping that slot's tab, id and handler. Nothing
	/// happens when every slot is filled.
	/// </summary>
	public void AddToEmptySlot(Definition def)
	{
		foreach (Slot slot in slotList)
		{
			if (slot.Def == null)
			{
				slot.SetupSlot(def);
				return;
			}
		}
	}

	public void ClearSlot(Slot slot)
	{
		slot.ClearSlot();
	}

	public void RemoveAllSlots()
	{
		foreach (Slot slot in slotList)
		{
			Destroy(slot.gameObject);
		}
		slotList.Clear();
	}

	/// <summary>
	/// The keys of the filled slots in slot order, in a new list each call.
	/// </summary>
	public List<string> GetSelectedSlotKeyList()
	{
		List<string> keyList = new List<string>();
		foreach (Slot slot in slotList)
		{
			if (slot.Def != null)
				keyList.Add(slot.Def.Key);
		}
		return keyList;
	}
}
