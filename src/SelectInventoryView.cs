using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The inventory window of the select menu: one cell per skill, robot and item the player owns,
/// built like the science lab's robot list. A cell's press goes to SelectMenuUIController.SelectData,
/// which puts the cell's data into the slot being chosen.
/// </summary>
public class SelectInventoryView : MonoBehaviour
{
	[SerializeField]
	private InvCell rawInvCell;
	[SerializeField]
	private UIGrid invCellContainer;
	[SerializeField]
	private GameObject window;
	[SerializeField]
	private SelectMenuUIController uiController;

	private List<InvCell> inventoryList = new List<InvCell>();
	private bool isShowingWindow = false;

	public bool IsShowingWindow
	{
		get { return isShowingWindow; }
	}

	/// <summary>
	/// Every cell made so far, the unused ones inactive; cells are reused from the front on each
	/// refresh.
	/// </summary>
	public List<InvCell> InventoryList
	{
		get { return inventoryList; }
	}

	/// <summary>
	/// The profile's inventory data of one type, in key order and, for the same key, in slot
	/// order. Skill, Robot and Item come from the inventory; Resource from the resource items.
	/// </summary>
	public static List<BaseData> SortInvDataByType(InvDataType type)
	{
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		List<BaseData> result = new List<BaseData>();
		if (type == InvDataType.Resource)
		{
			foreach (ItemData item in profile.GetItemInfo(UserProfile.ItemDictIndex.Resource).Values)
				result.Add(item);
		}
		else
		{
			foreach (BaseData data in profile.InvData.Values)
			{
				if ((type == InvDataType.Skill && data is SkillData)
				    || (type == InvDataType.Robot && data is UnitData)
				    || (type == InvDataType.Item && data is ItemData))
					result.Add(data);
			}
		}

		result.Sort(delegate(BaseData a, BaseData b) {
			int byKey = string.CompareOrdinal(a.Key, b.Key);
			return byKey != 0 ? byKey : a.SlotID.CompareTo(b.SlotID);
		});
		return result;
	}

	/// <summary>
	/// Fills the cells with the sorted skills, robots and items, in that order.
	/// </summary>
	public void RefreshRobotListContent()
	{
		List<BaseData> dataList = new List<BaseData>();
		dataList.AddRange(SortInvDataByType(InvDataType.Skill));
		dataList.AddRange(SortInvDataByType(InvDataType.Robot));
		dataList.AddRange(SortInvDataByType(InvDataType.Item));

		for (int i = 0; i < dataList.Count; i++)
		{
			if (inventoryList.Count <= i)
				inventoryList.Add(NGUITools.AddChild(invCellContainer.gameObject, rawInvCell.gameObject).GetComponent<InvCell>());
			InvCell invCell = inventoryList[i];
			invCell.gameObject.SetActive(true);
			invCell.SetupCell(dataList[i]);
			ClickObjectEventListener.Get(invCell.gameObject, invCell).onPress = uiController.SelectData;
		}

		// remove unused cells in list
		for (int i = dataList.Count; i < inventoryList.Count; i++)
		{
			inventoryList[i].gameObject.SetActive(false);
		}

		invCellContainer.Reposition();
	}

	/// <summary>
	/// Hides the cells whose data sits in one of the given inventory slots.
	/// </summary>
	public void HideInventoryCell(List<int> slotIdList)
	{
		foreach (InvCell invCell in inventoryList)
		{
			if (invCell.BaseData != null && slotIdList.Contains(invCell.BaseData.SlotID))
				invCell.gameObject.SetActive(false);
		}
		invCellContainer.Reposition();
	}

	public void CallInventoryWindow()
	{
		window.SetActive(true);
		isShowingWindow = true;
	}

	public void CloseInventoryWindow()
	{
		window.SetActive(false);
		isShowingWindow = false;
	}
}
