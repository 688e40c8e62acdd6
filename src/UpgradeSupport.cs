/*
 * Builds the support tab of the upgrade screen. Start instantiates one grid item per upgradeable
 * entry, wires an UpgradeAlliesButton into each and keeps the buttons in upgradeButtonList in the
 * order they were added. ShowPanel later shows or hides those same buttons, refreshes them, and
 * has the shared UpgradeUICenterController redraw its info. CenterPanelObject springs the scroll
 * view onto the first button. A cash shortage on a support button opens a shop or transfer popup,
 * and closing that popup refreshes the tab host's current tab.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class UpgradeSupport : UITabController
{
	public GameObject upgradeCreatureItem;

	public GameObject upgradeSupportItem;

	[SerializeField]
	private UIGrid addTarget;

	[SerializeField]
	private UITabHost tabHost;

	[SerializeField]
	private UpgradePanel upgradePanel;

	[SerializeField]
	private UpgradeUICenterController centerController;

	/// <summary>
	/// Only Start fills this list, so it is null until Start runs, and CenterPanelObject checks for
	/// that. Index 0 is always the base item.
	/// </summary>
	private List<UpgradeButton> upgradeButtonList;

	public List<UpgradeButton> UpgradeButtonList
	{
		get
		{
			return this.upgradeButtonList;
		}
		set
		{
			this.upgradeButtonList = value;
		}
	}

	/// <summary>
	/// Items are added in a fixed order: the base, then every unit in EnvUnitList, then the
	/// mpGeneratorLevel support entry, then every other support level in the profile. Each level
	/// string goes through int.Parse, so a non-numeric LevelNum throws FormatException and stops
	/// the setup partway.
	/// </summary>
	public void Start()
	{
		UIPanel uIPanel = NGUITools.FindInParents<UIPanel>(base.gameObject);
		UserProfileManager userProfileManager = Manager.UserProfileManager;
		this.upgradeButtonList = new List<UpgradeButton>();
		GameObject gameObject = (GameObject)UnityEngine.Object.Instantiate(this.upgradeCreatureItem);
		gameObject.transform.parent = this.addTarget.transform;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = Vector3.zero;
		Definition baseDef = ConfigGroup.EnvUnitConfig.BaseDef;
		GameObject gameObject2 = Manager.UpgradeManager.SetUpModel(baseDef);
		gameObject2.transform.parent = gameObject.transform;
		gameObject2.transform.localScale = new Vector3(0.8f, 0.8f, 0.8f);
		gameObject2.transform.localPosition = new Vector3(0f, -65f, -6f);
		ObjectLevelDefinition currectLevel = userProfileManager.GetSelectedProfile().GetCurrectLevel(ConfigGroup.EnvUnitConfig, baseDef.Key);
		UpgradeButton componentInChildren = gameObject.GetComponentInChildren<UpgradeAlliesButton>();
		componentInChildren.SetupButton(uIPanel, PurchaseType.Base, ConfigGroup.EnvUnitConfig, baseDef, int.Parse(currectLevel.LevelNum));
		this.upgradeButtonList.Add(componentInChildren);
		// The profile's army levels are copied, then looked up by each unit key. A unit with no
		// entry in AllArmyLevel throws KeyNotFoundException.
		Dictionary<string, ObjectLevelDefinition> dictionary = new Dictionary<string, ObjectLevelDefinition>(userProfileManager.GetSelectedProfile().AllArmyLevel);
		List<Definition> list = UtilsExtensions.ArrayToList<Definition>(ConfigGroup.EnvUnitConfig.EnvUnitList);
		int i = 0;
		int count = list.Count;
		while (i < count)
		{
			int num = int.Parse(dictionary[list[i].Key].LevelNum);
			gameObject = (GameObject)UnityEngine.Object.Instantiate(this.upgradeCreatureItem);
			gameObject.transform.parent = this.addTarget.transform;
			gameObject.transform.localScale = Vector3.one;
			gameObject.transform.localPosition = Vector3.zero;
			GameObject gameObject3 = Manager.UpgradeManager.SetUpModel(list[i]);
			gameObject3.transform.parent = gameObject.transform;
			gameObject3.transform.localScale = Vector3.one;
			// A model whose key contains "D01" is placed 40 units higher than other units (y -25
			// instead of -65).
			if (list[i].Key.Contains("D01"))
			{
				gameObject3.transform.localPosition = new Vector3(0f, -25f, 0f);
			}
			else
			{
				gameObject3.transform.localPosition = new Vector3(0f, -65f, 0f);
			}
			componentInChildren = gameObject.GetComponentInChildren<UpgradeAlliesButton>();
			componentInChildren.SetupButton(uIPanel, PurchaseType.Unit, ConfigGroup.EnvUnitConfig, list[i], num);
			this.upgradeButtonList.Add(componentInChildren);
			i++;
		}
		// The mpGeneratorLevel entry is added by itself first, so it always comes before the other
		// support items. The loop below skips that key so it is not added twice.
		ObjectLevelDefinition objectLevelDefinition = userProfileManager.GetSelectedProfile().AllSupportLevel["mpGeneratorLevel"];
		baseDef = ConfigGroup.GameConfig.GetDefinitionByInternalKey("mpGeneratorLevel");
		gameObject = (GameObject)UnityEngine.Object.Instantiate(this.upgradeSupportItem);
		gameObject.transform.parent = this.addTarget.transform;
		gameObject.transform.localScale = Vector3.one;
		gameObject.transform.localPosition = Vector3.zero;
		componentInChildren = gameObject.GetComponentInChildren<UpgradeAlliesButton>();
		componentInChildren.SetupButton(uIPanel, PurchaseType.Support, ConfigGroup.GameConfig, baseDef, int.Parse(objectLevelDefinition.LevelNum));
		this.upgradeButtonList.Add(componentInChildren);
		Dictionary<string, ObjectLevelDefinition> dictionary2 = new Dictionary<string, ObjectLevelDefinition>(userProfileManager.GetSelectedProfile().AllSupportLevel);
		// The loop runs over a copy, so changes to the profile's dictionary during setup cannot
		// break the enumeration.
		foreach (KeyValuePair<string, ObjectLevelDefinition> pair in dictionary2)
		{
			if (!(pair.Key == "mpGeneratorLevel"))
			{
				Configuration gameConfig = ConfigGroup.GameConfig;
				baseDef = gameConfig.GetDefinitionByInternalKey(pair.Key);
				gameObject = (GameObject)UnityEngine.Object.Instantiate(this.upgradeSupportItem);
				gameObject.transform.parent = this.addTarget.transform;
				gameObject.transform.localScale = Vector3.one;
				gameObject.transform.localPosition = Vector3.zero;
				componentInChildren = gameObject.GetComponentInChildren<UpgradeAlliesButton>();
				componentInChildren.SetupButton(uIPanel, PurchaseType.Support, gameConfig, baseDef, int.Parse(pair.Value.LevelNum));
				// Only these support buttons get the cash-shortage handler. The base, unit and
				// mpGeneratorLevel buttons set up above do not get it here.
				componentInChildren.OnNotEnoughCash = OnNotEnoughCash;
				this.upgradeButtonList.Add(componentInChildren);
			}
		}
		this.addTarget.Reposition();
		// Right after building, the tab is hidden without animation, so it stays closed until
		// ShowPanel(true) is called.
		this.ShowPanel(false, false);
	}

	/// <summary>
	/// This overload always plays the animation.
	/// </summary>
	public override void ShowPanel(bool show)
	{
		this.ShowPanel(show, true);
	}

	public override void ShowPanel(bool show, bool playAnimation)
	{
		base.ShowPanel(show, playAnimation);
		if (show)
		{
			for (int i = 0; i < this.upgradeButtonList.Count; i++)
			{
				this.upgradeButtonList[i].transform.parent.gameObject.SetActive(true);
				this.upgradeButtonList[i].RefreshButton();
			}
			// This check runs before currentTab is overwritten below. As a result the grid is
			// repositioned only when switching in from another tab, not when Support is shown
			// again.
			if (this.upgradePanel.currentTab != UpgradeTab.Support)
			{
				this.addTarget.Reposition();
			}
			this.upgradePanel.currentTab = UpgradeTab.Support;
			this.upgradePanel.CurrentGrid = 0;
		}
		else
		{
			for (int j = 0; j < this.upgradeButtonList.Count; j++)
			{
				this.upgradeButtonList[j].transform.parent.gameObject.SetActive(false);
			}
		}
		// This also runs on hide, so the info panel matches whatever item the center controller
		// currently holds.
		this.centerController.updateInfo();
	}

	public override void CenterPanelObject()
	{
		// This guards against calls made before Start has built the list. After Start the list
		// holds at least the base button, so index 0 exists.
		if (this.upgradeButtonList != null)
		{
			this.upgradePanel.CurrentGrid = 0;
			Transform tf = this.upgradeButtonList[this.upgradePanel.CurrentGrid].transform;
			this.centerController.Recenter(tf);
		}
	}

	/// <summary>
	/// A Gems shortage opens the shop, any other currency opens the transfer popup; both refresh the
	/// tab on close.
	/// </summary>
	public void OnNotEnoughCash(BuyUnit uType)
	{
		if (uType == BuyUnit.Gems)
		{
			Manager.PopupManager.ShowPopup(PopupType.Shop, this.OnShopPopupClose, null);
		}
		else
		{
			Manager.PopupManager.ShowPopup(PopupType.Transfer, this.OnShopPopupClose, null);
		}
	}

	/// <summary>
	/// Confirm and Close both refresh the tab host's current tab when one is assigned. Cancel and
	/// any other response do nothing.
	/// </summary>
	public void OnShopPopupClose(PopupResponse response)
	{
		switch (response)
		{
		case PopupResponse.Confirm:
			if (this.tabHost != null)
			{
				this.tabHost.RefreshCurrentTab();
			}
			break;
		case PopupResponse.Cancel:
			break;
		default:
			if (response == PopupResponse.Close)
			{
				if (this.tabHost != null)
				{
					this.tabHost.RefreshCurrentTab();
				}
			}
			break;
		}
	}
}
