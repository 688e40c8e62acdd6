/*
 * Controls a fixed set of item buttons that share a single cooldown. On entering the state it
 * finds the item manager, gives every button a back reference and a three-second maximum cooldown.
 * Each fixed step lowers the shared cooldown toward zero and enables or disables each button by
 * checking its item key. A successful use restarts the cooldown for all buttons at once and lowers
 * that item's quantity in the profile's in-game item dictionary. Leaving the state clears the
 * buttons' references.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using HutongGames.PlayMaker;
using UnityEngine;

using ex2D;

namespace HutongGames.PlayMaker.Actions {

	[ActionCategory(ActionCategory.Logic)]
	[Tooltip("Control a character.")]
	public class ItemControl : FsmStateAction {

		[Tooltip("Item Manager")][RequiredField][CheckForComponent(typeof(ItemManager))]
		public FsmOwnerDefault itemMgrObject;
		
		[CheckForComponent(typeof(SlotItemButton))][Tooltip("SlotItem")][RequiredField]
		public SlotItemButton[] itemButtons;

		private UserProfile userProfile;
		private ItemManager itemManager;

		private float itemCoolDown;
		private float itemCoolDownLimit;
		private bool waitingResponse;

		public float ItemCoolDown {
			get {
				return itemCoolDown;
			}
			set {
				itemCoolDown = value;
			}
		}

		public override void Reset ()
		{
			itemMgrObject = null;
			itemCoolDown = 0;
		}

		public override void OnFixedUpdate ()
		{
			// Clamped at 0 so the cooldown never goes negative.
			itemCoolDown=Math.Max(itemCoolDown-Time.deltaTime,0);
			UpdateItemButton();
		}
		
		private void UpdateItemButton(){
			var list=new List<SlotItemButton>(itemButtons);
			for(int i=0;i<list.Count;i++) {
				// Reads itemButtons[i] for the key but toggles the copy list's element, which is
				// the same button object.
				if(ValidToUseItem(itemButtons[i].ItemKey)) {
					list[i].DisableButton(false);
				} else {
					list[i].DisableButton(true);
				}
				list[i].UpdateCoolDownLayer(itemCoolDown);
			}
		}

		public override void OnEnter ()
		{
			var obj=Fsm.GetOwnerDefaultTarget(itemMgrObject);
			itemManager=obj.GetComponent<ItemManager>();
			userProfile=Manager.UserProfileManager.GetSelectedProfile();
			itemCoolDownLimit=3;
			for(int i=0;i<itemButtons.Length;i++) {
				itemButtons[i].ItemControl=this;
				itemButtons[i].MaxCDTime=itemCoolDownLimit;
			}
		}

		public override void OnExit ()
		{

			for(int i=0;i<itemButtons.Length;i++) {
				itemButtons[i].ItemControl=null;
			}
		}

		public bool ValidToUseItem(string itemKey) {
			// The indexer assumes the key exists in the in-game item dictionary; a missing key
			// throws instead of returning false.
			if(itemCoolDown<=0 && userProfile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem)[itemKey].Qty>0) {
				return true;
			}
			return false;
		}

		public bool PressedItemButton(string itemKey) {
			if(ValidToUseItem(itemKey)) {
				UseSlotItem(itemKey,Utils.Hash(ItemArgsKey.EventSender,"Host"));
				return true;
			}
			return false;
		}

		public bool UseSlotItem(string itemKey)
        {
			return UseSlotItem(itemKey,new Hashtable());
		}

		public bool UseSlotItem(string itemKey,Hashtable hashTable) {
			if(itemManager.UseSlotItem(itemKey,hashTable)) {
				itemCoolDown=itemCoolDownLimit;
				// Quantity is kept at 0 or above even if a use is reported when none remain.
				userProfile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem)[itemKey].Qty=Mathf.Max(0,userProfile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem)[itemKey].Qty-1);
				return true;
			}
			return false;
		}
	}
}
