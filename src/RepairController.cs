/*
 * Runs the repair screen, a row of repair slots where damaged units sit while their summon life
 * refills over time. A static map from slot index to unit is rebuilt from the selected profile's
 * inventory. It is the state that slot clicks, the refill timer and the slot views all read and
 * change, and every change to a unit's slot or life is saved back through the profile. Clicking a
 * free slot opens a picker of units that need repair; clicking a filled slot either frees a fully
 * charged unit or offers to finish the repair for gems. When the profile's tutorial progress is 6,
 * a guided tutorial walks through these same clicks as a fixed series of phases.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Linq;
using System.Collections.Generic;


public class RepairController : MonoBehaviour {

	#region field
	[SerializeField]
	private RepairSlot[] repairSlotList;

    [SerializeField]
    private GameObject rawCellPref;

    [SerializeField]
    private GameObject screenPlanePrefab;

    private RepairSlot selectedSlot;

    /// <summary>
    /// Static, so it outlives this screen; keyed by the slot's ButtonID, and every value inserted
    /// here is a UnitData. Built by Start or by InitInSlotData.
    /// </summary>
    public static Dictionary<int, BaseData> inSlotData;

    /// <summary>
    /// True only between the picker popup's FinishShow and FinishHide responses; SelectButtonClick
    /// ignores picks outside that window.
    /// </summary>
    private bool finishShowPopup = false;

    /// <summary>
    /// Gem price worked out when a filled slot is clicked, kept so FinishNowHandler charges the
    /// same amount the message showed.
    /// </summary>
    private int finishNowCost;

    private bool playTutorial = false;

    /// <summary>
    /// Index of the next tutorial step; ProceedTutorial runs a step and then adds one, so after
    /// step k has run this holds k+1.
    /// </summary>
    private int tutorialPhase;

    /// <summary>
    /// Darkening plane created on the first highlight and destroyed when the tutorial ends.
    /// </summary>
    private GameObject screenPlane;

    /// <summary>
    /// Popup to open once the not-enough-gems message has hidden; set to Shop when that message
    /// opens and reset to None if it is cancelled or closed.
    /// </summary>
    private PopupType shopType;

	#endregion

	#region properties
	#endregion

    #region life circle

    public bool PlayTutorial
    {
        get { return playTutorial; }
    }


    private void Start()
    {
        UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();

        // Start always replaces the static map, even if InitInSlotData built it earlier.
        inSlotData = new Dictionary<int, BaseData>();

        //rebuild in slot units status
        var allSlotedItem = profile.InvData.Where(p => p.Value is UnitData).Where(p => (p.Value as UnitData).RepairSlotIndex != -1);

        // A unit whose slot index is already taken by an earlier unit is moved out of the slots
        // (index -1) and saved, so each slot ends up with at most one unit.
        foreach (var slot in allSlotedItem)
        {
            UnitData u = slot.Value as UnitData;

            if (inSlotData.ContainsKey(u.RepairSlotIndex))
            {
                u.RepairSlotIndex = -1;
                profile.SaveSingleInvData(u);
            }
            else
            {
                inSlotData.Add(u.RepairSlotIndex, u);
            }
        }
        
        // Row width in a 720-high reference space, from 60% of the screen aspect, at least 600.
        // E.g. 1920x1080 gives 1920*0.6/1080*720 = 768; 800x600 gives 576, raised to 600.
        int _screenWidth = (int)Math.Max((((double)Screen.width * 0.6) / ((double)Screen.height)) * 720, 600);

        // Integer halving, so a width of 768 starts the row at -384.
        float _startPositionX = (_screenWidth / 2) * -1;
        
        // With width 768 the spacing is 256, so slots 0 to 3 sit at x -384, -128, 128 and 384; i %
        // 4 wraps slot 4 back to -384.
        float _offset = Mathf.Round(_screenWidth / 3);
        
        // Number of usable slots, read from the profile's support level for "repairSlotLimit".
        int limit = int.Parse(profile.AllSupportLevel["repairSlotLimit"].GetAttributeValue("size"));

        for (int i = 0; i < repairSlotList.Length; i++)
        {
            Vector3 _pos = repairSlotList[i].transform.localPosition;
            _pos.x = _startPositionX + ((_offset) * (i % 4));

            repairSlotList[i].mainController = this;
            repairSlotList[i].transform.localPosition = _pos;
            repairSlotList[i].ButtonID = i;
            
            // Every slot starts as free; SetupCell below sets its real state from whether data is
            // passed.
            repairSlotList[i].IsFreeSlot = true;

            //who can repair depend on support level
            if (i < limit)
            {
                // Slots below the limit hide their blocker; the rest keep it, and pressing it in
                // RepairSlot offers to raise the limit.
                repairSlotList[i].SpriteBlocker.gameObject.SetActive(false);
            }

            if (inSlotData.ContainsKey(i))
            {
                // FullCharge is cleared on loaded units so RefreshTime checks their life again
                // rather than trusting the saved flag.
                repairSlotList[i].SetupCell(((BaseData)inSlotData[i]));
                ((UnitData)inSlotData[i]).FullCharge = false;
            }
            else
            {
                repairSlotList[i].SetupCell(null);
            }

            // Presses on the slot go to RepairSlotClick and presses on its close sprite go to
            // ClearSlot; both act only on release.
            ClickObjectEventListener.Get(repairSlotList[i].gameObject, repairSlotList[i]).onPress = RepairSlotClick;
            ClickObjectEventListener.Get(repairSlotList[i].SpriteClose.gameObject, repairSlotList[i].SpriteClose).onPress = ClearSlot;
        }

        // The tutorial runs only at progress value 6; its last step increments the progress.
        if (profile.UITutorialProgress == 6)
        {
            playTutorial = true;

        }
        else
        {
            playTutorial = false;
        }

        tutorialPhase = 0;

        if (playTutorial)
        {
            UnitData _tutorialData = null;

            // The first UnitData in inventory order becomes the tutorial unit.
            foreach (var item in profile.InvData)
            {
                if (item.Value is UnitData)
                {
                    _tutorialData = (item.Value as UnitData);
                    break;
                }
            }

            // With no units in inventory the tutorial is skipped for this visit.
            if (_tutorialData == null)
            {
                playTutorial = false;
            }
            else
            {
                // Emptying its summon life makes the unit need repair, so it passes the picker's
                // filter, which drops fully charged units.
                if (_tutorialData.SummonLife > 0)
                {
                    _tutorialData.SummonLife = 0;
                    profile.SaveSingleInvData(_tutorialData);
                }

                ProceedTutorial(tutorialPhase);
            }
        }


    }

    public void Update()
    {
        // The refill timer runs every frame while this screen is active.
        RefreshTime();

        if (InputControl.TryKeyDown(KeyCode.Escape))
        {
            // During the tutorial, Escape acts only while a popup is showing and that popup is not
            // a tutorial dialog.
            if (playTutorial && Manager.PopupManager.IsShowing)
            {

                DialogPopup _t = Manager.PopupManager.PopupCamera.GetComponentInChildren<DialogPopup>();
                if (_t == null)
                {
                    var _select = Manager.PopupManager.PopupCamera.GetComponentInChildren<SelectCellViewPopup>();

                    if (_select != null)
                    {
                        Manager.PopupManager.HideLastPopup();
                    }
                    // Steps back: after step k the phase is k+1, so subtracting 2 reruns step k-1.
                    // E.g. with the picker open after step 1, phase 2 becomes 0 and step 0 runs
                    // again once the picker has been closed above.
                    tutorialPhase -= 2;

                    ProceedTutorial(tutorialPhase);
                }
            }
        }
    }
    #endregion

    #region method

    /// <summary>
    /// Each step shows the dialog with the given config ID and moves the highlight to the control
    /// to press next. Steps 1 and 3 are driven by RepairSlotClick, step 2 by SelectButtonClick, and
    /// step 4 by FinishNowHandler or by RepairSlotClick on a full unit.
    /// </summary>
    private void ProceedTutorial(int phase)
    {
        int _dialogID = 0;

        switch (phase)
        {
            case 0:
                _dialogID = 41;
                CreateDialog(_dialogID);

                #region Initalize repair data

                // Slot 0 is emptied so the tutorial can place a unit there; the unit leaves the
                // slot, its repair time is reset, and it is saved.
                if (inSlotData.ContainsKey(0))
                {
                    UnitData _back = (inSlotData[0] as UnitData);

                    _back.RepairSlotIndex = -1;
                    _back.RepairStartTime = new DateTime();

                    inSlotData.Remove(0);
                    repairSlotList[0].SetupCell(null);

                    Manager.UserProfileManager.GetSelectedProfile().SaveSingleInvData(_back);
                }
                #endregion

                #region Highlight
                TutorialHighlightBtn(repairSlotList[0].gameObject);
                #endregion
                break;
            case 1:
                TutorialUnHighlightBtn(repairSlotList[0].gameObject);

                _dialogID = 42;
                CreateDialog(_dialogID);

                break;
            case 2:
                _dialogID = 43;
                CreateDialog(_dialogID);

                TutorialHighlightBtn(repairSlotList[0].gameObject);
                break;
            case 3:
               TutorialUnHighlightBtn(repairSlotList[0].gameObject);
               // Highlights the confirm button of the finish-now message that the slot click has
               // just opened.
               TutorialHighlightBtn(Manager.PopupManager.PopupCamera.GetComponentInChildren<MessagePopup>().ConfirmBtn);
                break;
            case 4:
                TutorialUnHighlightBtn(repairSlotList[0].gameObject);

                _dialogID = 44;
                CreateDialog(_dialogID);

                // The tutorial ends here: state is reset, the plane is removed and progress is
                // advanced, and the return skips the phase increment.
                playTutorial = false;
                tutorialPhase = 0;

                if (screenPlane != null)
                {
                    Destroy(screenPlane);
                }

                Manager.UserProfileManager.GetSelectedProfile().UITutorialProgress++;
                return;
            default:
                break;
        }

        tutorialPhase++;
    }

    /// <summary>
    /// Dialog content is looked up in the popup config by ID.
    /// </summary>
    private void CreateDialog(int dialogID)
    {
        Hashtable _settings = ConfigGroup.PopupConfig.GetDialogSettingHash(dialogID);
        
        Manager.PopupManager.ShowPopup(DialogPopupHandler, _settings);
    }

    /// <summary>
    /// Tutorial dialogs need no response handling, so every case is empty.
    /// </summary>
    private void DialogPopupHandler(PopupResponse response)
    {
        switch (response)
        {
            case PopupResponse.Confirm:

                break;
            case PopupResponse.Cancel:

                break;
            case PopupResponse.Close:

                break;
            default:
                break;
        }
    }

    private void TutorialHighlightBtn(GameObject button)
    {
        if (button == null) return;

#region Create screen plane

        // The plane is created once under the root of slot 0's hierarchy and reused by later
        // highlights.
        if (screenPlane == null)
        {
            screenPlane = Instantiate(screenPlanePrefab) as GameObject;
            screenPlane.transform.parent = repairSlotList[0].transform.root;
        }

        screenPlane.transform.position = Vector3.zero;

        // Matching the button's layer puts the plane in the same camera's view.
        if (screenPlane.layer != button.layer)
        {
            screenPlane.layer = button.layer;
        }

#endregion

#region Change UI panel

        // A separate UIPanel at depth 1000 draws the button above the plane.
        UIPanel _panel = button.AddComponent<UIPanel>();
        _panel.depth = 1000;
        
        
        UISprite[] _sprites = button.GetAllComponentsInChildren<UISprite>();

        // Turning each enabled sprite off and on makes it run its enable step again, so it
        // attaches to the newly added panel; labels get the same treatment below.
        foreach (var item in _sprites)
        {
            if (item.enabled)
            {
                item.enabled = false;
                item.enabled = true;
            }
        }

        UILabel[] _labels = button.GetAllComponentsInChildren<UILabel>();

        foreach (var item in _labels)
        {
            if (item.enabled)
            {
                item.enabled = false;
                item.enabled = true;
            }
        }
#endregion

        // Pulses the button's alpha between its start value and 0.5 until it is unhighlighted.
        TweenAlpha _tween = button.gameObject.AddComponent<TweenAlpha>();
        _tween.to = 0.5f;
        _tween.style = UITweener.Style.PingPong;
        _tween.PlayForward();
    }

    private void TutorialUnHighlightBtn(GameObject button)
    {
        if (button == null) return;

        UIPanel _panel = button.GetComponent<UIPanel>();

        // A button without the added panel was never highlighted, so there is nothing to undo.
        if (_panel == null) return;

        Destroy(button.GetComponent<TweenAlpha>());
        Destroy(_panel);
        Destroy(button.rigidbody);
        
        // Toggling the widgets again lets them attach to a panel once more now that the highlight
        // panel is being removed.
        UISprite[] _sprites = button.GetAllComponentsInChildren<UISprite>();

        foreach (var item in _sprites)
        {
            if (item.enabled)
            {
                item.enabled = false;
                item.enabled = true;
            }
        }

        UILabel[] _labels = button.GetAllComponentsInChildren<UILabel>();

        foreach (var item in _labels)
        {
            if (item.enabled)
            {
                item.enabled = false;
                item.enabled = true;
            }
        }
    }

    /// <summary>
    /// Builds the static map with the same duplicate handling as Start, but only if the map does
    /// not exist yet, so RefreshTime has data even when this screen's Start has not run.
    /// </summary>
    public static void InitInSlotData()
    {
        if (inSlotData != null) return;

        UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();

        inSlotData = new Dictionary<int, BaseData>();

        //rebuild in slot units status
        var allSlotedItem = profile.InvData.Where(p => p.Value is UnitData).Where(p => (p.Value as UnitData).RepairSlotIndex != -1);

        foreach (var slot in allSlotedItem)
        {
            UnitData u = slot.Value as UnitData;

            if (inSlotData.ContainsKey(u.RepairSlotIndex))
            {
                u.RepairSlotIndex = -1;
                profile.SaveSingleInvData(u);
            }
            else
            {
                inSlotData.Add(u.RepairSlotIndex, u);
            }
        }
    }

    /// <summary>
    /// Refills the summon life of slotted units by one point per repairElapseSecond seconds since
    /// RepairStartTime, capped at max life, and saves each change.
    /// </summary>
    public static void RefreshTime()
    {
        if (inSlotData != null && inSlotData.Count > 0)
        {
            foreach (KeyValuePair<int, BaseData> unit in inSlotData)
            {
                UnitData u = unit.Value as UnitData;

                Definition itemDefinition = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(u.Key);

                int repairTime = int.Parse(itemDefinition.GetAttributeValue("repairElapseSecond"));

                int maxLife = int.Parse(itemDefinition.GetAttributeValue("summonLife"));

                //has level to leveling
                try
                {
                    // The level-specific summonLife replaces the base value when the definition
                    // has an entry for this level; any failure keeps the base value.
                    maxLife = int.Parse(((ObjectLevelDefinition)(itemDefinition.LevelArray[u.Level - 1])).GetAttributeValue("summonLife"));
                }
                catch (Exception) { }

                // A unit marked full whose life has dropped below max restarts its timer from now;
                // the return ends this pass, so the remaining units are handled on a later frame.
                if (u.FullCharge && maxLife > u.SummonLife)
                {
                    u.FullCharge = false;
                    u.RepairStartTime = DateTime.Now;
                    return;
                }

                if (maxLife > u.SummonLife)
                {
                    DateTime timeNow = DateTime.Now;

                    TimeSpan diff = timeNow - u.RepairStartTime;

                    // Counts whole intervals only: 150 s elapsed at 60 s per point gives 2.
                    int elapseTime = (int)Mathf.Floor((int)diff.TotalSeconds / repairTime);

                    if (elapseTime > 0)
                    {
                        // Life 3 of 5 plus 2 becomes 5, and life 4 of 5 plus 2 is held at 5 by
                        // Min.
                        u.SummonLife = System.Math.Min(u.SummonLife + elapseTime, maxLife);

                        // The timer restarts from now, so the leftover 30 s in the example above
                        // is not carried over.
                        u.RepairStartTime = DateTime.Now;

                        if (u.SummonLife >= maxLife)
                        {
                            u.FullCharge = true;
                        }

                        Manager.UserProfileManager.GetSelectedProfile().SaveSingleInvData(u);
                    }
                }
                else
                {
                    u.FullCharge = true;
                }
            }
        }
    }

    /// <summary>
    /// Called with state true on press and false on release; only release acts, although the slot
    /// is already remembered on press.
    /// </summary>
    public void RepairSlotClick(Component com, bool state)
    {
        selectedSlot = com as RepairSlot;

        if (state) return;

        if (selectedSlot.IsFreeSlot)
        {
            UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();

            Hashtable _settings = new Hashtable();

            // The picker has no title, message or buttons and lays cells out in 2 columns.
            _settings.Add("TitleVisible", "false");
            _settings.Add("MessageVisible", "false");
            _settings.Add("ConfirmButtonVisible", "false");
            _settings.Add("CancelButtonVisible", "false");
            _settings.Add("popupCellColumn", "2");

            SelectCellViewPopup _pop = Manager.PopupManager.ShowPopup(PopupType.SelectCellView, SelectViewHandler, _settings)
                as SelectCellViewPopup;

            if (playTutorial)
            {
                // The tutorial hides the picker's close button so the player has to choose a unit.
                _pop.CloseBtn.SetActive(false);
            }

#region Sorting items

            // Candidates are all inventory units, visited in ascending key order.
            var _allUnitData = (from p in profile.InvData where (p.Value is UnitData) select p).Where(p => p.Value is UnitData)
                .ToDictionary(x => x.Key, x => ((UnitData)x.Value));

            int _cellIndex = 0;
            List<int> keyIndex = _allUnitData.Keys.ToList();
            keyIndex.Sort();

            for (int i = 0; i < keyIndex.Count; i++)
            {
                UnitData unit = _allUnitData[keyIndex[i]] as UnitData;
                // Units already in a slot and units at full life are left out.
                if (unit.RepairSlotIndex != -1)
                {
                    continue;
                }

                Definition itemDefinition = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(unit.Key);

                int _maxLife = int.Parse(itemDefinition.GetAttributeValue("summonLife"));

                //has level to leveling
                try
                {
                    _maxLife = int.Parse(((ObjectLevelDefinition)(itemDefinition.LevelArray[unit.Level - 1])).GetAttributeValue("summonLife"));
                }
                catch (Exception) { }


                if (unit.SummonLife >= _maxLife)
                {
                    continue;
                }

                Transform _tempFinal = _pop.CreateCell(rawCellPref.gameObject);

                RobotCell _robotCell = _tempFinal.GetComponent<RobotCell>();

                _robotCell.onFinishSelect = SelectButtonClick;
                // ButtonID counts only the cells shown, so it is the cell's position in the
                // picker, not the inventory key.
                _robotCell.ButtonID = _cellIndex;

                _robotCell.SetupCell(unit);

                _cellIndex++;
#endregion
            }
        }
        else
        {
            // For a filled slot, the unit is taken from the static map by the slot's index.
            UnitData unit = (inSlotData[selectedSlot.ButtonID] as UnitData);

            // A fully charged unit is taken out of the slot and saved with its repair time
            // cleared.
            if (unit.FullCharge)
            {
                selectedSlot.SetupCell(null);

                unit.RepairSlotIndex = -1;
                unit.RepairStartTime = new DateTime();

                inSlotData.Remove(selectedSlot.ButtonID);

                Manager.UserProfileManager.GetSelectedProfile().SaveSingleInvData(unit);

                // Reached in the tutorial's last phase when the unit is already full, so step 4
                // runs directly.
                if (playTutorial && tutorialPhase == 3)
                {
                    tutorialPhase = 4;
                    ProceedTutorial(tutorialPhase);
                    return;
                }
            }
            else
            {
                Definition itemDefinition = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(unit.Key);

                int _timeTotal = int.Parse(itemDefinition.GetAttributeValue("repairElapseSecond"));

                int _maxLife = int.Parse(itemDefinition.GetAttributeValue("summonLife"));

                DateTime timeNow = DateTime.Now;

                TimeSpan diffNow = timeNow - unit.RepairStartTime;


                // Seconds left are the missing life times seconds per point, minus the time since
                // RepairStartTime. E.g. max 5, life 2, 120 s per point and 60 s elapsed gives
                // 3*120-60 = 300.
                int afterTime = (((_maxLife - unit.SummonLife) * _timeTotal)
                    - (int)diffNow.TotalSeconds);

                finishNowCost = CalCulateFinishNowCost(afterTime);

                // The tutorial shows the offer even without enough gems, and FinishNowHandler does
                // not charge for it then.
                if (Manager.UserProfileManager.GetSelectedProfile().Gems >= finishNowCost || playTutorial)
                {
                    Localization loclaization = Localization.instance;

                    Hashtable _settings = new Hashtable();

                    _settings.Add("Title", loclaization.Get("txt_FinishNowTitle"));

                    string msg = string.Format(loclaization.Get("txt_FinishNowMsg"), finishNowCost);

                    _settings.Add("Message", msg);
                    _settings.Add("CloseButtonVisible", "false");

                    Manager.PopupManager.ShowPopup(PopupType.MessageWithCoin, FinishNowHandler, _settings);
                }
                else
                {
                    Localization loclaization = Localization.instance;

                    Hashtable _settings = new Hashtable();

                    _settings.Add("Title", loclaization.Get("txt_NotEnoughGemsTitle"));
                    _settings.Add("Message", loclaization.Get("txt_NotEnoughGemsMsg"));
                    _settings.Add("CloseButtonVisible", "false");

                    // Remembered so the shop opens after this message has hidden, unless the
                    // message is cancelled or closed.
                    shopType = PopupType.Shop;

                    Manager.PopupManager.ShowPopup(PopupType.MessageWithCoin, NotEnoughMoneyHandler, _settings);

                    return;
                }
            }
        }

        // Steps 1 and 3 are shown on top of the popup this click has just opened.
        if (playTutorial)
        {
            if (tutorialPhase == 1 || tutorialPhase == 3)
            {
                ProceedTutorial(tutorialPhase);
            }
        }
    }

    private void NotEnoughMoneyHandler(PopupResponse response)
    {
        switch (response)
        {
            case PopupResponse.Confirm:
                break;
            case PopupResponse.Cancel:
                shopType = PopupType.None;
                break;
            case PopupResponse.Close:
                shopType = PopupType.None;
                break;
            // Opening the shop waits for FinishHide so it appears only after the message is gone.
            case PopupResponse.FinishHide:
                if (shopType != PopupType.None)
                {
                    Manager.PopupManager.ShowPopup(shopType, null, null);
                }
                break;
            default:
                break;
        }
    }

    //temporary hard code
    private int CalCulateFinishNowCost(int timeDiffSeconds)
    {
        // One gem per started 150 s: 300 s costs 300/150+1 = 3, 299 s costs 2, and zero or
        // negative times cost 1.
        int cost = Math.Max(1, (timeDiffSeconds / 150) + 1);

        return cost;
    }

    private void FinishNowHandler(PopupResponse response)
    {
        switch (response)
        {
            case PopupResponse.Confirm:
                // Fills the slot's unit to max life and then marks it full, so RefreshTime treats
                // it as done.
                selectedSlot.FinishNow();

                ((UnitData)inSlotData[selectedSlot.ButtonID]).FullCharge = true;
                
                if (!playTutorial)
                {
                    // Gems are charged only outside the tutorial.
                    Manager.UpgradeManager.Purchase(BuyUnit.Gems, finishNowCost);
                }
                else
                {
                    if (tutorialPhase == 4)
                    {
                        ProceedTutorial(tutorialPhase);
                    }
                }
                break;
            default:
                break;
        }
    }

    public void ClearSlot(Component com, bool state)
    {
        if (state) return;

        if (playTutorial)
        {
            return;
        }

        // The listener sits on the close sprite, so the slot is the RepairSlot on its parent.
        selectedSlot = com.transform.parent.GetComponent<RepairSlot>();

        // Empties a filled slot whatever its charge, clears the unit's repair time and saves the
        // unit.
        if (!selectedSlot.IsFreeSlot)
        {
            UnitData unit = (inSlotData[selectedSlot.ButtonID] as UnitData);

            selectedSlot.SetupCell(null);
            unit.RepairSlotIndex = -1;
            unit.RepairStartTime = new DateTime();

            inSlotData.Remove(selectedSlot.ButtonID);

            Manager.UserProfileManager.GetSelectedProfile().SaveSingleInvData(unit);
        }
    }

    public void SelectButtonClick(RobotCell robotCell)
    {
        // Ignored unless the picker is fully shown.
        if (finishShowPopup)
        {
            Manager.PopupManager.HideLastPopup();

            UnitData unit = robotCell.UnitData;

            // Puts the picked unit into the remembered slot and starts its timer now; the static
            // map gets the slot index as its key.
            unit.RepairSlotIndex = selectedSlot.ButtonID;
            unit.RepairStartTime = DateTime.Now;

            selectedSlot.SetupCell(unit);

            inSlotData.Add(selectedSlot.ButtonID, unit);


            Manager.UserProfileManager.GetSelectedProfile().SaveSingleInvData(unit);

            if (playTutorial)
            {
                if (tutorialPhase == 2)
                {
                    ProceedTutorial(2);
                }
            }
        }
    }

    private void SelectViewHandler(PopupResponse response)
    {
        switch (response)
        {
            case PopupResponse.FinishShow:

                finishShowPopup = true;
                break;
            case PopupResponse.FinishHide:
                finishShowPopup = false;
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Reapplies slot state after the slot limit may have changed, without moving the slots; slots
    /// at or beyond the limit also have their RepairSlot component disabled. RepairSlot calls this
    /// when the facility popup hides.
    /// </summary>
    public void RefreshRepairSlots()
    {
        UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();

        int limit = int.Parse(profile.AllSupportLevel["repairSlotLimit"].GetAttributeValue("size"));

        for (int i = 0; i < repairSlotList.Length; i++)
        {
            
            repairSlotList[i].ButtonID = i;

            repairSlotList[i].IsFreeSlot = true;

            //who can repair depend on support level
            if (i < limit)
            {
                repairSlotList[i].SpriteBlocker.gameObject.SetActive(false);
            }
            else
            {
                repairSlotList[i].enabled = false;
            }

            if (inSlotData.ContainsKey(i))
            {
                repairSlotList[i].SetupCell(inSlotData[i]);
                ((UnitData)inSlotData[i]).FullCharge = false;
            }
            else
            {
                repairSlotList[i].SetupCell(null);
            }

            ClickObjectEventListener.Get(repairSlotList[i].gameObject, repairSlotList[i]).onPress = RepairSlotClick;
            ClickObjectEventListener.Get(repairSlotList[i].SpriteClose.gameObject, repairSlotList[i].SpriteClose).onPress = ClearSlot;
        }
    }
    #endregion

    #region modifier
    #endregion
}
