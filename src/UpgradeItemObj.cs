/*
 * Card button for a consumable item in the upgrade screen. It keeps the owned quantity and, on
 * each refresh, shows it as "x N", labels the button as a buy with the item's price, and flags a
 * shortfall when the player's coins or gems are below that price. Clicking buys the item through
 * UpgradeManager, refreshes the current tab on success and closes the last panel either way.
 */
using UnityEngine;

public class UpgradeItemObj : UpgradeButton {
	private const string KEY_BUY_UNIT = "buyUnit";
	private const string KEY_UPGRADE_PRICE = "upgradePrice";
	private const string KEY_UNLOCK_LEVEL = "unlockLevel";
	private const string KEY_UNLOCK_PRICE = "unlockPrice";
	
	private int qty;

	private bool healthEnable;
	private bool atkEnable;
	private bool defEnable;
	private string defText;
	private bool healEnable;
	
	public int Qty {
		get { return qty; }
		set { qty = value; }
	}
	
	public bool HealthEnable {
		get { return healthEnable; }
		set { healthEnable = value; }
	}
	public bool AtkEnable {
		get { return atkEnable; }
		set { atkEnable = value; }
	}
	public bool DefEnable {
		get { return defEnable; }
		set { defEnable = value; }
	}
	public string DefText {
		get { return defText; }
		set { defText = value; }
	}
	public bool HealEnable {
		get { return healEnable; }
		set { healEnable = value; }
	}
	
	/// <summary>
	/// Stores the quantity locally before the base setup runs.
	/// </summary>
	public override void SetupButton(UIPanel buttonOwner, PurchaseType type, Configuration config, Definition def, int qty) {
		this.qty = qty;
		base.SetupButton(buttonOwner, type, config, def, qty);
	}
	
	public override void RefreshButton() {
		base.RefreshButton();
		// Clears the stat flags on each refresh.
		healthEnable = false;
		atkEnable = false;
		healEnable = false;
		
		upgradeIcon.MakePixelPerfect();
		
		
		// Items never reach a max level, so the buy path always stays available.
		isMaxLevel = false;
		
		buttonLabel = Localization.instance.Get("txt_Buy");
		// A missing buyUnit attribute defaults to "0", and a missing upgradePrice defaults to 0.
		// Enum.Parse accepts the numeric string, so "0" maps to the enum member with value 0.
		string useBuyType = def.AttributeMap[KEY_BUY_UNIT] == null ? "0" : def.AttributeMap[KEY_BUY_UNIT].ToString();
		int priceThisItem = def.AttributeMap[KEY_UPGRADE_PRICE] == null ? 0 : int.Parse(def.AttributeMap[KEY_UPGRADE_PRICE].ToString());
		BuyUnit eBuyType = (BuyUnit) System.Enum.Parse(typeof(BuyUnit), useBuyType);
		
		buyUnitBool = true;
		
		
		buyAmountLabel = priceThisItem.ToString();
		
		UserProfile userProfile;
		
		userProfile = Manager.UserProfileManager.GetSelectedProfile();
		// Quantity is re-read from the profile on each refresh. The in-game table takes priority
		// over the before-game table, whose indexer throws if the key is in neither.
		if( userProfile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem).ContainsKey(def.Key) )
			qty = userProfile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem)[def.Key].Qty;
		else{
			qty = userProfile.GetItemInfo(UserProfile.ItemDictIndex.BeforeGameItem)[def.Key].Qty;
		}
		defText = "x " + qty;
		// Coins pay only for coin-priced items. Every other buy unit is checked against gems.
		int playerCash = (eBuyType == BuyUnit.Coins) ? userProfile.Coins : userProfile.Gems;
		
		// For example, a price of 50 with 30 coins sets notEnoughCash. It is only ever set to true
		// here.
		if (playerCash < priceThisItem) {
			notEnoughCash = true;
		}
	}
	public override void ClickUpgrade() {
		Debug.Log("upgrade called");
		// A successful purchase refreshes the active tab. The last panel is closed whether or not
		// the purchase succeeded.
		if (Manager.UpgradeManager.PurchaseItem(this.def.Key)) {
			tabHost.CurrentTab.RefreshTab(false);
		}
		
		Manager.PanelManager.CloseLastPanel();
	}
	
}
