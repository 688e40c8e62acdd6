/*
 * Builds the ally-unit tab of the upgrade screen. On Awake it walks the selected profile's army
 * levels and creates one card per army unit under the grid, with a frozen idle model of that unit
 * hung below it and the card's buy button wired up. Awake and SetUpModel share the cloneObject
 * field, which must point at the current card before the model is attached. ShowPanel shows or
 * hides the cards, refreshes them, tells the shared UpgradePanel which tab and grid index are
 * current, and then updates the center controller. A card that lacks funds calls back here to open
 * the shop or transfer popup.
 */
using UnityEngine;
using System.Collections.Generic;

public class UpgradeCreature : UITabController {
	public GameObject upgradeArmy;
	[SerializeField]
	private UIGrid addTarget;
	[SerializeField]
	private UITabHost tabHost;
	[SerializeField]
	private UpgradePanel upgradePanel;
	[SerializeField]
	private UpgradeUICenterController centerController;
	/// <summary>
	/// Card being built in the current loop pass. SetUpModel parents the model to it, so it must be
	/// assigned first.
	/// </summary>
	private GameObject cloneObject;
	/// <summary>
	/// Model most recently spawned by SetUpModel. It is overwritten for each card.
	/// </summary>
	private GameObject spriteCloneObject;
	/// <summary>
	/// Card buttons in creation order. UpgradePanel.Start reads its Count, and CenterPanelObject
	/// uses index 0.
	/// </summary>
	private List<UpgradeButton> upgradeButtonList;
	public List<UpgradeButton> UpgradeButtonList {
		get { return upgradeButtonList; }
		set { upgradeButtonList = value; }
	}

	public void Awake() {
		UIPanel ownerPanel;
		UserProfileManager userProfileMgr;
		UserProfile userProfile;
		ownerPanel = NGUITools.FindInParents<UIPanel>(this.gameObject);
		userProfileMgr = Manager.UserProfileManager;
		
		upgradeButtonList = new List<UpgradeButton>();
		
		Configuration config;
		Definition unitDef;
		
		UpgradeButton button;
		
		Dictionary<string, ObjectLevelDefinition> levelDict;
		userProfile = userProfileMgr.GetSelectedProfile();
		// Iterates a copy of the profile's level dictionary rather than the profile's own
		// dictionary.
		levelDict = new Dictionary<string, ObjectLevelDefinition>(userProfile.AllArmyLevel);
		
		foreach (KeyValuePair<string, ObjectLevelDefinition> pair in levelDict) {
			config = ConfigGroup.ArmyUnitConfig;
			// Keys that are not army units get no card, so only army units appear in this tab.
			if (!ConfigGroup.ArmyUnitConfig.IsUnitKey(pair.Key)) {
				config = ConfigGroup.EnvUnitConfig;
			} else {
				unitDef = config.GetDefinitionByInternalKey(pair.Key);
				
				// Each card is parented to the grid with unit scale and zero position. Reposition
				// later lays the cards out.
				cloneObject = (GameObject)Instantiate(upgradeArmy);
				cloneObject.transform.parent = addTarget.transform;
				cloneObject.transform.localScale = Vector3.one;
				cloneObject.transform.localPosition = Vector3.zero;
	
				SetUpModel(unitDef);
				button = cloneObject.GetComponentInChildren<UpgradeAlliesButton>();
				// The level is stored as a string, so int.Parse throws FormatException on a
				// non-numeric LevelNum.
				button.SetupButton(ownerPanel, PurchaseType.Unit, config, unitDef, int.Parse(pair.Value.LevelNum));
				button.OnNotEnoughCash = OnNotEnoughCash;
				upgradeButtonList.Add(button);
			}
		}
		addTarget.Reposition();
		// Starts hidden and without animation. The tab host shows the tab later.
		ShowPanel(false, false);
	}
	
