/*
 * Ends a battle: on entering the state it stops the MP generator timer, works out coin, gem and
 * item awards for a win, loss or draw, picks the stage the Cancel button (next or replay) should
 * move to, and shows a result popup. ResultPopupHandler then follows the popup's lifecycle:
 * FinishShow drops used-up items, reports the stage, applies awards and saves the profile; Cancel
 * writes nextStage and nextDungeon into the profile; Confirm and Cancel set
 * levelManager.IsClickEndGameCancelButton; FinishHide sends sendEvent. awardCoins, awardGems,
 * nextStage and nextDungeon carry values from OnEnter to the handler.
 */
using System;
using System.Globalization;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


namespace HutongGames.PlayMaker.Actions
{
	[Tooltip("End Game Result")]
	[ActionCategory("Game Logic - Main Game")]
	public class EndGameResult : FsmStateAction {
		/// <summary>
		/// Base PvP coin awards: win and loss add levelManager.PvpAwardPoint, while a draw adds the
		/// unit counter's PvP award for the player.
		/// </summary>
		const int PVP_WIN_AWARD_POINT = 100;
		const int PVP_LOSE_AWARD_POINT = 50;
		const int PVP_DRAW_AWARD_POINT = 25;

		[Tooltip("Trigger Spawn Wave Timer")]
		[RequiredField]
		public FsmOwnerDefault spawnTimerObject;

		[Tooltip("Trigger MP Generator")]
		[RequiredField]
		public FsmOwnerDefault mpGeneratorObject;

		[Tooltip("Result Panel")]
		[RequiredField]
		public FsmOwnerDefault resultPanelObject;

		/// <summary>
		/// Sent once the result popup has finished hiding.
		/// </summary>
		public FsmEvent sendEvent;


		private MPGenerator mpGenerator;
		private UnitManager unitManager;
		private ResultPanel resultPanel;
		private LevelManager levelManager;
		
		private DropItemsManager dropItemsManager;

		private int awardCoins;
		/// <summary>
		/// Assigned only on a PvE win; every result still adds this field to the profile's gems.
		/// </summary>
		private int awardGems;
		/// <summary>
		/// Cancel target; OnEnter overwrites both for every result except a win during onboarding,
		/// where the earlier values remain.
		/// </summary>
		private int nextDungeon = 1;
		private int nextStage = 1;

		public override void Reset() {
			spawnTimerObject = null;
		}

