/*
 * Builds the item tab of the upgrade screen from the profile's in-game items plus the game-mode's
 * item lists. Start merges the shared list with the PVE or PVP list, then appends before-game
 * items flagged for the current mode, adding their profile data to a local item table. A card is
 * created only for listed items that have profile data, with the owned quantity passed where other
 * tabs pass a level. ShowPanel, centering and the cash popups follow the same pattern as the other
 * tabs, recording UpgradeTab.Item.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradeItem : UITabController {
	public GameObject upgradeItem;
	[SerializeField]
	private UIGrid addTarget;
	[SerializeField]
	private UITabHost tabHost;
	[SerializeField]
	private UpgradePanel upgradePanel;
	[SerializeField]
	private UpgradeUICenterController centerController;
	/// <summary>
	/// Item cards in list order. UpgradePanel.Start reads the Count, so this Start must run first.
	/// </summary>
	private List<UpgradeButton> upgradeButtonList;
	public List<UpgradeButton> UpgradeButtonList {
		get { return upgradeButtonList; }
		set { upgradeButtonList = value; }
	}

	public void Start() {
		UIPanel ownerPanel;
		UserProfileManager userProfileMgr;
		UserProfile userProfile;

		ownerPanel = NGUITools.FindInParents<UIPanel>(this.gameObject);
		userProfileMgr = Manager.UserProfileManager;
		userProfile = userProfileMgr.GetSelectedProfile();
			
		upgradeButtonList = new List<UpgradeButton>();
		
		GameObject cloneObject;
		Configuration config;
		Definition itemDef;
		List<Definition> itemList;
		UpgradeButton button;

		Dictionary<string, ItemData> itemData;
		// A copy of the in-game item table, so before-game entries can be added below without
		// changing the profile.
		itemData = new Dictionary<string, ItemData>(userProfile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem));		
		
		
		// Shared items always come first. The mode-specific list is appended after them.
		if( userProfile.GameMode == GamePlayMode.PVE ){
			itemList = UtilsExtensions.ArrayToList<Definition>(ConfigGroup.ItemConfig.GetSharedInGameItemList());
			itemList.AddRange(UtilsExtensions.ArrayToList<Definition>(ConfigGroup.ItemConfig.GetPVEInGameItemList()));
		}
		else{
			itemList = UtilsExtensions.ArrayToList<Definition>(ConfigGroup.ItemConfig.GetSharedInGameItemList());
			itemList.AddRange(UtilsExtensions.ArrayToList<Definition>(ConfigGroup.ItemConfig.GetPVPInGameItemList()));
		}
		for( int i = 0; i < ConfigGroup.ItemConfig.BeforeItemList.Count; ++i){
			itemDef = ConfigGroup.ItemConfig.BeforeItemList[i] as Definition;
			// A before-game item is included only when its attribute named after the current mode
			// (for example "PVE" or "PVP") equals "1".
			if((string) itemDef.AttributeMap[System.Enum.GetName(typeof(GamePlayMode), userProfile.GameMode)] == "1" ){
				itemList.Add(itemDef);
				
				// The before-game table is indexed directly, so a flagged item missing from it
				// throws KeyNotFoundException. An item key already present in the in-game table
				// makes the Add on the next line throw.
				ItemData itemInfo = userProfile.GetItemInfo(UserProfile.ItemDictIndex.BeforeGameItem)[itemDef.Key];
				itemData.Add( itemDef.Key, itemInfo );
			}
		}
		for (int n = 0; n < itemList.Count; n++) {
			// Listed items with no profile data get no card.
			if( itemData.ContainsKey(itemList[n].Key) ){
				config = ConfigGroup.ItemConfig;
								
				cloneObject = (GameObject)Instantiate(upgradeItem);
				cloneObject.transform.parent = addTarget.transform;
				cloneObject.transform.localScale = Vector3.one;
				cloneObject.transform.localPosition = Vector3.zero;
		
				button = cloneObject.GetComponentInChildren<UpgradeItemObj>();
				
				// The owned quantity fills the level argument of SetupButton. UpgradeItemObj
				// stores it as qty.
				button.SetupButton( ownerPanel, PurchaseType.Item, config, itemList[n], itemData[itemList[n].Key].Qty );
				
				button.OnNotEnoughCash = OnNotEnoughCash;
				upgradeButtonList.Add(button);
			}
		}
		addTarget.Reposition();
		// Starts hidden and without animation until the tab host selects it.
		ShowPanel(false, false);
	}
	
	public override void ShowPanel(bool show) {
		ShowPanel(show, true);
	}
	
	public override void ShowPanel(bool show, bool playAnimation) {
		base.ShowPanel(show, playAnimation);
		if (show) {
			for (int n = 0; n < upgradeButtonList.Count; n++) {
				 upgradeButtonList[n].transform.parent.gameObject.SetActive(true);
				upgradeButtonList[n].RefreshButton();
			}
			// Re-lays out the grid only when switching in from another tab.
			if (upgradePanel.currentTab != UpgradeTab.Item) {
				addTarget.Reposition();
			}
			upgradePanel.currentTab = UpgradeTab.Item;
			upgradePanel.CurrentGrid = 0;
		} else {
			for (int n = 0; n < upgradeButtonList.Count; n++) {
				 upgradeButtonList[n].transform.parent.gameObject.SetActive(false);
			}
		}
		centerController.updateInfo();
	}
	/// <summary>
	/// Selects index 0 and springs the scroll view to center the first item card.
	/// </summary>
	public override void CenterPanelObject() {
		if (upgradeButtonList != null) {
			upgradePanel.CurrentGrid = 0;
			Transform transform = upgradeButtonList[upgradePanel.CurrentGrid].transform;
			centerController.Recenter(transform);
		}
	}
	/// <summary>
	/// Gem shortfalls open the shop popup. Other currencies open the transfer popup.
	/// </summary>
	public void OnNotEnoughCash(BuyUnit uType) {
		if (uType == BuyUnit.Gems) {
			Manager.PopupManager.ShowPopup(PopupType.Shop, OnShopPopupClose);	
		} else {
			Manager.PopupManager.ShowPopup(PopupType.Transfer, OnShopPopupClose);	
		}
	}
	/// <summary>
	/// Confirm and Close refresh the current tab. Cancel leaves it unchanged.
	/// </summary>
	public void OnShopPopupClose(PopupResponse response) {
		switch (response) {
		case PopupResponse.Confirm:
			if (tabHost != null) {
				tabHost.RefreshCurrentTab();
			}
			break;
		case PopupResponse.Cancel:
			break;
		case PopupResponse.Close:
			if (tabHost != null) {
				tabHost.RefreshCurrentTab();
			}
			break;
		}
	}
}
