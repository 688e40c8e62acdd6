/*
 * Builds and shows an unlock popup for currentLevel after a 0.3 second pause. It looks at summon
 * units, then environment units, then the selected hero's skills, then items, and uses the first
 * definition of the first list that is not empty. If all four lists are empty, it checks the
 * hero's unlockB01 to unlockB03 attributes against the level. A match fills attMap with an image,
 * a localized name and a description, then shows the popup, plays the unlock sound and enables the
 * matching new label.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UnlockWatcher : MonoBehaviour {
	UserProfile userProfile;
	
	int 		currentLevel;
	int 		unlockNoteLever;

	[SerializeField] UILabel[]	newLabels;
	
	void Start () {
		userProfile = Manager.UserProfileManager.GetSelectedProfile();
	}
	
	IEnumerator ShowUnlockPopup()
	{
		// The pause comes before any lookup, so the level is read only after it ends.
		yield return new WaitForSeconds(0.3f);
		Hashtable attMap = new Hashtable();
		// Stays at or below zero when nothing matches, which skips the popup at the end.
		int unlockType = 0;
		Localization loc = Localization.instance;
		
		// Only the first definition is shown, even when several unlock at the same level.
		ArrayList summonUnitList = ConfigGroup.ArmyUnitConfig.GetSummonUnitListByUnlockLevel(currentLevel);
		
		if(summonUnitList.Count > 0)
		{
			attMap.Add("UpgradeType", PurchaseManager.UpgradeType.Unit);
			attMap.Add("Configuration", ConfigGroup.ArmyUnitConfig);
			attMap.Add("Definition", summonUnitList[0] as Definition);
			
			// An entry without an icon ends the coroutine at once, so later categories are not
			// checked and no popup appears.
			if((summonUnitList[0] as Definition).AttributeMap["icon"] != null)
			{
				attMap.Add("Image", (summonUnitList[0] as Definition).GetAttributeValue("icon"));
				if((summonUnitList[0] as Definition).AttributeMap["name"] != null)
				{
					// The name attribute is a localization key; when it is missing, a generic
					// unlock text is used instead.
					attMap.Add("ImageText", loc.Get((summonUnitList[0] as Definition).GetAttributeValue("name")));
				}
				else
				{
					attMap.Add("ImageText", loc.Get("txt_UnlockCreature"));
				}
				
				if((summonUnitList[0] as Definition).AttributeMap["Description"] != null)
				{
					attMap.Add("Message", loc.Get((summonUnitList[0] as Definition).GetAttributeValue("Description")));
				}
				
				unlockType = 1;
			}
			else
			{
				yield break;
			}
		}
		else
		{
			ArrayList envUnitList = ConfigGroup.EnvUnitConfig.GetEnvUnitListByUnlockLevel(currentLevel);
			
			if(envUnitList.Count > 0)
			{
				attMap.Add("Configuration", ConfigGroup.EnvUnitConfig);
				attMap.Add("Definition", envUnitList[0] as Definition);
				
				// Environment entries that declare a unitType count as unit upgrades; all others
				// use the Other upgrade type.
				if((envUnitList[0] as Definition).AttributeMap["unitType"] != null)
				{
					attMap.Add("UpgradeType", PurchaseManager.UpgradeType.Unit);
				}
				else
				{
					attMap.Add("UpgradeType", PurchaseManager.UpgradeType.Other);
				}
				
				
				if ((envUnitList[0] as Definition).AttributeMap["icon"] != null)
				{
					attMap.Add("Image", (envUnitList[0] as Definition).GetAttributeValue("icon"));
					if((envUnitList[0] as Definition).AttributeMap["name"] != null)
					{
						attMap.Add("ImageText", loc.Get((envUnitList[0] as Definition).GetAttributeValue("name")));
					}
					else
					{
						attMap.Add("ImageText", loc.Get("txt_UnlockCreature"));
					}
					
					if((envUnitList[0] as Definition).AttributeMap["Description"] != null)
					{
						attMap.Add("Message", loc.Get((envUnitList[0] as Definition).GetAttributeValue("Description")));
					}
					
					unlockType = 2;
				}
				else
				{
					yield break;
				}
			}
			else
			{
				string owner = userProfile.SelectedHeroKey;
				// Skill lookups depend on the selected hero, unlike the other three lists.
				ArrayList skillUnitList = ConfigGroup.SpConfig.GetSpUnitListByUnlockLevel(owner, currentLevel);
				
				if(skillUnitList.Count > 0)
				{
					attMap.Add("UpgradeType", PurchaseManager.UpgradeType.Skill);
					attMap.Add("Configuration", ConfigGroup.SpConfig);
					attMap.Add("Definition", skillUnitList[0] as Definition);
					
					if((skillUnitList[0] as Definition).AttributeMap["icon"] != null)
					{              
						attMap.Add("Image", (skillUnitList[0] as Definition).GetAttributeValue("icon"));
						if((skillUnitList[0] as Definition).AttributeMap["name"] != null)
						{
							attMap.Add("ImageText", loc.Get((skillUnitList[0] as Definition).GetAttributeValue("name")));
						}
						else
						{
							attMap.Add("ImageText", loc.Get("txt_UnlockSP"));
						}
						if((skillUnitList[0] as Definition).AttributeMap["Description"] != null)
						{
							attMap.Add("Message", loc.Get((skillUnitList[0] as Definition).GetAttributeValue("Description")));
						}
						
						unlockType = 3;
					}
					else
					{
						yield break;
					}
				}         
				else
				{
					ArrayList itemUnitList = ConfigGroup.ItemConfig.GetItemListByUnlockLevel(currentLevel);
					
					if(itemUnitList.Count > 0)
					{
						attMap.Add("UpgradeType", PurchaseManager.UpgradeType.Item);
						attMap.Add("Configuration", ConfigGroup.ItemConfig);
						attMap.Add("Definition", itemUnitList[0] as Definition);
						
						if((itemUnitList[0] as Definition).AttributeMap["icon"] != null)
						{
							attMap.Add("Image", (itemUnitList[0] as Definition).GetAttributeValue("icon"));
							if((itemUnitList[0] as Definition).AttributeMap["name"] != null)
							{
								attMap.Add("ImageText", loc.Get((itemUnitList[0] as Definition).GetAttributeValue("name")));
							}
							else
							{
								attMap.Add("ImageText", loc.Get("txt_UnlockItem"));
							}
							if((itemUnitList[0] as Definition).AttributeMap["Description"] != null)
							{
								attMap.Add("Message", loc.Get((itemUnitList[0] as Definition).GetAttributeValue("Description")));
							}
							
							unlockType = 4;
						}
						else
						{
							yield break;
						}
					}
					else
					{
						string heroKey = userProfile.SelectedHeroKey;
						Definition heroDef = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(heroKey);
						string autoHeroKey = string.Empty;
						// -1 marks that no hero unlocks here. Each unlockB attribute equal to
						// currentLevel sets 3 and overwrites the key, so B03 wins over B01 when
						// both match.
						unlockType = -1;
						
						if(heroDef.AttributeMap["unlockB01"] != null)
						{
							// The attribute must hold an integer, or int.Parse throws.
							int lockLevel = int.Parse(heroDef.GetAttributeValue("unlockB01"));
							if(currentLevel == lockLevel)
							{
								unlockType = 3;
								autoHeroKey = "B01";
							}
						}
						if(heroDef.AttributeMap["unlockB02"] != null)
						{
							int lockLevel = int.Parse(heroDef.GetAttributeValue("unlockB02"));
							if(currentLevel == lockLevel)
							{
								unlockType = 3;
								autoHeroKey = "B02";
							}
						}
						if(heroDef.AttributeMap["unlockB03"] != null)
						{
							Debug.Log("ShowUnlockPopup - unlockMage");
							int lockLevel = int.Parse(heroDef.GetAttributeValue("unlockB03"));
							if(currentLevel == lockLevel)
							{
								unlockType = 3;
								autoHeroKey = "B03";
							}
						}
						
						//for unlock mage
						if( unlockType != -1)
						{
							Definition autoHeroDef = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(autoHeroKey);
							
							// This branch sets PopupIcon with a fixed 114 by 114 ImageScale
							// instead of the Image key that the other branches use.
							attMap.Add("PopupIcon", autoHeroDef.GetAttributeValue("icon"));
							attMap.Add("ImageScale", "114,114");
							
							if(autoHeroDef.AttributeMap["name"] != null)	
							{
								attMap.Add("ImageText", loc.Get(autoHeroDef.GetAttributeValue("name")));
							}
							else
							{
								attMap.Add("ImageText", loc.Get("txt_UnlockHero"));
							}
						
							if(autoHeroDef.AttributeMap["Description"] != null)
							{
								attMap.Add("Message", loc.Get(autoHeroDef.GetAttributeValue("Description")));
							}
						}
					}
				}
			}
		}
		
		if(unlockType > 0)
		{
			// The popup can only be closed by confirming it.
			attMap.Add("CloseButtonVisible", "False");
			attMap.Add("ConfirmButtonVisible", "True");
			attMap.Add("Title", loc.Get("txt_Unlock"));
			Manager.PopupManager.ShowPopup(PopupType.Unlock, null, attMap);
			Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Unlock);
			// 1 = summon, 2 = env, 3 = skills, 4 = items
			if(unlockType < newLabels.Length + 1)
			{
				newLabels[unlockType - 1].enabled = true;
			}
		}
	}
}