	/// <summary>
	/// The single-argument form always animates.
	/// </summary>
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
			// Re-lays out the grid only when switching in from another tab. Re-showing the same
			// tab keeps the current layout.
			if (upgradePanel.currentTab != UpgradeTab.Ally) {
				addTarget.Reposition();
			}	
			upgradePanel.currentTab = UpgradeTab.Ally;
			// Resets the selection to the first card each time the tab is shown.
			upgradePanel.CurrentGrid = 0;
		} else {
			// Hiding deactivates each card's parent, which holds the card and its model.
			for (int n = 0; n < upgradeButtonList.Count; n++) {
				 upgradeButtonList[n].transform.parent.gameObject.SetActive(false);
			}
		}
		centerController.updateInfo();
	}
	/// <summary>
	/// Selects the first card and springs the scroll view so that card is centered.
	/// </summary>
	public override void CenterPanelObject() {
		if (upgradeButtonList != null) {
			upgradePanel.CurrentGrid = 0;
			Transform transform = upgradeButtonList[upgradePanel.CurrentGrid].transform;
			centerController.Recenter(transform);
		}
	}
	/// <summary>
	/// Gem shortfalls open the shop popup. Any other currency opens the transfer popup. Both report
	/// back to OnShopPopupClose.
	/// </summary>
	public void OnNotEnoughCash(BuyUnit uType) {
		if (uType == BuyUnit.Gems) {
			Manager.PopupManager.ShowPopup(PopupType.Shop, OnShopPopupClose);	
		} else {
			Manager.PopupManager.ShowPopup(PopupType.Transfer, OnShopPopupClose);	
		}
	}
	public void OnShopPopupClose(PopupResponse response) {
		// Confirm and Close both refresh the host's current tab so prices and affordability are
		// redrawn. Cancel leaves the tab as it is.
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
	/// <summary>
	/// Spawns the unit's model as a child of cloneObject, 65 units below the card's origin. It then
	/// freezes the model and loops its "Idle" animation, so the model serves as a still-standing
	/// preview rather than a live unit.
	/// </summary>
	public void SetUpModel(Definition unitDef){
		spriteCloneObject = SpwanModel(unitDef.Key, unitDef, Vector3.zero);
		spriteCloneObject.transform.parent = cloneObject.transform;
		spriteCloneObject.transform.localPosition = new Vector3(0, -65, 0);
		spriteCloneObject.transform.localScale = Vector3.one;
		Character character;
		character = spriteCloneObject.GetComponentInChildren<Character>();
		if(character != null){ 
			character.TriggerFreezeUnit(true);
			character.CharAnimation.animationName = "Idle";
			character.CharAnimation.useAnimationName = true;
			character.CharAnimation.loop = true;
			character.CharAnimation.state.SetAnimation(character.CharAnimation.animationName, true);
		}
	}
	
	/// <summary>
	/// Loads the unit prefab from Resources, names the instance after spawnName, disables its
	/// PlayMaker state machine and destroys its child named "HUD". If the load yields nothing,
	/// Instantiate throws ArgumentException. That exception is logged here, and null is returned.
	/// </summary>
	public GameObject SpwanModel(string spawnName, Definition unitDef, Vector3 position){
		string resourcePath = GetUnitResourcePath(unitDef);
		GameObject newUnit = null;

		try {
			newUnit = (GameObject)Instantiate(Resources.Load(resourcePath, typeof(GameObject)));
			newUnit.name = spawnName;
			newUnit.GetComponentInChildren<PlayMakerFSM>().enabled = false;
			Destroy(newUnit.transform.Find("HUD").gameObject);

		} catch(System.ArgumentException e) {
			Debug.Log("** EXCEPTION " + e.Message + " " + unitDef.AttributeMap["unitType"] + " Resource load: " + resourcePath);
		}
		return newUnit;
	}
	
	/// <summary>
	/// Resource path built from the definition key. For example, a key "X" gives
	/// "Prefabs/Creatures/Allies/Units/X".
	/// </summary>
	private string GetUnitResourcePath(Definition unitDef){
		string ret = null;
		ret = "Prefabs/Creatures/Allies/Units/" + unitDef.Key;
		return ret;
	}
}
