/*
 * Runs the pre-game selection screen: the player fills unit slots from an inventory, can spend a
 * recharge item on a slot, then picks a helper from a friend list or a world-player list before
 * the game scene loads. Start builds the slots from the profile's slot limit and selected list,
 * reads the recharge item count and builds both helper lists. Button handlers then move between
 * the Army and Friend menus, tracked in currentMenu, and between Normal and UseItem slot modes.
 * The profile's SelectedInGameSlot list is kept compact and mapped onto the slots in order, so
 * slot edits turn slot indices into list positions. An optional tutorial runs as numbered phases,
 * and a phase advances only when the matching click calls ProceedTutorial.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Parse;

public class SelectMenuUIController : MonoBehaviour
{

    /// <summary>
    /// Coin price of taking a helper from the world list. It is checked when the helper is clicked
    /// and charged only when NextButtonClick leaves the Friend menu.
    /// </summary>
    public const int SELECT_WORLD_FRD_COST = 500;
    /// <summary>
    /// Slots with an index below this go into upperGrid, and the rest go into lowerGrid.
    /// </summary>
    private const int MaxSlotPerLine = 5;
    
	[SerializeField]
	private UILabel title;
	[SerializeField]
	private TweenPosition[] slideMenu;

    [SerializeField]
    private GameObject rawSlotPrefab;
    [SerializeField]
    private UIGrid upperGrid;
    [SerializeField]
    private UIGrid lowerGrid;
	[SerializeField]
	private SelectInventoryView inventoryPanel;
	[SerializeField]
	private UIScrollView invScrollView;

    [SerializeField]
    private GameObject nextButton;
	[SerializeField]
	private GameObject screenPlanePrefab;
    [SerializeField]
    private UISprite spRechargeItem;
    [SerializeField]
    private UILabel lblRechargeQty;
    [SerializeField]
    private Transform useItemButton;
	[SerializeField]
	private UIScrollView friendListScrollView;
	[SerializeField]
	private UIGrid friendListContainer;
	[SerializeField]
	private FriendHelpItem rawFriendListItem;

    [SerializeField]
    private Transform friendListButton;
    [SerializeField]
    private UISprite spFriendListButtonBG;
    [SerializeField]
    private Transform worldFriendListButton;
    [SerializeField]
    private UISprite spWorldFriendListButtonBG;
	

    /// <summary>
    /// Slots are kept in creation order, so a slot's position in this list equals its SlotID.
    /// </summary>
    private List<SelectMenuSlot> selectSlotList;
    /// <summary>
    /// The slot last clicked; SelectData writes the chosen inventory cell into it.
    /// </summary>
    private int selectedSlotIndex;
    
    public enum SlotMode
    {
        Normal,
        UseItem
    }
    public enum SelectMenu
    {
        Army,
		Friend

    }
    
    /// <summary>
    /// Inventory key of the item that UseItem mode spends; its quantity drives the recharge label
    /// and the button tint.
    /// </summary>
    public const string RECHARGE_ITEM_KEY = "CI05";
    /// <summary>
    /// Starts as Normal and is UseItem only while the recharge button has toggled it on.
    /// </summary>
    private SlotMode currentMode;
    private SelectMenu currentMenu;

    private bool playTutorial = false;
    /// <summary>
    /// Set to 0 or 1 in Start. It picks which slot to highlight and offsets the dialog IDs and the
    /// target cell in ProceedTutorial.
    /// </summary>
    private int tutorialIndex;
    /// <summary>
    /// The next phase to run. ProceedTutorial increments it after phases 0 to 2 and resets it to 0
    /// after phase 3.
    /// </summary>
    private int tutorialPhase;
    public bool PlayTutorial
    {
        get { return playTutorial; }
    }

    /// <summary>
    /// Dimming overlay, created on the first highlight and destroyed when the tutorial ends.
    /// </summary>
    private GameObject screenPlane;

	/// <summary>
	/// Helper currently marked as selected; NextButtonClick reads it.
	/// </summary>
	private FriendHelpItem selectedFriend;
	/// <summary>
	/// Helper most recently clicked, waiting for ApplySelectFriend, which may come later after a
	/// coin popup.
	/// </summary>
	private FriendHelpItem pendingSelectFriend;
	

	/// <summary>
	/// Friend items keyed by the "ID" field of their ParseObject. InitWorldfriend uses these keys
	/// to keep friends out of the world list.
	/// </summary>
	private Dictionary<string, FriendHelpItem> friendHelpList;

	private List<FriendHelpItem> worldFriendHelpList;

    /// <summary>
    /// Inventory cell highlighted in tutorial phase 1 and unhighlighted in phase 2.
    /// </summary>
    private InvCell needToSelect;
	
	
    void Start()
    {
        RepairController.InitInSlotData();

        // The slots must exist before the tutorial starts, because ProceedTutorial indexes
        // selectSlotList, and before RefreshSlotListView fills them.
        selectSlotList = new List<SelectMenuSlot>();
        CreateSlotListView();
        RefreshSlotListView();

        UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
        KeyValuePair<int, int> lastLevel = profile.GetLastLevelProgress();
        // Any last-level key other than 1 marks the tutorial complete, so the switch below falls
        // to default and no tutorial plays.
        if (lastLevel.Key != 1)
        {
            profile.UITutorialProgress = (int)UserProfile.ProgressTutorialPlayGame.Complete;
        }

        // The tutorial starts only when progress and stage agree. Forward1 or Forward2 with last
        // level value 2 and stage 2 gives tutorialIndex 0. Forward3_1 or Forward3_2 with value 3
        // and stage 3 gives index 1. Any other combination leaves playTutorial false.
        switch (profile.UITutorialProgress)
        {
            case (int)UserProfile.ProgressTutorialPlayGame.Forward1:
            case (int)UserProfile.ProgressTutorialPlayGame.Forward2:
                if (lastLevel.Value == 2 && profile.CurrentStage == 2)
                {
                    this.tutorialIndex = 0;
                    playTutorial = true;
                }
                break;
            case (int)UserProfile.ProgressTutorialPlayGame.Forward3_1:
            case (int)UserProfile.ProgressTutorialPlayGame.Forward3_2:
                if (lastLevel.Value == 3 && profile.CurrentStage == 3)
                {
                    this.tutorialIndex = 1;
                    playTutorial = true;
                }
                break;
            default:
                playTutorial = false;
                break;
        }
        tutorialPhase = 0;
        // Phase 0 shows the first dialog and highlights the target slot, and tutorialPhase becomes
        // 1.
        if (playTutorial)
            this.ProceedTutorial(tutorialPhase);

        int itemQty = profile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem)[RECHARGE_ITEM_KEY].Qty;

        lblRechargeQty.text = itemQty.ToString();

        // A grey tint marks the recharge item as unavailable; SelectSlotClick repeats the same
        // tint rule after each use.
        if (itemQty <= 0)
        {
            spRechargeItem.color = new Color(0.44444445f, 0.44444445f, 0.44444445f);
            lblRechargeQty.color = new Color(0.44444445f, 0.44444445f, 0.44444445f);
        }
        else
        {
            spRechargeItem.color = Color.white;
            lblRechargeQty.color = Color.white;
        } 
		
        // Friends are built first because InitWorldfriend skips any ID already in friendHelpList.
        friendHelpList = new Dictionary<string, FriendHelpItem>();
		
		worldFriendHelpList = new List<FriendHelpItem>();
		
		InitFriendList();
		InitWorldfriend();

        // The screen opens on the friend tab, with friend items shown and world items hidden.
        RefreshFriendList(true);


    }
	
	/// <summary>
	/// Handlers are added here and removed in OnDisable, so repeated enable and disable cycles
	/// never stack duplicate subscriptions.
	/// </summary>
	public void OnEnable() 
    {
        if (useItemButton != null)
        {
            UIEventListener.Get(useItemButton.gameObject).onPress += UseItemButtonClick;
        }
		if (friendListButton != null)
        {
            UIEventListener.Get(friendListButton.gameObject).onPress += OnClickFriendButton;
        }
        if (worldFriendListButton != null)
        {
            UIEventListener.Get(worldFriendListButton.gameObject).onPress += OnClickWorldFriendButton;
        }
	
		
    }

    public void OnDisable()
    {
       if (useItemButton != null)
        {
            UIEventListener.Get(useItemButton.gameObject).onPress -= UseItemButtonClick;
        } 	  
		if (friendListButton != null)
        {
            UIEventListener.Get(friendListButton.gameObject).onPress -= OnClickFriendButton;
        }  
        if (worldFriendListButton != null)
        {
            UIEventListener.Get(worldFriendListButton.gameObject).onPress -= OnClickWorldFriendButton;
        }
     
    }

    void Update()
    {

        // Escape is ignored while a popup is open or the tutorial runs. Otherwise it closes the
        // inventory window first, and it acts as Back only when that window is shut.
        if (InputControl.TryKeyDown(KeyCode.Escape) && Manager.PopupManager.NumOfPopupOnTop() == 0 && !playTutorial)
        {
            if (inventoryPanel.IsShowingWindow)
                inventoryPanel.CloseInventoryWindow();
            else
                BackButtonClick();
        }
        // Called every frame, whatever the input.
        RepairController.RefreshTime();
    }

    /// <summary>
    /// Builds one slot for each unit of the profile's IngameSlotLimit. With a limit of 8, slots 0–4
    /// go to upperGrid and slots 5–7 go to lowerGrid. Each slot's press is routed to
    /// SelectSlotClick.
    /// </summary>
    private void CreateSlotListView()
    {
        UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
        int slotNumber = profile.IngameSlotLimit;
        SelectMenuSlot slot;
        // CreateSlot appends to selectSlotList, so clearing it first keeps each list position
        // equal to its SlotID.
        selectSlotList.Clear();
        for (int loc = 0; loc < slotNumber; loc++)
        {
            if (loc < MaxSlotPerLine)
            {
                slot = CreateSlot(upperGrid.transform);
            }
            else
            {
                slot = CreateSlot(lowerGrid.transform);
            }
            slot.SlotID = loc;
            ClickObjectEventListener.Get(slot.gameObject, slot).onPress = SelectSlotClick;
        }
        upperGrid.Reposition();

        // The lower grid only has children when the limit is above 5.
        if (slotNumber > 5)
            lowerGrid.Reposition();
    }

    /// <summary>
    /// Instantiates the slot prefab under the given grid with unit scale and zero local position,
    /// so the grid's Reposition can lay it out. The new slot is also added to selectSlotList.
    /// </summary>
    private SelectMenuSlot CreateSlot(Transform parentTrans)
    {
        SelectMenuSlot slot = ((GameObject)Instantiate(rawSlotPrefab)).GetComponent<SelectMenuSlot>();
        Transform trans = slot.transform;
        trans.parent = parentTrans;
        trans.localScale = Vector3.one;
        trans.localPosition = Vector3.zero;
        this.selectSlotList.Add(slot);
        return slot;
    }

    /// <summary>
    /// Fills the slots from the compact SelectedInGameSlot list. With 3 entries and 5 slots, slots
    /// 0–2 get data and slots 3–4 are emptied.
    /// </summary>
    private void RefreshSlotListView()
    {
        UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
        List<BaseData> selectedData = profile.SelectedInGameSlot;

        for (int loc = 0; loc < selectSlotList.Count; loc++)
        {
            if (loc < selectedData.Count)
            {
                selectSlotList[loc].SetUpSlot(selectedData[loc]);
            }
            else
            {
                selectSlotList[loc].SetUpSlot(null);
            }

        }
    }

    /// <summary>
    /// Sends up to three randomly chosen units from the filled slots to ParseFriend.SyncTroops;
    /// slots holding data that is not UnitData are skipped. With 5 unit slots it asks
    /// GetRandomIndexStack for 3 indices out of 5; with 2 unit slots it asks for 2.
    /// </summary>
    private void SyncSelectedTroops()
    {
        List<SelectMenuSlot> unitSlots = new List<SelectMenuSlot>();
        foreach (SelectMenuSlot menuSlot in selectSlotList)
        {
            UnitData ud = menuSlot.SelectedData as UnitData;
            if (ud != null)
                unitSlots.Add(menuSlot);
        }
        Stack<int> randomIndexStack = Manager.Parse.ParseFriend.GetRandomIndexStack(unitSlots.Count, Mathf.Min(unitSlots.Count, 3));
        List<UnitData> selectedUnit = new List<UnitData>();
        while (randomIndexStack.Count != 0)
        {
            int index = randomIndexStack.Pop();
            selectedUnit.Add((UnitData)unitSlots[index].SelectedData);
        }
        Manager.Parse.ParseFriend.SyncTroops(selectedUnit);
    }

    /// <summary>
    /// Stores the mode and pushes it to every slot.
    /// </summary>
    private void SwitchSlotMode(SlotMode mode)
    {
        currentMode = mode;
        foreach (SelectMenuSlot menuSlot in selectSlotList)
        {
            menuSlot.SwitchMode(currentMode);
        }
    }

    /// <summary>
    /// Shows either the friend items or a random sample of world items, never both. When
    /// isShowFriend is true, all friends are activated. When it is false, friends are hidden and up
    /// to three world items picked by GetRandomIndexStack are activated, skipping any index beyond
    /// the list.
    /// </summary>
    private void RefreshFriendList(bool isShowFriend)
    {
		friendListScrollView.ResetPosition();
        if (this.friendHelpList != null)
        {
            foreach (FriendHelpItem helpItem in this.friendHelpList.Values)
            {
                helpItem.gameObject.SetActive(isShowFriend);
            }
        }
        if (this.worldFriendHelpList != null)
        {
            foreach (FriendHelpItem helpItem in this.worldFriendHelpList)
            {
                helpItem.gameObject.SetActive(false);
            }
            Stack<int> indexStack = Manager.Parse.ParseFriend.GetRandomIndexStack(this.worldFriendHelpList.Count, 3);
            while (indexStack.Count != 0)
            {
                int index = indexStack.Pop();
                if (index < this.worldFriendHelpList.Count)
                    this.worldFriendHelpList[index].gameObject.SetActive(!isShowFriend);
            }
        }


        // The grid and scroll view are reset after the activation changes, so the visible items
        // are laid out from the top.
        friendListContainer.repositionNow = true;
        friendListScrollView.ResetPosition();
    }
	
	/// <summary>
	/// Creates one FriendHelpItem for each entry of ParseFriend.FriendObjectList and registers it
	/// under its "ID" string. The entry that is the same object as Manager.Parse.SoicalProfile is
	/// skipped.
	/// </summary>
	private void InitFriendList ()
	{
        List<ParseObject> friendObjectList = Manager.Parse.ParseFriend.FriendObjectList;
		FriendHelpItem fflItem = null;
		int numOfFrd = 0;
        if (friendObjectList != null)
        {
            foreach (ParseObject friendObj in friendObjectList)
            {
                if (friendObj == Manager.Parse.SoicalProfile)
                {
                    continue;
                }
                fflItem = (FriendHelpItem)Instantiate(rawFriendListItem);
                fflItem.transform.parent = friendListContainer.transform;
                fflItem.transform.localScale = Vector3.one;
				
                fflItem.Setup(friendObj, 0);
				
                fflItem.SelectFriendListener.onPress += OnClickFriendHelpButton;
                friendHelpList.Add(friendObj.Get<string>("ID"), fflItem);

                ++numOfFrd;
            }
        }
	}

    /// <summary>
    /// Creates world-list items from ParseFriend.RetrievedUserInfoList, leaving out anyone whose ID
    /// is already in friendHelpList, so InitFriendList must run first. Clicks on these items are
    /// handled by OnClickFriendHelpButton, the same as for friends.
    /// </summary>
    public void InitWorldfriend()
    {
        List<UserProfileInfo> wflParseObjectList = Manager.Parse.ParseFriend.RetrievedUserInfoList;
        FriendHelpItem wflItem = null;
        int numOfWFrd = 0;
        if (wflParseObjectList != null)
        {
            foreach (UserProfileInfo wfriendObjInfo in wflParseObjectList)
            {
				
			
                if (this.friendHelpList.ContainsKey(wfriendObjInfo.parseObject.Get<string>("ID")))
                    continue;
                wflItem = (FriendHelpItem)Instantiate(rawFriendListItem);
                wflItem.transform.parent = friendListContainer.transform;
                wflItem.transform.localScale = Vector3.one;
                wflItem.SetupWorldFriend(wfriendObjInfo.parseObject, 0);
                wflItem.SelectFriendListener.onPress += OnClickFriendHelpButton;

                this.worldFriendHelpList.Add(wflItem);

                ++numOfWFrd;
            }
        }
        // With fewer than five world items it asks for more random profiles. Items are built only
        // from the list present at this moment, so new results do not appear until this method
        // runs again.
        if (this.worldFriendHelpList.Count < 5)
            Manager.Parse.ParseFriend.RetrieveRandomUserBasicProfile(true);
    }

	
	/// <summary>
	/// Moves the selection mark from selectedFriend to pendingSelectFriend; clicking the helper
	/// that is already selected changes nothing. Nothing in this class sets selectedFriend back to
	/// null.
	/// </summary>
	private void ApplySelectFriend ()
	{
		if(this.pendingSelectFriend == this.selectedFriend)
		{
			return;
		}
		if(this.selectedFriend != null)
		{
			this.selectedFriend.Selected(false);
		}
		this.pendingSelectFriend.Selected(true);
		this.selectedFriend = this.pendingSelectFriend;
	}
	
	/// <summary>
	/// In Army each tween plays in reverse, and in Friend it plays forward; enabling the tween is
	/// what starts it moving.
	/// </summary>
	private void SlideSelectMenu()
	{

        foreach (TweenPosition tp in slideMenu)
        {
            if (currentMenu == SelectMenu.Army)
            {
                tp.PlayReverse();
            }
            else
            {
                tp.PlayForward();
            }
            tp.enabled = true;
        }
    }

	#region BUTTON_EVENT
	
	/// <summary>
	/// Selects the slot click, if in normal mode, switch to Inventory menu, if usingItem mode, use item. 
	/// </summary>
	/// <param name="paramCompoent">Param compoentn.</param>
	/// <param name="isPressed">Is pressed.</param>
	void SelectSlotClick(Component paramCompoent, bool isPressed)
	{
        // Acts on release only.
        if (isPressed) return;

        SelectMenuSlot selectSlot = (SelectMenuSlot)paramCompoent;
        if (currentMode == SlotMode.Normal)
        {
            // In Normal mode the slot is remembered and the inventory opens with every unit
            // already held by another slot hidden, so one unit cannot fill two slots. The clicked
            // slot's own unit stays visible so it can be chosen again.
            selectedSlotIndex = selectSlot.SlotID;
            Debug.Log("Select!  Index: " + selectedSlotIndex);
            inventoryPanel.RefreshRobotListContent();
            List<int> selectedIdList = new List<int>();
            for (int loc = 0; loc < selectSlotList.Count; loc++)
            {
                if (selectSlotList[loc].SelectedData != null && loc != selectedSlotIndex)
                    selectedIdList.Add((selectSlotList[loc].SelectedData).SlotID);
            }

            inventoryPanel.HideInventoryCell(selectedIdList);

            inventoryPanel.CallInventoryWindow();

            // Tutorial phase 1 waits for the first slot click after the intro dialog.
            if (playTutorial && tutorialPhase == 1)
                ProceedTutorial(tutorialPhase);
        }
        else
        {
            // In UseItem mode, each click spends one item, clamped so the stored quantity never
            // goes below zero, and the profile is saved at once. When the quantity reaches 0 the
            // screen returns to Normal mode.
            selectedSlotIndex = selectSlot.SlotID;
            selectSlotList[selectedSlotIndex].RechargeSlotUnit();
            UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
            profile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem)[RECHARGE_ITEM_KEY].Qty = Mathf.Max(0, profile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem)[RECHARGE_ITEM_KEY].Qty - 1);
            profile.SaveInGameQty();
            int curQty = profile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem)[RECHARGE_ITEM_KEY].Qty;

            lblRechargeQty.text = curQty.ToString();
            if (curQty <= 0)
            {
                spRechargeItem.color = new Color(0.44444445f, 0.44444445f, 0.44444445f);
                lblRechargeQty.color = new Color(0.44444445f, 0.44444445f, 0.44444445f);
            }
            else
            {
                spRechargeItem.color = Color.white;
                lblRechargeQty.color = Color.white;
            } 


            if (profile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem)[RECHARGE_ITEM_KEY].Qty == 0)
                SwitchSlotMode(SlotMode.Normal);
        }

    }

    public void SelectData(Component paramCompoent, bool isPressed)
    {
        // Ignores press-down, and also a release that ends a drag, which shows up as the inventory
        // scroll view still having momentum.
        if (isPressed || invScrollView.currentMomentum.magnitude > 0)
            return;

        InvCell cell = (InvCell)paramCompoent;

        // insertIndex counts the filled slots before the selected one, which gives the position in
        // the compact list. With slots [A, empty, B], choosing slot 1 gives insertIndex 1 and
        // inserts between A and B; choosing slot 2 also gives 1 and overwrites B's entry.
        int insertIndex = 0;
        for (int loc = 0; loc < selectedSlotIndex; loc++)
        {
            if (selectSlotList[loc].SelectedData != null)
                insertIndex++;
        }
        if (selectSlotList[selectedSlotIndex].SelectedData == null)
        {
            Manager.UserProfileManager.GetSelectedProfile().SelectedInGameSlot.Insert(insertIndex, cell.BaseData);
        }
        else
        {
            Manager.UserProfileManager.GetSelectedProfile().SelectedInGameSlot[insertIndex] = cell.BaseData;
        }
        // The slot display is updated directly instead of through RefreshSlotListView.
        selectSlotList[selectedSlotIndex].SetUpSlot(cell.BaseData);
        inventoryPanel.CloseInventoryWindow();
        if (playTutorial && tutorialPhase == 2)
            ProceedTutorial(tutorialPhase);
    }

    /// <summary>
    /// Next button click. Switch menu or go to playgame scene.
    /// </summary>
    public void NextButtonClick()
    {

		// Leaving Army puts the slots back in Normal mode, saves the slot list and opens the
		// friend tab through a simulated release.
		if(currentMenu == SelectMenu.Army)
		{
			SwitchSlotMode(SlotMode.Normal);
			currentMenu = SelectMenu.Friend;

            title.text = Localization.instance.Get("txt_SelectFrdTitle");
            SlideSelectMenu();
			
			friendListScrollView.ResetPosition();
			
			Manager.UserProfileManager.GetSelectedProfile().SaveSelectedInGameSlot();
			
			OnClickFriendButton(base.gameObject,false);
            // While tutorial progress is below Complete, the method calls itself. currentMenu is
            // now Friend, so the second pass goes straight to the helper branch.
            SyncSelectedTroops();
            //If tutorial play, goto game
            if (Manager.UserProfileManager.GetSelectedProfile().UITutorialProgress < (int)UserProfile.ProgressTutorialPlayGame.Complete)
                NextButtonClick();
		}
		else
		{
			
            // When a helper is chosen, a friend gets its ID stamped with
            // ParseController.ServerTime and saved, while a world player costs
            // SELECT_WORLD_FRD_COST coins through UpgradeManager.Purchase. In both cases the scene
            // change is left to the RetrieveFrdTroopsInfo coroutine, which is given
            // Scene.PlayGame.
            if (this.selectedFriend != null)
            {
				if(friendHelpList.ContainsValue(this.selectedFriend))
				{
                    UserProfile curProfile = Manager.UserProfileManager.GetSelectedProfile();
                    string selectedID = this.selectedFriend.FriendObj.Get<string>("ID");
                    if (!curProfile.LastSelectFrdDate.ContainsKey(selectedID))
                    {
                        curProfile.LastSelectFrdDate.Add(selectedID, ParseController.ServerTime);
                    }
                    else
                    {
                        curProfile.LastSelectFrdDate[selectedID] = ParseController.ServerTime;
                    }
                    curProfile.SaveLastFriendSelectDate();
				}
				else if (worldFriendHelpList.Contains(this.selectedFriend))
                {
                    Manager.UpgradeManager.Purchase(BuyUnit.Coins, SELECT_WORLD_FRD_COST);
				}
                
                
				
				//Setup Friend data here!
                Manager.Parse.SelectFrdProfile = selectedFriend.FriendObj;
                StartCoroutine(Manager.Parse.ParseFriend.RetrieveFrdTroopsInfo(Manager.Parse.SelectFrdProfile, Scene.PlayGame));
				
			}
			else
			{
                // With no helper chosen, tutorial phase 3 completes here, and the game scene then
                // loads with SelectFrdProfile cleared.
                if (playTutorial && tutorialPhase == 3)
                    ProceedTutorial(tutorialPhase);
                Manager.Parse.SelectFrdProfile = null;
                Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.PlayGame);
			}
		}
        
    }

    /// <summary>
    /// In Army the slot list is saved as the screen backs out. In Friend the screen only slides
    /// back to Army and keeps the current helper selection and slot mode.
    /// </summary>
    public void BackButtonClick()
    {
        if (currentMenu == SelectMenu.Army)
        {
            Manager.SceneManager.OnClickBack();
            Manager.UserProfileManager.GetSelectedProfile().SaveSelectedInGameSlot();
        }
        else
        {

            currentMenu = SelectMenu.Army;
            title.text = Localization.instance.Get("txt_SelectArmy");
            SlideSelectMenu();

        }
    }

    /// <summary>
    /// Re-lays out both slot grids.
    /// </summary>
    public void EndSlideSelectMen()
    {
        upperGrid.Reposition();
        lowerGrid.Reposition();
    }

    /// <summary>
    /// Unlike the other buttons, this one acts on press-down. With no recharge items left it does
    /// nothing. Otherwise it toggles UseItem mode, highlighting the button and tinting the count
    /// green while the mode is on.
    /// </summary>
    public void UseItemButtonClick(GameObject pressedObject, bool isPress)
    {
        if (!isPress)
            return;

        UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
        if (profile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem)[RECHARGE_ITEM_KEY].Qty <= 0)
            return;

        if (currentMode == SlotMode.Normal)
        {
            spRechargeItem.spriteName = "btn_recovery_highlight";
            lblRechargeQty.color = new Color(0f, 0.74509805f, 0f);
            SwitchSlotMode(SlotMode.UseItem);
        }
        else
        {
            spRechargeItem.spriteName = "btn_recovery";

            lblRechargeQty.color = Color.white;

            SwitchSlotMode(SlotMode.Normal);
        }
        Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Button02);
    }
	
	/// <summary>
	/// Acts on release. A world player needs at least SELECT_WORLD_FRD_COST coins. With fewer
	/// coins, a message popup with only a close button appears and the selection is not applied.
	/// With enough coins, or for a friend, the selection moves at once.
	/// </summary>
	public void OnClickFriendHelpButton( Component pressedComponent, bool isPress )
	{
		if(isPress)
			return;
		
		FriendHelpItem helpItem = pressedComponent.GetComponent<FriendHelpItem>();

        this.pendingSelectFriend = helpItem;
		if(this.worldFriendHelpList.Contains(helpItem))
        {
            Localization l = Localization.instance;
            Hashtable msg = new Hashtable();
            if (Manager.UserProfileManager.GetSelectedProfile().Coins < SELECT_WORLD_FRD_COST)
            {
                msg.Add("Title", l.Get("txt_NotEnoughCoinTitle"));
                msg.Add("Message", l.Get("txt_NotEnoughCoinMsg"));
                msg.Add("CloseButtonVisible", "true");
                msg.Add("ConfirmButtonVisible", "false");
                msg.Add("CancelButtonVisible", "false");

                msg.Add("Image", "icon_notice");
                msg.Add("PopupBG", "bg_popup_red");
                Manager.PopupManager.ShowPopup(PopupType.Message, HandleSelectWorldFrd, msg);
            }
            else
            {
                ApplySelectFriend();
            }
		} else
        {
            ApplySelectFriend();
		}
        
	}
    /// <summary>
    /// Only Confirm applies the pending helper; Cancel and Close leave the current selection as it
    /// is.
    /// </summary>
    public void HandleSelectWorldFrd(PopupResponse response)
    {

        switch (response)
        {
            case PopupResponse.Cancel:

                break;
            case PopupResponse.Close:

                break;
            case PopupResponse.Confirm:
                ApplySelectFriend();
                break;
        }
    }
	
	/// <summary>
	/// Highlights the friend tab and shows the friend items. NextButtonClick also calls this with
	/// isPress false when it opens the Friend menu.
	/// </summary>
	public void OnClickFriendButton (GameObject pressedObject, bool isPress)
	{
		if(isPress)
			return;
		
		spFriendListButtonBG.spriteName = "btn_common_a_small_blue";
		spWorldFriendListButtonBG.spriteName = "btn_common_a_small_black";
        RefreshFriendList(true);
	}
	
	/// <summary>
	/// Highlights the world tab; each click shows a new random sample of up to three world players.
	/// </summary>
	public void OnClickWorldFriendButton ( GameObject pressedObject, bool isPress)
	{
		if(isPress)
			return;
		spWorldFriendListButtonBG.spriteName = "btn_common_a_small_blue";
		spFriendListButtonBG.spriteName = "btn_common_a_small_black";
		
		RefreshFriendList(false);
    }
    #endregion



    #region Tutorial

    /// <summary>
    /// Phase 0 clears and highlights the tutorial slot, phase 1 highlights the inventory cell to
    /// pick, phase 2 highlights the Next button, and phase 3 ends the tutorial. Each phase first
    /// unhighlights whatever the previous phase highlighted.
    /// </summary>
    private void ProceedTutorial(int phase)
    {
        int dialogID = -1;
        switch (phase)
        {
            case 0:
                // The dialog ID is tutorialIndex plus 23, so index 0 shows 23 and index 1 shows
                // 24; phase 1 uses 25 or 26 in the same way.
                dialogID = tutorialIndex + 23;
                CreateDialog(dialogID);
                // The tutorial slot is emptied, and its data is removed from the profile list, so
                // the player has to fill it.
                if (selectSlotList[tutorialIndex].SelectedData != null)
                {
                    Manager.UserProfileManager.GetSelectedProfile().SelectedInGameSlot.Remove(selectSlotList[tutorialIndex].SelectedData);
                    selectSlotList[tutorialIndex].SetUpSlot(null);
                }
                TutorialHighlightBtn(selectSlotList[tutorialIndex].gameObject);
                break;
            case 1:
                TutorialUnHighlightBtn(selectSlotList[tutorialIndex].gameObject);
                dialogID = tutorialIndex + 25;
                CreateDialog(dialogID);
                // The target cell is found by key in the inventory list. With no match,
                // needToSelect keeps its earlier value.
                if (tutorialIndex == 0)
                {
                    for (int loc = 0; loc < inventoryPanel.InventoryList.Count; loc++)
                    {
                        if (inventoryPanel.InventoryList[loc].BaseData.Key == "HEROSP02")
                        {
                            this.needToSelect = inventoryPanel.InventoryList[loc];
                            break;
                        }
                    }
                }
                else
                {
                    for (int loc = 0; loc < inventoryPanel.InventoryList.Count; loc++)
                    {
                        if (inventoryPanel.InventoryList[loc].BaseData.Key == "G01")
                        {
                            this.needToSelect = inventoryPanel.InventoryList[loc];
                            break;
                        }
                    }
                }
                TutorialHighlightBtn(needToSelect.gameObject);
                break;
            case 2:
                TutorialUnHighlightBtn(needToSelect.gameObject);
                dialogID = 27;
                CreateDialog(dialogID);
                TutorialHighlightBtn(nextButton);
                break;
            case 3:
                TutorialUnHighlightBtn(nextButton);
                // This phase returns before the increment, leaving tutorialPhase at 0. Progress
                // moves one step only from Forward1 or Forward3_1; Forward2 and Forward3_2 stay
                // unchanged.
                playTutorial = false;
                tutorialPhase = 0;
                if (screenPlane != null)
                    Destroy(screenPlane);
                UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
                if (profile.UITutorialProgress == (int)UserProfile.ProgressTutorialPlayGame.Forward1 || profile.UITutorialProgress == (int)UserProfile.ProgressTutorialPlayGame.Forward3_1)
                    profile.UITutorialProgress++;
                return;
            default:
                break;
        }
        tutorialPhase++;
    }

    /// <summary>
    /// Looks up the dialog settings for the ID and shows them as a popup handled by
    /// DialogPopupHandler.
    /// </summary>
    void CreateDialog(int dialogID)
    {
        Hashtable dialogContent = ConfigGroup.PopupConfig.GetDialogSettingHash(dialogID);
        Manager.PopupManager.ShowPopup(DialogPopupHandler, dialogContent);
    }

    /// <summary>
    /// Dims the screen with a shared overlay and lifts the button above it. The overlay is created
    /// once under the UI root, moved to the origin and put on the button's layer. The button gets
    /// its own UIPanel at depth 1000 and a ping-pong alpha tween down to 0.5.
    /// </summary>
    void TutorialHighlightBtn(GameObject button)
    {
        if (button == null)
        {
            return;
        }
        if (screenPlane == null)
        {
            screenPlane = Instantiate(this.screenPlanePrefab) as GameObject;
            screenPlane.transform.parent = this.upperGrid.transform.root;
        }
        screenPlane.transform.position = Vector3.zero;
        if (screenPlane.layer != button.layer)
        {
            screenPlane.layer = button.layer;
        }
        UIPanel panel = button.AddComponent<UIPanel>();
        panel.depth = 1000;

        UISprite[] buttonGraphics = button.GetAllComponentsInChildren<UISprite>();
        foreach (UISprite sp in buttonGraphics)
        {
            // Each enabled widget is toggled off and on so it re-attaches to the panel just added
            // to the button.
            if (sp.enabled == true)
            {
                sp.enabled = false;
                sp.enabled = true;
            }
        }
        UILabel[] buttonText = button.GetAllComponentsInChildren<UILabel>();
        foreach (UILabel label in buttonText)
        {
            if (label.enabled == true)
            {
                label.enabled = false;
                label.enabled = true;
            }
        }
        TweenAlpha tween = button.AddComponent<TweenAlpha>();
        tween.to = 0.5f;
        tween.style = UITweener.Style.PingPong;
        tween.PlayForward();
    }

    /// <summary>
    /// Undoes TutorialHighlightBtn for one button. A button without a UIPanel counts as not
    /// highlighted and is left alone. The overlay stays until phase 3 destroys it.
    /// </summary>
    void TutorialUnHighlightBtn(GameObject button)
    {
        if (button == null)
        {
            return;
        }

        UIPanel panel = button.GetComponent<UIPanel>();
        if (panel == null)
        {
            return;
        }

        Destroy(button.GetComponent<TweenAlpha>());
        Destroy(panel);
        // The rigidbody is removed along with the tween and the panel.
        Destroy(button.rigidbody);
        UISprite[] buttonGraphics = button.GetAllComponentsInChildren<UISprite>();

        foreach (UISprite sp in buttonGraphics)
        {
            if (sp.enabled == true)
            {
                sp.enabled = false;
                sp.enabled = true;
            }
        }
        UILabel[] buttonText = button.GetAllComponentsInChildren<UILabel>();
        foreach (UILabel label in buttonText)
        {
            if (label.enabled == true)
            {
                label.enabled = false;
                label.enabled = true;
            }
        }

    }

    /// <summary>
    /// Empties the profile's selected list and clears every slot display.
    /// </summary>
    private void ClearSlotListView()
    {
        UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
        List<BaseData> selectedData = profile.SelectedInGameSlot;
        selectedData.Clear();
        for (int loc = 0; loc < selectSlotList.Count; loc++)
        {
            selectSlotList[loc].SetUpSlot(null);
        }
    }
    #endregion

    #region PopupHandler

    /// <summary>
    /// Every case is empty, so closing a tutorial dialog does not advance the tutorial; it moves on
    /// only through the clicks that call ProceedTutorial.
    /// </summary>
    void DialogPopupHandler(PopupResponse response)
    {
        switch (response)
        {
            case PopupResponse.Confirm:

                break;
            case PopupResponse.Cancel:

                break;
            case PopupResponse.Close:

                break;
        }

    }
    #endregion

}