		public override void OnEnter() {


			// A hints popup still under the popup camera is hidden first, by its show ticket.
			HintsPopup tHintPopup = Manager.PopupManager.PopupCamera.GetComponentInChildren<HintsPopup>();
			if(tHintPopup!= null)
			{
				Manager.PopupManager.HidePopup(tHintPopup.showTicket);
			}

			GameObject levelManagerGameObject = Fsm.GetOwnerDefaultTarget(spawnTimerObject);

			// The level manager, unit manager, drop items manager and MP generator are all read
			// from the mpGeneratorObject target; only the MP generator is checked for null.
			levelManagerGameObject = Fsm.GetOwnerDefaultTarget(mpGeneratorObject);
			levelManager = levelManagerGameObject.GetComponent<LevelManager>();
			unitManager = levelManagerGameObject.GetComponent<UnitManager>();

			dropItemsManager = levelManagerGameObject.GetComponent<DropItemsManager>();

			mpGenerator = levelManagerGameObject.GetComponent<MPGenerator>();
			if (mpGenerator != null) {
				mpGenerator.TriggerTimer = false;
			}

			Hashtable tPopupInfo = new Hashtable();
			tPopupInfo.Add("BattleResult", levelManager.playerWinLose);
			UserProfileManager profileMgr = Manager.UserProfileManager;
			UserProfile tSelectedUserProfile = profileMgr.GetSelectedProfile();
			bool _onBoardingStage = false;
			// Onboarding means tutorial progress below Complete; a win then hides the Cancel
			// button and moves Confirm to 270,0.
			if(tSelectedUserProfile.UITutorialProgress < (int)UserProfile.ProgressTutorialPlayGame.Complete)
			{
				_onBoardingStage = true;
			}
			tPopupInfo.Add("ConfirmButtonLabel", Localization.instance.Get("txt_BackToMainMenu"));
			if (levelManager.playerWinLose == PlayerWinLose.Win) {
				tPopupInfo.Add("ResultTitle", "Victory");
				tPopupInfo.Add("SelectedHero",tSelectedUserProfile.SelectedHeroKey);
				if (tSelectedUserProfile.GameMode == GamePlayMode.PVE) {
					Definition tDef_Game = ConfigGroup.GameConfig.GetDefinitionByInternalKey("game");
					float _CoinRate = 1;
					float _GemRate = 1;
					// Replay factors scale the stage awards and are parsed with invariant culture
					// so a '.' decimal reads alike on every locale; the int cast truncates, e.g.
					// award 150 at factor 0.25 gives 37 coins.
					if(Manager.UserProfileManager.GetSelectedProfile().IsReplay())
					{
						
						_CoinRate = float.Parse((string)tDef_Game.AttributeMap["coinsAwardReplayFactor"], CultureInfo.InvariantCulture);
						_GemRate = float.Parse((string)tDef_Game.AttributeMap["gemsAwardReplayFactor"], CultureInfo.InvariantCulture);
					}
					
					Definition tDef = ConfigGroup.LevelConfig.GetLevelSetting(ConfigGroup.DungeonConfig.GetStageLevel(tSelectedUserProfile.CurrentDungeon,tSelectedUserProfile.CurrentStage));

					// A null award value leaves its popup entry out, and the matching field keeps
					// its earlier value.
					if (tDef.AttributeMap["award"] != null) {
						awardCoins = (int)(int.Parse((string)tDef.AttributeMap["award"])*_CoinRate);
						tPopupInfo.Add("AwardCoinNum", awardCoins.ToString());
					} 
					tPopupInfo.Add("PickedCoinNum", dropItemsManager.CollectedCoins.ToString());


					if (tDef.AttributeMap["awardGems"] != null) {
						awardGems = (int)(int.Parse((string)tDef.AttributeMap["awardGems"])*_GemRate);
						tPopupInfo.Add("AwardGemNum", awardGems.ToString());
					}
					tPopupInfo.Add("PickedGemNum", dropItemsManager.CollectedGems.ToString());


					// The level's fixed award items join the picked list, so they appear in the
					// popup and are saved with the drops.
					LevelDefinition tLevel = ConfigGroup.LevelConfig.GetLevel(LevelManager.CurrentLevel);
					var awardItem = tLevel.AwardItem;
					if(awardItem !=null)
					{
						foreach(var targetItem in awardItem)
						{
							dropItemsManager.AddPickedItem(targetItem.Key,int.Parse(targetItem.Value));
						}
					}
					tPopupInfo.Add("PickedItem",dropItemsManager.PickedList);




				} else {
					// PvP win: 100 plus the level's PvP points, e.g. 100 + 30 = 130 coins.
					awardCoins = PVP_WIN_AWARD_POINT+levelManager.PvpAwardPoint;
					tPopupInfo.Add("AwardCoinNum", awardCoins.ToString());
					tPopupInfo.Add("PickedItem",dropItemsManager.PickedList);
				}

				if (_onBoardingStage) {
					tPopupInfo.Add("ConfirmButtonPosition", "270,0");
					tPopupInfo.Add("CancelButtonVisible", "false");
				}else
				{
					// Next target: the following stage in the same dungeon; past the last stage,
					// stage 1 of the next dungeon; past the last dungeon, the current stage again
					// with a Replay label. Example: stage 5 of 5 in dungeon 2 of 3 gives dungeon 3
					// stage 1.
					int TotalStages =  ConfigGroup.DungeonConfig.GetTotalStages(tSelectedUserProfile.CurrentDungeon);
					nextStage = tSelectedUserProfile.CurrentStage + 1;
					nextDungeon = tSelectedUserProfile.CurrentDungeon;
					if(nextStage > TotalStages)
					{
						nextDungeon = tSelectedUserProfile.CurrentDungeon +1;
						
						int TotalDungeon = ConfigGroup.DungeonConfig.GetTotalDungeons();
						if(nextDungeon > TotalDungeon)
						{
							nextDungeon = tSelectedUserProfile.CurrentDungeon;
							nextStage = tSelectedUserProfile.CurrentStage;
							tPopupInfo.Add("CancelButtonLabel",Localization.instance.Get("txt_Replay"));
						}else
						{
							nextStage = 1;
							tPopupInfo.Add("CancelButtonLabel", Localization.instance.Get("txt_CNext"));
						}
					}else{
						tPopupInfo.Add("CancelButtonLabel", Localization.instance.Get("txt_CNext"));
					}
					
				}


			} else if (levelManager.playerWinLose == PlayerWinLose.Lose) {
				tPopupInfo.Add("ResultTitle", "Fail");
				if (tSelectedUserProfile.GameMode == GamePlayMode.PVE) {

					tPopupInfo.Add("PickedCoinNum", dropItemsManager.CollectedCoins.ToString());
				} else {
					awardCoins = PVP_LOSE_AWARD_POINT+levelManager.PvpAwardPoint;
					tPopupInfo.Add("AwardCoinNum", awardCoins.ToString());
				}
				tPopupInfo.Add("CancelButtonLabel", Localization.instance.Get("txt_Replay"));
				nextDungeon = tSelectedUserProfile.CurrentDungeon;
				nextStage = tSelectedUserProfile.CurrentStage;
				
			} else {
				// A draw keeps the current stage and dungeon as the Cancel target.
				nextDungeon = tSelectedUserProfile.CurrentDungeon;
				nextStage = tSelectedUserProfile.CurrentStage;
				tPopupInfo.Add("ResultTitle", "Draw");
				tPopupInfo.Add("SelectedHero",tSelectedUserProfile.SelectedHeroKey);
				awardCoins = PVP_DRAW_AWARD_POINT + unitManager.UnitCounter.CalculatePVPAward(UnitOwner.Player);
				tPopupInfo.Add("AwardCoinNum", awardCoins.ToString());
			}

			// The handler and popup type travel inside the info table, which is all this ShowPopup
			// overload receives.
			tPopupInfo.Add("PopupHandler", new BasicPopup.PopupHandler(ResultPopupHandler));
			tPopupInfo.Add("PopupType", PopupType.Result);

			Manager.PopupManager.ShowPopup(tPopupInfo);

			// Featured ads load when a random value between 0 and 10 is above 7, about three times
			// in ten.
			float c = UnityEngine.Random.Range(0f,10f);
			Debug.Log("[On EndGame Result] - Feature Ad - "+c);
			if(c>7)
			{
				Manager.M3Wrapper.LoadFeaturedAds();
			}
		}

