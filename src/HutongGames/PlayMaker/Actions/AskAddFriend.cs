/*
 * Offers to add the currently selected profile as a friend, as a PlayMaker state action. OnEnter
 * finishes at once when no profile is selected or the profile is already in the friend list.
 * Otherwise ShowAddFriendPopup builds a message popup and places a copy of rawFriendItem in it,
 * set up with that profile. HandleAddFriendPopup receives the answer: Confirm either adds the
 * friend and sends FINISHED, or, with 20 or more friends, shows a warning popup whose Confirm
 * sends FINISHED through HandleAddFriendWarningdPopup. Manager.Parse.SelectFrdProfile is shared
 * state, cleared after Confirm or Cancel.
 */
using System;
using System.Collections;
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
	[Tooltip("Ask AddFriend")]
	[ActionCategory("Game Logic - Main Game")]
	public class AskAddFriend : FsmStateAction
	{
		const string EVENT_NAME_GO_TO_MAINPAGE = "GameCore/GO_TO_MAIN_PAGE";
		const string EVENT_NAME_FINISHED = "FINISHED";

		[Tooltip("Level Manager")]
		[CheckForComponent(typeof(LevelManager))]
		[RequiredField]
		public FsmOwnerDefault gameObject;
		
		/// <summary>
		/// Kept so a later call resets the open popup's content instead of showing another popup
		/// with another friend item.
		/// </summary>
		private MessagePopup askFrdPopup;
		/// <summary>
		/// Prefab cloned into the popup when it is first created, so it must be assigned before the
		/// state runs.
		/// </summary>
		public FriendListItem rawFriendItem;

		private Localization loc;

	
		public override void Reset()
		{
			
		}
		
		public override void OnEnter()
		{
			// Cached for the popup texts, including those built later in the response handlers.
			loc = Localization.instance;

			if (Manager.Parse.SelectFrdProfile == null || Manager.Parse.ParseFriend.FriendObjectList.Contains(Manager.Parse.SelectFrdProfile))
			{
				Fsm.Event(EVENT_NAME_FINISHED);
				return;
			}
			
			ShowAddFriendPopup();
		}
		
		public void ShowAddFriendPopup(){
			Hashtable tPopupInfo = new Hashtable();
			
			tPopupInfo.Add("Title", loc.Get("txt_AddFriend"));
			tPopupInfo.Add("Message", loc.Get("txt_AddFriendMsg"));
			tPopupInfo.Add("CloseButtonVisible", "false");
			tPopupInfo.Add("Image", "icon_info");
			tPopupInfo.Add("PopupBG", "bg_popup_blue");

			if(askFrdPopup == null)
			{
				askFrdPopup = (MessagePopup)Manager.PopupManager.ShowPopup(PopupType.Message, HandleAddFriendPopup, tPopupInfo);
				// The clone goes under the popup's custom area with unit scale and a local z of 1,
				// then shows the selected profile.
				FriendListItem friendItem = (FriendListItem)GameObject.Instantiate(rawFriendItem);

				friendItem.transform.parent = askFrdPopup.CustomePrefParent;
				friendItem.transform.localScale = Vector3.one;
				friendItem.transform.localPosition = new Vector3(0, 0, 1);
				friendItem.Setup(Manager.Parse.SelectFrdProfile,0);
			}
			else
			{
				askFrdPopup.SetupPopUp(tPopupInfo);
			}
		}
		
		public void HandleAddFriendPopup(PopupResponse response) {
			switch (response) {
			case PopupResponse.Confirm:
				{
					// At 20 or more friends the add is refused; SelectFrdProfile is cleared at
					// once, but FINISHED waits for the warning popup's Confirm.
					if(Manager.Parse.ParseFriend.FriendObjectList.Count >= 20 ){

						Hashtable info = new Hashtable();
						
						info.Add("Title", loc.Get("txt_FriendListFullTitle"));
						info.Add("Message", loc.Get("txt_FriendListFullMsg"));
						info.Add("CloseButtonVisible", "false");
						info.Add("CancelButtonVisible", "false");
						info.Add("Image", "icon_notice");
						info.Add("PopupBG", "bg_popup_red");
						Manager.PopupManager.ShowPopup(PopupType.Message, HandleAddFriendWarningdPopup, info);
						Manager.Parse.SelectFrdProfile = null;
					}else{
						// The friend is added by the profile's "ID" value, read before the
						// selection is cleared.
						string tUserId = Manager.Parse.SelectFrdProfile.Get<string>("ID");
						
						Manager.Parse.ParseFriend.AddFriend(tUserId, true);
						Manager.Parse.SelectFrdProfile = null;
						Fsm.Event(EVENT_NAME_FINISHED);
					}
				}
				break;
			case PopupResponse.Cancel:
				{
					Fsm.Event(EVENT_NAME_FINISHED);
					Manager.Parse.SelectFrdProfile = null;
				}
				break;
			// Close sends no event, so the state stays active.
			case PopupResponse.Close:
				
				break;

			}
		}

		public void HandleAddFriendWarningdPopup(PopupResponse response) {
			switch (response) {
			case PopupResponse.Confirm:
				{
					Fsm.Event(EVENT_NAME_FINISHED);
				}
				break;
			}

		}
		
		private void FinishRefreshFriendList() 
		{
			Fsm.Event(EVENT_NAME_FINISHED);
		}
	}
}
