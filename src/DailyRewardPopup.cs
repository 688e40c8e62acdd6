using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Daily reward popup.
/// Daily reward popup for Ninja Jump.
/// </summary>
public class DailyRewardPopup : BasicPopup
{	
	#region MEMBER
	[SerializeField]
	private DailyRewardContent[] 	dailyRewardContentList;						// List of DailyReward content
	private Definition 				def;										// Definition for Daily Reward
	private Configuration			config;										// Configuration for Daily Reward
	#endregion

	#region METHODS
	public override void SetupUI (Hashtable pAttributeHash)
	{		
		// The slot index is zero-based, and the definition keys are one-based. For example, slot 0
		// reads key "1".
		for(int i = 0; i < dailyRewardContentList.Length; i++)
		{
			// Set the color of gift picture by checking if player reward today
			bool highLight = (Manager.DailyRewardManager.AwardGift > i) ? true : false;
			// Initial the every daily reward content, It contains a day column and today gift
			Definition def = ConfigGroup.GiftConfig.GetDefinitionByInternalKey((i + 1).ToString());
			dailyRewardContentList[i].SetupContent(def, highLight);
		}
	}
	#endregion
}
