/*
 * Shows one shop package, taking its icon, quantity and price from the package definition for a
 * key. A purchase click buys through M3Wrapper when there is an internet connection, and otherwise
 * shows the NoInternet popup.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class ShopPackage : MonoBehaviour {
	
	public int packageIndex;
	
	[SerializeField]
	UISprite icon;

	[SerializeField]
	UILabel qtyLabel;
	
	[SerializeField]
	UILabel priceLabel;
	
	[SerializeField]
	UIButtonEventDispatcher purchaseBtn;

	[SerializeField]
	UISprite bg;
	
	string packageKey = string.Empty;
	
	public void SetupPackage(string key, int index)
	{
		packageIndex = index;
		packageKey = key;
		
		Definition packDef = ConfigGroup.PackageConfig.GetDefinitionByInternalKey(packageKey);
		
		// Each SetupPackage call adds one more click handler, so a second setup on the same item
		// makes a click purchase twice.
		purchaseBtn.ClickHandler += onClickPurchase;
		
		icon.spriteName = packDef.GetAttributeValue("icon");
		icon.MakePixelPerfect();
		
		qtyLabel.text = packDef.GetAttributeValue("quantity");
		priceLabel.text = packDef.GetAttributeValue("price");
	}
	
	public void onClickPurchase(GameObject sender) {
		Debug.Log("onClickPurchase");
		
		// The key used is the one stored by the last SetupPackage call.
		if (Manager.IsConnectedToInternet())
			Manager.M3Wrapper.PurchasePackage(packageKey);
		else
            Manager.PopupManager.ShowPopup(ConfigGroup.PopupConfig.GetMessageSettingHash("NoInternet"));
	}
	
}
