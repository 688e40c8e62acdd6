/*
 * Runs the main menu. Awake numbers the slot buttons by array position and routes their clicks to
 * SlotButtonClicked, which opens a scene or the gift popup by button ID. Start unlocks buttons
 * from the selected profile's progress and advances a UI tutorial state machine. When a tutorial
 * step applies, Start shows a dialog whose close handler opens a hint popup and leaves only that
 * step's button clickable; the next slot click hides the hint. Start also plays a sound effect,
 * processes the daily reward and reports level milestones once per device.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class MainMenuPanel : MonoBehaviour {

    [SerializeField]
    private MainMenuButton[] slotButton;

    [SerializeField]
    private MailBoxController mailBoxController;

    //tutorial
    bool playTutorial;
    private HintsPopup hintsPopup;
    /// <summary>
    /// Indexed by tutorialIndex to pick hint popup settings; Start only ever sets indices 1, 3, 4
    /// and 5.
    /// </summary>
    private string[] hintsKeyArray = {"hints_inventory", "hints_mission", "hints_inventory", "hints_inventory", "hints_gacha", "hints_repair"};
    int tutorialIndex;

	public bool PlayTutorial {
		get { return playTutorial; }
	}

	public void Awake(){
		
	    RepairController.InitInSlotData();
		
	    for(int i = 0; i < slotButton.Length; ++i) {
	        // The ID equals the position in slotButton, so click routing and the unlock rules
	        // depend on the inspector order of this array.
	        slotButton[i].ButtonID =  i;
        
	        ClickObjectEventListener l = ClickObjectEventListener.Get<MainMenuButton>(slotButton[i].gameObject, slotButton[i]);
	        l.onClick = SlotButtonClicked;
	    }
	}

	public void Start(){
	    EnableButtonByProgress();
	    UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();

		Debug.Log("UI Tutorial progress: " + profile.UITutorialProgress);
		
		KeyValuePair<int, int> progress = profile.GetLastLevelProgress();
		// Any key other than 1 skips every tutorial by forcing progress to 7, which falls to the
		// default case.
		if(progress.Key != 1) {
			profile.UITutorialProgress = 7;	// no tutorial
		}
		
		// Progress 3 has no case and reaches default as 7 does, so no tutorial plays. A step
		// starts only when the stored step and the progress value match; for example, step 4 with
		// value 4 gives tutorialIndex 3.
		switch(profile.UITutorialProgress) {
		case 0:
		case 1:
			profile.UITutorialProgress = 1;
			
			if(progress.Value == 2) {
				//first battle begin tutorial
            	tutorialIndex = 1;
            	playTutorial = true;
			}
        	//collect tutorial
        	if(profile.InvData.Count < 3){
				profile.AddInvData(new UnitData("E01", 0, 20));
            	profile.AddInvData(new UnitData("E08", 0, 20));
				profile.AddInvData(new UnitData("G01", 0, 20));
				profile.SaveInvData();
				//get more unit piece
				Manager.UpgradeManager.Purchase(BuyUnit.Gems, -30);
			}
            break;
		case 2:
			if(progress.Value == 3) {
				//boss battle tutorial
           		tutorialIndex = 1;
        	   	playTutorial = true;
				
				profile.UITutorialProgress = 3;
			}
            break;
		case 4:
			if(progress.Value == 4) {
            	tutorialIndex = 3;
            	playTutorial = true;
			}
            break;
		
		case 5:
			if(progress.Value == 5) {
				tutorialIndex = 4;
            	playTutorial = true;
			}
			break;
			
		case 6:
			if(progress.Value == 6) {
				tutorialIndex = 5;
            	playTutorial = true;
			}
			break;
		
		default:
			playTutorial = false;
			break;
		}
		
        if(playTutorial) {
            // Dialog IDs are offset by 17, so tutorialIndex 1 opens dialog 18 and tutorialIndex 5
            // opens dialog 22.
            int dialogID = 17 + tutorialIndex;
            Hashtable hashtable = ConfigGroup.PopupConfig.GetDialogSettingHash(dialogID);
            Manager.PopupManager.ShowPopup(DialogPopupHandler, hashtable);
        }

        Manager.Audio.SoundControl.PlaySFX(0, true);
		
		Manager.DailyRewardManager.ProcessDailyReward();
		ReportProgressPPA();
	}
	
	public void Update(){
		RepairController.RefreshTime();
	}

	void ReportProgressPPA() {
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		int lastDungeon = profile.GetLastDungeon();
		int lastStage = profile.GetLastStage(lastDungeon);
		int level = ConfigGroup.DungeonConfig.GetStageLevel(lastDungeon, lastStage);
		
		switch(level) {
		case 3:
		case 5:
		case 7:
			// Keys take the form ReachedLvl3, ReachedLvl5 or ReachedLvl7. The PlayerPrefs flag
			// makes CompleteAction fire once per key on this device.
			string actionKey = "ReachedLvl" + level;
			if(!PlayerPrefs.HasKey(actionKey)) {
				PlayerPrefs.SetInt(actionKey, 1);
				Manager.M3Wrapper.CompleteAction(actionKey);
			}
			break;
		}
	}

    private void SlotButtonClicked(Component go)
    {
        MainMenuButton button = (MainMenuButton)go;

		// ID 5 has no branch, so that slot only ends a running tutorial below.
		if(button.ButtonID == 0) {
			Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.Facility);
		} else if(button.ButtonID == 1) {
			Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.MapSelection);
		} else if(button.ButtonID == 2) {
			Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.UpgradeMenu);
		} else if(button.ButtonID == 3) {
			Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.Repair);
        } else if(button.ButtonID == 4) {
          	Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.Gacha);
        } else if(button.ButtonID == 6) {
			//show gift popup
			mailBoxController.ShowGiftPopup();
        } else if(button.ButtonID == 7) {
          	Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.SocialUI);
        }
		
		//tutorial
        if(playTutorial)
        {
            playTutorial = false;
            Manager.PopupManager.HidePopup(hintsPopup.showTicket);
        }
    }

    #region Popup methods

    private void DialogPopupHandler(PopupResponse response) {
	    switch(response) {
        // Closing via home leaves the hint popup and button highlights untouched.
        case PopupResponse.CloseByHome:
            break;
        case PopupResponse.Confirm:
        case PopupResponse.Cancel:
        case PopupResponse.Close:
            // An existing hint popup is refilled in place rather than stacked with a second one.
            if(hintsPopup) {
                hintsPopup.SetupUI(ConfigGroup.PopupConfig.GetPopupSettingHash(hintsKeyArray[tutorialIndex]));
            }
            else {
                hintsPopup = (HintsPopup)Manager.PopupManager.ShowPopup(ConfigGroup.PopupConfig.GetPopupSettingHash(hintsKeyArray[tutorialIndex]));
            }
			
			HighLightTutorialButton(tutorialIndex);
            break;
        }
    }

    #endregion

    private void EnableButtonByProgress()
    {
        UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
        KeyValuePair<int, int> progress = profile.GetLastLevelProgress();
		int currentProgressIndex = profile.UITutorialProgress;
		
        // Every button starts enabled, so only progress with key 1 locks anything.
        foreach(MainMenuButton button in slotButton)
        {
            button.EnableButton();
        }
        if(progress.Key == 1)
        {
            if(progress.Value <= 1)
            {
                foreach(MainMenuButton button in slotButton)
                {
                    button.DisableButton();
                }
                slotButton[1].EnableButton();
            }
			// Slot 3 unlocks only when both the stored step and the progress value reach 6, and
			// slot 4 when both reach 5. For example, step 7 with value 5 unlocks slot 4 but keeps
			// slot 3 locked.
			if(currentProgressIndex < 6 || progress.Value < 6) {
				slotButton[3].DisableButton();
			}
            if(currentProgressIndex < 5 || progress.Value < 5) {
                slotButton[4].DisableButton();
            }
			
        }
		
    }

    private void HighLightTutorialButton(int tutorIndex)
    {
        foreach(MainMenuButton button in slotButton)
        {
            button.DisableButton();
        }
        //tutorial enable button
        switch(tutorIndex)
        {
        case 1:
            slotButton[1].EnableButton();
            break;
        case 0:
        case 2:
        case 3:
            slotButton[2].EnableButton();
            break;
        case 4:
            slotButton[4].EnableButton();
            break;
		case 5:
			slotButton[3].EnableButton();
			break;
        default:
            EnableButtonByProgress();
            break;
        }
    }

}
