/*
 * Runs a seven-day daily login gift and one-off rewards held in pending and received lists on the
 * user profile. ProcessDailyReward numbers today from FirstAwardDayTime, picks gift key 1–7,
 * restarts the cycle after a missed day, delivers the gift and saves. ShowRewardPopup delivers a
 * named gift and shows its contents in a reward popup. DeliveryAward does the crediting for both
 * paths and moves a pending one-off key to received. requireSave makes RewardPopupHandler save
 * once more when a popup finishes showing.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class DailyRewardManager : MonoBehaviour {
	public const string KEY_PVP_FIRST_WON = "8";
	
	public const int DAY_IN_CYCLE = 7;
	
	/// <summary>
	/// Set by ProcessDailyReward and cleared by RewardPopupHandler after it saves.
	/// </summary>
	bool requireSave = false;
	
	int awardGift = 1;
	public int AwardGift {get {return awardGift;}}
	
	/// <summary>
	/// Gets the today index.
	/// </summary>
	/// <value>
	/// The today index.
	/// </value>
	public int AwardDayVisited {get {return (DateTime.Today-Manager.UserProfileManager.FirstAwardDayTime).Days+1;}}   
	
	public void Start () {
	}
	
	public void ProcessOneOffReward(string rewardKey){
		List<string> pendingList = Manager.UserProfileManager.PendRewardList;
		List<string> receivedList = Manager.UserProfileManager.RecRewardList;
		//Check if this reward has been received or has already been pending
		if(!receivedList.Contains(rewardKey) && !pendingList.Contains(rewardKey)){
			pendingList.Add(rewardKey);
			Manager.UserProfileManager.PendRewardList = pendingList;
		}
	}
	
	public void ProcessDailyReward(){
		Debug.Log(Manager.UserProfileManager.FirstAwardDayTime + " " + DateTime.Today);
		Debug.Log("Award Day  "+AwardDayVisited + " LastAwardDay "+Manager.UserProfileManager.LastAwardDay);

		// Turns the day number into a cycle position 1..7. Day 7 gives 0+7=7, day 8 gives 1, day 9
		// gives 2 and day 14 gives 7.
		awardGift =  AwardDayVisited % 7 == 0 ?  AwardDayVisited % 7 + 7: AwardDayVisited % 7;
		awardGift = Mathf.Max(0, awardGift);//Incase something very wrong..
		if(HasDailyReward())
		{
			// The number of days since the last gift. For example, last day 3 and today day 6 give
			// 3, a missed day, so the cycle restarts. Because AwardDayVisited then reads 1,
			// LastAwardDay is stored as 1.
			int result = AwardDayVisited - Manager.UserProfileManager.LastAwardDay;
			requireSave = true;
			if(result > 0)
			{
				if(result > 1)
				{
					awardGift = 1;
					Debug.Log("comeback in Day " + AwardDayVisited + " ,reset first award day");
					Manager.UserProfileManager.FirstAwardDayTime = DateTime.Today;
					Debug.Log(Manager.UserProfileManager.FirstAwardDayTime);
				}
				else if(result == 1)
				{
					//The comebackday checker
					if(AwardDayVisited == 2 || AwardDayVisited == 3 || AwardDayVisited == 5 || AwardDayVisited == 7)
					{
						string key = "comebackday" + AwardDayVisited + string.Empty;
						if(!PlayerPrefs.HasKey(key))
						{
							PlayerPrefs.SetInt(key, 1);
							Debug.Log("comeback in " + AwardDayVisited + " consecutively");
							Manager.M3Wrapper.CompleteAction("comebackday" + AwardDayVisited + string.Empty);
						}
					}
				}
			}
			// Gift definitions are keyed "1" to "7" by cycle position.
			DeliveryAward(ConfigGroup.GiftConfig.GetDefinitionByInternalKey(awardGift.ToString()));
			Manager.UserProfileManager.LastAwardDay = AwardDayVisited;
			// The day is written to the save at once, so the gift is saved with it.
			Manager.UserProfileManager.GetSelectedProfile().SaveUserProfile();
		}
		
	}
	
	public bool HasDailyReward(){
		// True once per new day number; storing LastAwardDay makes it false until the date
		// changes.
		return AwardDayVisited > Manager.UserProfileManager.LastAwardDay;	
	}
	
	public void ShowRewardPopup(string giftKey){
		Definition giftDef = ConfigGroup.GiftConfig.GetDefinitionByInternalKey(giftKey);
		Debug.Log("Show reward " + giftDef.Key + " to " + Manager.UserProfileManager.GetSelectedProfile().SaveSlotKey);
		string rewardStr = string.Empty;
		// Each entry is "icon,amount;", so coins and gems give "icon_money,100;icon_gems,5;"
		// followed by one entry per item.
		if(giftDef.AttributeMap.ContainsKey("Cookies"))
		{
			rewardStr+="icon_money";
			rewardStr += ","+(string)giftDef.AttributeMap["Cookies"]+";";
		}
		if(giftDef.AttributeMap.ContainsKey("Gems"))
		{
			rewardStr+="icon_gems";
			rewardStr += ","+(string)giftDef.AttributeMap["Gems"]+";";
		}
		Definition itemsDef = (Definition)giftDef.ChildObjectMap["ItemGift"];
		// Item gift attribute keys are item internal keys, looked up in ItemConfig for their icon.
		foreach(string key in itemsDef.AttributeMap.Keys){
			Definition itemDef = ConfigGroup.ItemConfig.GetDefinitionByInternalKey(key);
			rewardStr+=itemDef.GetAttributeValue("icon");
			rewardStr += ","+(string)itemsDef.AttributeMap[key]+";";
		}
		// Delivered and saved before the popup opens, so closing the popup does not affect the
		// reward.
		DeliveryAward(giftDef);
		Manager.UserProfileManager.GetSelectedProfile().SaveUserProfile();
		// Reward Popup
		Localization loc = Localization.instance;
		Hashtable hashTable = new Hashtable();
		hashTable.Add("PopupIcon", "icon_caution");
		hashTable.Add("Title", loc.Get("txt_IAPSuccessTitle"));
		hashTable.Add("Message", loc.Get("txt_PVPRewardTop"));
		hashTable.Add("BottomMessage", loc.Get("txt_PVPRewardBottom"));
		hashTable.Add("ConfirmButtonLabel", " ");
		hashTable.Add("CloseButtonVisible", "false");
		hashTable.Add("CancelButtonVisible", "false");
		hashTable.Add("RewardedItem", rewardStr);
		Manager.PopupManager.ShowPopup(PopupType.Reward, RewardPopupHandler, hashTable);
	}
	
	public void ShowDailyRewardPopup(){
		// The daily gift is processed and saved before the popup is shown.
		ProcessDailyReward();
		Manager.PopupManager.ShowPopup(PopupType.DailyReward, RewardPopupHandler, new Hashtable());
	}
	
	/// <summary>
	/// Cookies and Gems attributes are parsed with int.Parse and added to the selected profile's
	/// balances.
	/// </summary>
	void DeliveryAward(Definition giftDef){
		Debug.Log("Delivery Award " + giftDef.Key + " to " + Manager.UserProfileManager.GetSelectedProfile().SaveSlotKey);
		Definition def = giftDef;
		if(def.AttributeMap.ContainsKey("Cookies"))
		{
			Debug.Log(Manager.UserProfileManager.GetSelectedProfile().Coins+"("+def.AttributeMap["Cookies"]+") cookies");
			Manager.UserProfileManager.GetSelectedProfile().Coins += int.Parse((string)def.AttributeMap["Cookies"]);
		}
		if(def.AttributeMap.ContainsKey("Gems")){
			Debug.Log(Manager.UserProfileManager.GetSelectedProfile().Gems+"("+def.AttributeMap["Gems"]+") gems");
			Manager.UserProfileManager.GetSelectedProfile().Gems += int.Parse((string)def.AttributeMap["Gems"]);
		}
		
		// Only a key that is still pending is moved to received. Daily gift keys never become
		// pending through ProcessOneOffReward unless that method queued them.
		if(Manager.UserProfileManager.PendRewardList.Contains(giftDef.Key))
		{
			List<string> pendingList = Manager.UserProfileManager.PendRewardList;
			List<string> receivedList = Manager.UserProfileManager.RecRewardList;
			pendingList.Remove(giftDef.Key);
			Manager.UserProfileManager.PendRewardList = pendingList;
			receivedList.Add(giftDef.Key);
			Manager.UserProfileManager.RecRewardList = receivedList;
		}
		
		Definition itemsDef = (Definition)def.ChildObjectMap["ItemGift"];
		foreach(string key in itemsDef.AttributeMap.Keys){
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			// The three item dictionaries are checked in this order and the first match gains one
			// Qty. An item in none of them is skipped, and the attribute value is only parsed for
			// the log.
			if(profile.GetItemInfo(UserProfile.ItemDictIndex.BeforeGameItem).ContainsKey(key)){
				profile.GetItemInfo(UserProfile.ItemDictIndex.BeforeGameItem)[key].Qty += 1;
			}else if(profile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem).ContainsKey(key)){
				profile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem)[key].Qty += 1;
			}else if(profile.GetItemInfo(UserProfile.ItemDictIndex.Resource).ContainsKey(key)){
				profile.GetItemInfo(UserProfile.ItemDictIndex.Resource)[key].Qty += 1;
			}
			Debug.Log(key+" "+float.Parse((string)itemsDef.AttributeMap[key], System.Globalization.CultureInfo.InvariantCulture));
		}
	}
	
	void RewardPopupHandler(PopupResponse response) {
		switch(response){
		// Saves only when ProcessDailyReward has flagged it, and clears the flag so the next popup
		// does not save again.
		case PopupResponse.FinishShow:
			if(requireSave){
				Debug.Log("Save Reward");
				requireSave = false;
				Manager.UserProfileManager.GetSelectedProfile().SaveUserProfile();
			}
			break;
		}
	}	
}
