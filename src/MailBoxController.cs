/*
 * Tracks gifts held by Manager.Parse.ParseGift. Start launches that service's periodic gift check.
 * Each frame the unread count is recomputed to show or hide the badge label, and the mail button
 * is enabled only while gifts exist. ShowGiftPopup lists gifts as cells in a selection popup, then
 * saves in-game quantities and syncs all gifts back.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Parse;

public class MailBoxController : MonoBehaviour {
	
	[SerializeField]
	private MainMenuButton mailBoxBtn;
	
	[SerializeField]
	private UILabel lblGiftNo;
	[SerializeField]
	private GiftListItem rawCellPref;
	
	int unreadMailNo;
	
	public void Start() {
		StartCoroutine(Manager.Parse.ParseGift.FrequentCheckGift());
	}
	
	public void Update() {
		RefreshUnreadMailNo();
		if(unreadMailNo > 0) {
			lblGiftNo.text = unreadMailNo.ToString();
			if(!lblGiftNo.gameObject.activeSelf) {
				lblGiftNo.gameObject.SetActive(true);
			}
		} else {
			if(lblGiftNo.gameObject.activeSelf) {
				lblGiftNo.gameObject.SetActive(false);
			}
		}
	}
	
	public void ShowGiftPopup() {
		List<ParseObject> giftList = Manager.Parse.ParseGift.ReceiveGiftList;
		if(giftList.Count <= 0) {
			return;
		}
		
		Hashtable hashtable = new Hashtable();
		hashtable.Add("TitleVisible", "false");
		hashtable.Add("MessageVisible", "false");
		hashtable.Add("ConfirmButtonVisible", "false");
		hashtable.Add("CancelButtonVisible", "false");
		SelectCellViewPopup popup = (SelectCellViewPopup)Manager.PopupManager.ShowPopup(PopupType.SelectCellView, null, hashtable);
		
		int index = 0;
		foreach(ParseObject gift in giftList) {
			bool isRead = gift.Get<bool>("Read");
			Debug.Log(index + ":" + isRead);
			// Once 21 cells exist, the first read gift ends the list; unread gifts past that point
			// keep being added until a read one is met.
			if(index > 20 && isRead) {
				break;
			}
			Transform t = popup.CreateCell(rawCellPref.gameObject);
			GiftListItem cell = t.GetComponent<GiftListItem>();
			cell.SetupCell(gift);
			
			index++;
		}
		
		RefreshUnreadMailNo();
		Manager.UserProfileManager.GetSelectedProfile().SaveInGameQty();
		
		if(giftList.Count > 0) {
			Manager.Parse.ParseGift.SyncAllGift();
		}
	}
	
	void RefreshUnreadMailNo() {
		unreadMailNo = 0;
		List<ParseObject> giftList = Manager.Parse.ParseGift.ReceiveGiftList;
		// An empty list disables the button and leaves the count at zero; gifts that arrive later
		// re-enable it on a later frame's refresh.
		if(giftList.Count <= 0 && mailBoxBtn.isEnabled) {
			mailBoxBtn.DisableButton();
			return;
		} else if(giftList.Count > 0 && !mailBoxBtn.isEnabled) {
			mailBoxBtn.EnableButton();
		}
		foreach(ParseObject gift in giftList) {
			bool isRead = gift.Get<bool>("Read");
			if(!isRead) {
				unreadMailNo++;
			}
		}
	}
}