		private void ResultPopupHandler(PopupResponse response) {
			Debug.Log(Time.realtimeSinceStartup+":"+response);
			switch (response) {
			case PopupResponse.Cancel:
				// Only Cancel moves the profile to the stage chosen in OnEnter; Confirm keeps the
				// current one.
				levelManager.IsClickEndGameCancelButton = true;
				UserProfile tSelectedUserProfile = Manager.UserProfileManager.GetSelectedProfile();
				tSelectedUserProfile.CurrentStage = nextStage;
				tSelectedUserProfile.CurrentDungeon = nextDungeon;
				break;
			case PopupResponse.Confirm:
				levelManager.IsClickEndGameCancelButton = false;
				break;
			case PopupResponse.FinishHide:
				Fsm.Event(sendEvent);
				break;
			// Saving starts once the popup has finished showing, before any button is pressed.
			case PopupResponse.FinishShow:
				Debug.Log("StartSave");
				UserProfile tResultTmpProfile = Manager.UserProfileManager.GetSelectedProfile();
				if(Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVE)
				{
					// A copy is walked because used-up items are removed from SelectedInGameSlot
					// inside the loop.
					List<BaseData> tRemoveList = new List<BaseData>(tResultTmpProfile.SelectedInGameSlot);
					foreach(BaseData tInGameData  in tRemoveList )
					{
						if(tInGameData is ItemData)
						{
							var tTmpitemData = (ItemData)tInGameData;
							//remove item not enough.
							if( tTmpitemData.Qty <= 0)
							{
								// An item with a quantity of zero or less leaves both the
								// inventory, keyed by its slot ID, and the in-game slots.
								if( tResultTmpProfile.InvData.ContainsKey(tInGameData.SlotID))
									tResultTmpProfile.InvData.Remove(tInGameData.SlotID);
								tResultTmpProfile.SelectedInGameSlot.Remove(tInGameData);
							}
							continue;
								
						}
					}
					
					#region Save Event
					// Wins and losses, not draws, report the stage with hero, result and each
					// remaining slot key as selectedSlot0, selectedSlot1 and so on; dungeon 3
					// stage 7 is named "[PVE] 03-07 End of stage ".
					if (levelManager.playerWinLose != PlayerWinLose.Draw)
					{
						// Read before Advance below, so the report names the stage just played.
						var tDungeon = tResultTmpProfile.CurrentDungeon;
						var tStage = tResultTmpProfile.CurrentStage;
						Hashtable tHash = new Hashtable();
						tHash.Add("Hero",tResultTmpProfile.SelectedHeroKey);
						tHash.Add("WinLose",levelManager.PlayerWinLose.ToString());
						tHash.Add(tResultTmpProfile.SelectedHeroKey + "WinLose", levelManager.PlayerWinLose.ToString());
						for(int i=0 ; i < tResultTmpProfile.SelectedInGameSlot.Count; i++)
						{
							
							tHash.Add("selectedSlot"+i,tResultTmpProfile.SelectedInGameSlot[i].Key);
						}

						Debug.Log("log to flurry before advance progress : [PVE] "+tDungeon+"-"+tStage+" End of stage ");
						M3Wrapper.Report("[PVE] "+tDungeon.ToString("00")+"-"+tStage.ToString("00")+" End of stage ",tHash);
					}

					#endregion
					if(levelManager.playerWinLose == PlayerWinLose.Win)
					{
						var tHeroKey = Manager.UserProfileManager.GetSelectedProfile().SelectedHeroKey;
						//process victory sound effect
						try{
							// A failed clip lookup or count parse is only logged and does not
							// block the rewards below.
							Definition tHeroDef = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(tHeroKey);
							
							if(tHeroDef!= null && tHeroDef.AttributeMap.ContainsKey("VictoryVOCount"))
							{
								int tCount = int.Parse((string)tHeroDef.AttributeMap["VictoryVOCount"]);
								string  tClipResourcePath = null;
								
								// Random.Range with ints excludes the maximum, so a count of 3
								// picks Victory00, Victory01 or Victory02.
								tClipResourcePath ="Sound/VO/Victory/"+tHeroDef.Key+"/Victory"+UnityEngine.Random.Range(0,tCount).ToString("00");
								
								UnityEngine.AudioClip tClip = (UnityEngine.AudioClip) Resources.Load(tClipResourcePath);
								Manager.Audio.Play(tClip);
								
							}
						}catch(Exception ex){Debug.Log(ex.Message);}
						
						// The social Level sync below reads tResultTmpProfile's dungeon and stage
						// after this Advance call; a sync failure is only logged.
						Manager.UserProfileManager.GetSelectedProfile().Advance();
						//add coin & gem.						
						Manager.UserProfileManager.GetSelectedProfile().Coins+=awardCoins;
						Manager.UserProfileManager.GetSelectedProfile().Gems+=awardGems;
						try{
							Manager.Parse.SoicalProfile["Level"] = ConfigGroup.DungeonConfig.GetStageLevel(tResultTmpProfile.CurrentDungeon,tResultTmpProfile.CurrentStage);
							Manager.Parse.SyncSoicalProfileToParse();
						}catch(Exception ex){
							Debug.Log("Sync Fail\n"+ex.Message);
							
						}
						Manager.AchManager.ProcessMapAchievemnt();
						
					}
					
					// Picked coins are saved for every PvE result, not only wins.
					dropItemsManager.SavePickedCoins();
					
				}
				else
				{
					//pvp.
					//add coin & gem.
					Manager.UserProfileManager.GetSelectedProfile().Coins+=awardCoins;
					Manager.UserProfileManager.GetSelectedProfile().Gems+=awardGems;
					
					if(levelManager.playerWinLose == PlayerWinLose.Win)
					{
						Manager.DailyRewardManager.ProcessOneOffReward("8");
					}
				}

				// Both modes end by adding picked items to the profile and saving inventory,
				// coins, resources and level progress.
				dropItemsManager.AddPickedItemToProfile();
				tResultTmpProfile.SaveInvData();
				tResultTmpProfile.SaveCoins();
				tResultTmpProfile.SaveResoures();
				tResultTmpProfile.SaveLevelProgress();

				
			
				 break;
			}
		}

		public override void OnExit() {
		}

	}
}
