/*
 * Opens the Transfer popup, then refreshes the current tab after Confirm or Close; Cancel leaves
 * it alone.
 */
using UnityEngine;

public class TransferButton : MonoBehaviour {
		
	[SerializeField]
	UITabHost tabHost;
	
	public virtual void OnClick() {
			
		Manager.PopupManager.ShowPopup(PopupType.Transfer, OnShopPopupClose);
		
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
