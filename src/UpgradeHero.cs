/*
 * Builds the hero tab of the upgrade screen. On Start it creates one card for the profile's
 * selected hero, with a model supplied by UpgradeManager and the hero level taken from the
 * profile. It then creates one card per special skill in the profile's SP level table. Cards are
 * parented to the grid and repositioned, and the tab starts hidden. ShowPanel, CenterPanelObject
 * and the cash popups work as in the ally tab, but record UpgradeTab.Hero on the shared
 * UpgradePanel.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradeHero : UITabController {
	public GameObject upgardeHeroItem;
	public GameObject upgradeSPItem;
	[SerializeField]
	private UIGrid addTarget;
	[SerializeField]
	private UITabHost tabHost;
	[SerializeField]
	private UpgradePanel upgradePanel;
	[SerializeField]
	private UIDragScrollView dragPanel;
	
	[SerializeField]
	private UpgradeUICenterController centerController;
	/// <summary>
	/// The hero card is at index 0, followed by the special-skill cards in dictionary order.
	/// UpgradePanel.Start reads the Count, so this Start must have run before it.
	/// </summary>
	private List<UpgradeButton> upgradeButtonList;
	public List<UpgradeButton> UpgradeButtonList {
		get { return upgradeButtonList; }
		set { upgradeButtonList = value; }
	}
	/// <summary>
	/// Reused for each card. After Start it refers to the last card created.
	/// </summary>
	private GameObject cloneObject;
	public void Start() {
		UIPanel ownerPanel;
		UserProfileManager userProfileMgr;
		UserProfile userProfile;
		
		ownerPanel = NGUITools.FindInParents<UIPanel>(this.gameObject);
		userProfileMgr = Manager.UserProfileManager;
		userProfile = userProfileMgr.GetSelectedProfile();
		
		upgradeButtonList = new List<UpgradeButton>();
		
		cloneObject = (GameObject)Instantiate(upgardeHeroItem);
		cloneObject.transform.parent = addTarget.transform;
		cloneObject.transform.localScale = Vector3.one;
		cloneObject.transform.localPosition = Vector3.zero;
		
		Configuration config;
		Definition unitDef;
		
		UpgradeButton button;
		// The hero card's button is fetched before the model is added, so only the card prefab's
		// own children are searched.
		button = cloneObject.GetComponentInChildren<UpgradeAlliesButton>();
		config = ConfigGroup.ArmyUnitConfig;
		// The hero definition comes from the army unit config using the profile's selected hero
		// key.
		unitDef = config.GetDefinitionByInternalKey(userProfile.SelectedHeroKey);
		GameObject heroModelObject = Manager.UpgradeManager.SetUpModel(unitDef);
		heroModelObject.transform.parent = cloneObject.transform;
		heroModelObject.transform.localScale = Vector3.one;
		// The model sits 65 units below the card, matching the offset used for ally models.
		heroModelObject.transform.localPosition = new Vector3(0, -65, 0);
		button.SetupButton(ownerPanel, PurchaseType.Hero, config, unitDef, userProfile.HeroLevel);
		button.OnNotEnoughCash = OnNotEnoughCash;
		upgradeButtonList.Add(button);
		
		Dictionary<string, ObjectLevelDefinition> levelDict;
		// Iterates a copy of the profile's special-skill levels. Each entry yields one
		// SpecialSkill card.
		levelDict = new Dictionary<string, ObjectLevelDefinition>(userProfile.SPLevel);
		
		foreach (KeyValuePair<string, ObjectLevelDefinition> pair in levelDict) {
			config = ConfigGroup.SpConfig;
			unitDef = config.GetDefinitionByInternalKey(pair.Key);
			
			cloneObject = (GameObject)Instantiate(upgradeSPItem);
			cloneObject.transform.parent = addTarget.transform;
			cloneObject.transform.localScale = Vector3.one;
			cloneObject.transform.localPosition = Vector3.zero;
			
			button = cloneObject.GetComponentInChildren<UpgradeAlliesButton>();
			// LevelNum is parsed with int.Parse, so a non-numeric value throws FormatException.
			button.SetupButton(ownerPanel, PurchaseType.SpecialSkill, config, unitDef, int.Parse(pair.Value.LevelNum));
			button.OnNotEnoughCash = OnNotEnoughCash;
			upgradeButtonList.Add(button);
		}
		addTarget.Reposition();
		// Starts hidden and without animation until the tab host shows this tab.
		ShowPanel(false, false);
	}
	
	public override void ShowPanel(bool show) {
		ShowPanel(show, true);
	}
	/// <summary>
	/// Forces the selection to index 0, the hero card, and recenters the scroll view on it.
	/// </summary>
	public override void CenterPanelObject() {
		if(upgradeButtonList != null) {
			upgradePanel.CurrentGrid = 0;
			Transform transform = upgradeButtonList[upgradePanel.CurrentGrid].transform;
			centerController.Recenter(transform);
		}
	}
	public override void ShowPanel(bool show, bool playAnimation) {
		base.ShowPanel(show, playAnimation);
		if (show){
			// The show path guards against a list that has not been built yet. The hide path below
			// iterates it directly.
			if (upgradeButtonList != null) {
				for (int n = 0; n < upgradeButtonList.Count; n++) {
					 upgradeButtonList[n].transform.parent.gameObject.SetActive(true);
					upgradeButtonList[n].RefreshButton();
				}
			}
			// Lays out the grid again only when arriving from a different tab.
			if (upgradePanel.currentTab != UpgradeTab.Hero) {
				addTarget.Reposition();
			}
			upgradePanel.currentTab = UpgradeTab.Hero;
			upgradePanel.CurrentGrid = 0;
		} else {
			for (int n = 0; n < upgradeButtonList.Count; n++) {
				 upgradeButtonList[n].transform.parent.gameObject.SetActive(false);
			}
		}
		centerController.updateInfo();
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
	/// Both Confirm and Close refresh the current tab. Cancel does nothing.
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
