/*
 * Opens the configured popup. When it closes with Confirm or Close, the current tab is refreshed
 * if a tab host is set; Cancel changes nothing.
 */
using UnityEngine;

public class BuyButton : MonoBehaviour {
	
	[SerializeField]
	PopupType popup;

	[SerializeField]
	UITabHost tabHost;
	
	public virtual void OnClick() {
			
		Manager.PopupManager.ShowPopup(popup, OnShopPopupClose);
		
	}
	
	public void OnShopPopupClose(PopupResponse response) {
		switch (response) {
			case PopupResponse.Confirm:
			if (tabHost!=null)
				tabHost.RefreshCurrentTab();
			break;
			case PopupResponse.Cancel:
			break;
			case PopupResponse.Close:
			if (tabHost!=null)
				tabHost.RefreshCurrentTab();
			break;
		}
	}
}
