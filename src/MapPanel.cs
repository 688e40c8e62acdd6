/*
 * Builds a scrollable stage map from dungeon configuration, marks the player's current stage, and
 * plays a reveal animation when the player has advanced since the last visit. Awake sizes the clip
 * region and reads the selected profile. It then runs Init to derive currentPoint and
 * LastMapPoint, and after that CreateMap creates point buttons, boss labels and optional
 * connecting lines. Start scrolls to the current point and chooses between the animation and its
 * finish step. The animation is a chain of NGUI tweens whose finish callbacks call methods by
 * name, ending in NewStageAnimationFinshed. The profile's LastMapPoint is the shared state that
 * decides which points are visible and whether the animation runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class MapPanel : MonoBehaviour
{
    
    [SerializeField] private GameObject linePrefabs;
    [SerializeField] private GameObject pointPrefabs;
    [SerializeField] private GameObject charaLabelPrefabs;
    /// <summary>
    /// When false, lineList is never created, so every line-related step checks this flag first.
    /// </summary>
    [SerializeField] private bool hasLine;
    /// <summary>
    /// Visible height in the 720-wide virtual layout; set in Init and used by MovePanelToPoint to
    /// center and clamp.
    /// </summary>
    private float screenHeight;

    public GameObject lineGroup;
    public GameObject pointGroup;
    /// <summary>
    /// Total map height in layout units; MovePanelToPoint uses it as the lower scroll limit, so it
    /// must match the map art.
    /// </summary>
    public static int MAP_HEIGHT = 5120;

    private List<UIEnhancedImageButton> pointList;
    private List<UISprite> lineList;
    private List<MapCharacterLable> charaLableList;
    private UserProfileManager userProfileMgr;
    private UserProfile userProfile;
    private DungeonConfiguration config;

    [SerializeField] private UILabel stageLabel;
    [SerializeField] private UIEnhancedImageButton lastPointSP;
    [SerializeField] private UIEnhancedImageButton currentPointSP;
    [SerializeField] private UIEnhancedImageButton growPointSP;
    private UISprite lastLineSP;

    private int lastDungeon;
    private int lastStage;
    /// <summary>
    /// One-based global stage level of the player's current stage; pointList[currentPoint - 1] is
    /// its button.
    /// </summary>
    private int currentPoint;
    public string POINT_CURRENT = "map_icon_current";
	public string POINT_PAST = "map_icon_past";
	public string POINT_BOSS = "map_icon_boss";
    /// <summary>
    /// Set only when lastStage exceeds 20 and the dungeon defines ComingSoon; it stops
    /// ShowNewDungeonMessage from recording the unlock.
    /// </summary>
    private bool comingSoon;

    [SerializeField] private UISprite pvpArrow;
    [SerializeField] private UIButtonEventDispatcher rewardButton;
    [SerializeField] private UIButtonEventDispatcher backBtn;
    [SerializeField] private UIButtonEventDispatcher continueBtn;
    [SerializeField] private UIScrollView mapDraggablePanel;

    /** Editor scripts, for mapping points */
    public bool showLevels = false;
    /// <summary>
    /// When true, CreateMap enables point colliders and hooks clicks that scroll the map to the
    /// tapped point.
    /// </summary>
    public bool canSelectLevel = false;
    int lastTouchLevel;


    void Awake()
    {
        // The clip width is fixed at 720 and the height follows the screen aspect, e.g. a 1280x720
        // screen gives 720/1280*720 = 405. The region is centered at (360, 202), and the center
        // uses integer halving.
        UIPanel panel = mapDraggablePanel.GetComponent<UIPanel>();
        int panelHeight = (int)(720f / Screen.width * Screen.height);
        panel.baseClipRegion = new Vector4(360f, panelHeight/2, 720f, panelHeight); 

        config = ConfigGroup.DungeonConfig;
        userProfileMgr = Manager.UserProfileManager;
        userProfile = userProfileMgr.GetSelectedProfile();

        pointList = new List<UIEnhancedImageButton>();
        if (hasLine)
            lineList = new List<UISprite>();
        
        charaLableList = new List<MapCharacterLable>();
        // Init must run before CreateMap, because CreateMap reads currentPoint and LastMapPoint to
        // choose visibility and the current marker.
        Init();
        CreateMap(userProfile.CurrentDungeon);
    }

    void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps each handler attached once,
        // however often the panel is toggled.
        if(backBtn != null)
        {
            backBtn.ClickHandler += HandleBackButtonClick;
        }

        if(continueBtn != null)
        {
            continueBtn.ClickHandler += HandleContinueButtonClick;
        }

        if(rewardButton != null)
        {
            rewardButton.ClickHandler += HandleRewardButtonClick;
        }
    }

    void OnDisable()
    {
        if(backBtn != null)
        {
            backBtn.ClickHandler -= HandleBackButtonClick;
        }

        if(continueBtn != null)
        {
            continueBtn.ClickHandler -= HandleContinueButtonClick;
        }

        if(rewardButton != null)
        {
            rewardButton.ClickHandler -= HandleRewardButtonClick;
        }
    }

    void HandleBackButtonClick(GameObject sender)
    {
        Manager.SceneManager.OnClickBack();
    }

    void HandleContinueButtonClick(GameObject sender)
    {
        // Stage 1 of dungeon 1 loads gameplay directly behind a loading screen; every other stage
        // goes through the scene manager's continue flow.
        if(Manager.UserProfileManager.GetSelectedProfile().CurrentStage == 1 && Manager.UserProfileManager.GetSelectedProfile().CurrentDungeon == 1)
		{
			Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.PlayGame);
		}
		else
		{
        	Manager.SceneManager.OnClickContinue();
		}
    }

    void HandleRewardButtonClick(GameObject sender)
    {
        Manager.DailyRewardManager.ShowDailyRewardPopup();
        // The button hides at once; RefreshRewardButton shows it again on the next pause or resume
        // if a reward is still pending.
        rewardButton.gameObject.SetActive(false);
    }

    void Update()
    {
        // Escape closes the topmost popup first, and leaves the scene only when no popup is
        // showing.
        if(InputControl.TryKeyDown(KeyCode.Escape))
        {
            PopupManager popupManager = Manager.PopupManager;

            if(popupManager.IsShowing)
            {
                popupManager.HideLastPopup();
            }
            else
            {
                Manager.SceneManager.OnClickBack();
            }
        }
    }

    private void Init()
    {
        // Screen.height, 720 and Screen.width are all integers, so the result is truncated before
        // it becomes a float, e.g. 1920*720/1080 = 1280.
        screenHeight = Screen.height * 720 / Screen.width;
        Manager.UserProfileManager.GetSelectedProfile().GameMode = GamePlayMode.PVE;
        lastDungeon = userProfile.GetLastDungeon();
        lastStage = userProfile.GetLastStage(lastDungeon);

        Definition dungeonConfig = config.getDungeonSetting(userProfile.CurrentDungeon);
        currentPoint = config.GetStageLevel(userProfile.CurrentDungeon, userProfile.CurrentStage);
        // Zero means no point has been recorded yet. Setting it one below the current point makes
        // Start's check LastMapPoint < currentPoint true, so the reveal animation runs on a first
        // visit.
        if(userProfile.LastMapPoint == 0)
        {
            userProfile.LastMapPoint = currentPoint -1;            
        }
        Debug.Log("Init userProfile.LastMapPoint - "+userProfile.LastMapPoint);
        // Stages past 20 are clamped to 20, and only in that case is the dungeon's ComingSoon flag
        // read.
        if(lastStage > 20)
        {
            if (dungeonConfig.AttributeMap["ComingSoon"] != null)
            {
                comingSoon = bool.Parse(dungeonConfig.GetAttributeValue("ComingSoon"));
            }
            lastStage = 20;
        }
    }
    
    void Start()
    {
        Debug.Log("currentPoint - "+currentPoint);
		// Awake's CreateMap has filled pointList; currentPoint is 1-based.
		currentPointSP = pointList[currentPoint -1];

        int gameLevel = ConfigGroup.DungeonConfig.GetStageLevel(Manager.UserProfileManager.GetSelectedProfile().CurrentDungeon,Manager.UserProfileManager.GetSelectedProfile().CurrentStage);
        stageLabel.text = Localization.instance.Get("txt_StageNum") + " " + gameLevel;

        // Centers the view on the current point before any animation starts.
        MovePanelToPoint(currentPointSP.transform.localPosition.y);

        Debug.Log("userProfile.LastMapPoint :" + userProfile.LastMapPoint + " currentPoint :" + currentPoint);	
		// A lower stored point means the player advanced since the last visit and gets the reveal;
		// otherwise the finish step runs at once to place the hero label and prompts.
		if(userProfile.LastMapPoint < currentPoint)
		{
			NewStageAnimation();
		}
		else
		{
			NewStageAnimationFinshed();
		}

        RefreshRewardButton();
    }


    void MovePanelToPoint(float pointY)
    {
        float panelY = mapDraggablePanel.transform.localPosition.y;

        // Both limits are offsets relative to the panel's current y. maxPos stops the view at the
        // map's far end, and minPos stops it at the start.
        float maxPos = -(MAP_HEIGHT - screenHeight / 2 + panelY);
        float minPos = -panelY;

        // Offset that brings pointY to mid-screen, clamped on whichever side it points. Example
        // with screenHeight 1280 and panelY 0: pointY 3000 gives -2360, inside maxPos -4480, so it
        // is kept. pointY 100 gives 540, which minPos 0 clamps to 0.
        float newPos = -pointY - panelY + screenHeight / 2;
        if (newPos < 0)
        {
            newPos = Mathf.Max(newPos, maxPos);
        }
        if (newPos > 0)
        {
            newPos = Mathf.Min(newPos, minPos);
        }

        mapDraggablePanel.MoveRelative(new Vector3(0, newPos, 0)); 
    }

    void OnApplicationPause(bool pause)
    {
        // Runs on both pause and resume, so a reward that became available while the app was in
        // the background shows up on return.
        RefreshRewardButton();
    }

    void RefreshRewardButton()
    {
        bool hasReward = Manager.DailyRewardManager.HasDailyReward();
        
        // The scale and alpha tweens follow the button's visibility, so they pulse only while a
        // reward is available.
        rewardButton.gameObject.SetActive(hasReward);

        TweenScale tweenScale = rewardButton.GetComponent<TweenScale>();

        if(tweenScale != null )
        {
            tweenScale.enabled = hasReward;
        }

        TweenAlpha tweenAlpha = rewardButton.GetComponentInChildren<TweenAlpha>();

        if( tweenAlpha != null )
        {
            tweenAlpha.enabled = hasReward;
        }
    }


    void StepAnimation()
    {        
        // Fades in the point at index LastMapPoint and re-enters this method by name through the
        // tween's finish callback. Once the condition fails it hands over to NewStageAnimation, so
        // renaming this method breaks the chain.
        if (userProfile.LastMapPoint < currentPoint - 1)
        {            
            TweenAlpha tweenAlpha = pointList[userProfile.LastMapPoint].target.gameObject.AddComponent<TweenAlpha>();
            tweenAlpha.enabled = false;
            tweenAlpha.from = 0;
            tweenAlpha.to = 1;
            // The first point waits half a second so the map can settle; later points follow each
            // other after 0.1 s.
            tweenAlpha.delay = userProfile.LastMapPoint == 0 ? 0.5f : 0.1f;
			tweenAlpha.duration = 0.1f;
            tweenAlpha.method = UITweener.Method.EaseInOut;
            tweenAlpha.style = UITweener.Style.Once;
            tweenAlpha.eventReceiver = this.gameObject;
            tweenAlpha.callWhenFinished = "StepAnimation";
            tweenAlpha.ResetToBeginning();
            tweenAlpha.enabled = true;
            Debug.Log("StepAnimation userProfile.LastMapPoint - " + userProfile.LastMapPoint);
        }
        else
        {
            NewStageAnimation();
        }
    }

    private void NewStageAnimation()
    {
        // Stored before the tweens start, so leaving the scene mid-animation does not replay it on
        // the next visit.
        userProfile.LastMapPoint = currentPoint;

        // Running start time for each phase in seconds, advanced after each phase. With a previous
        // point the timeline is: old marker fades over 1.0–1.5, new marker shrinks and fades in
        // over 1.5–2.0, effect bursts over 2.0–2.5, then a 1 s wait until 3.5.
        float currentDelay = 1;

        // Unity's bool conversion is false when there is no previous point, i.e. currentPoint is
        // 1; the new marker's phase then starts at 1.0.
        if(lastPointSP)
        {
            // Overlays the current-point icon on the previous point and fades it out, so the
            // marker appears to leave the old stage.
            UISprite lastSPActive = NGUITools.AddSprite(lastPointSP.gameObject,lastPointSP.target.atlas, "map_icon_current");
            lastSPActive.MakePixelPerfect();

            TweenAlpha lastSPTweenAlpha = lastSPActive.gameObject.AddComponent<TweenAlpha>();
            lastSPTweenAlpha.enabled = false;
            lastSPTweenAlpha.from = 1f;
            lastSPTweenAlpha.to = 0f;
            lastSPTweenAlpha.delay = currentDelay;
            lastSPTweenAlpha.duration = 0.5f;
            lastSPTweenAlpha.ResetToBeginning();
            lastSPTweenAlpha.enabled = true;

            currentDelay += lastSPTweenAlpha.duration;
        }

        currentPointSP.target.alpha = 1f;
        // The level label stays hidden during the animation and comes back in
        // NewStageAnimationFinshed.
        currentPointSP.label.enabled = false;
        
        currentPointSP.target.spriteName = POINT_CURRENT;
        currentPointSP.normalSprite = POINT_CURRENT;
        currentPointSP.pressedSprite = POINT_CURRENT;
        currentPointSP.hoverSprite = POINT_CURRENT;

        // Each tween is set up disabled and enabled together at the end, so none runs with default
        // values before its fields are set.
        TweenScale currentTweenScale = currentPointSP.target.gameObject.AddComponent<TweenScale>();
        currentTweenScale.enabled = false;
        currentTweenScale.to = new Vector3(52, 45, 1);
        currentTweenScale.from = new Vector3(104, 90, 1);
        currentTweenScale.delay = currentDelay;
        currentTweenScale.duration = 0.5f;
        currentTweenScale.method = UITweener.Method.EaseIn;
        currentTweenScale.ResetToBeginning();

        TweenAlpha currentTweenAlpha = currentPointSP.target.gameObject.AddComponent<TweenAlpha>();
        currentTweenAlpha.enabled = false;
        currentTweenAlpha.from = 0f;
        currentTweenAlpha.to = 1f;
        currentTweenAlpha.delay = currentDelay;
        currentTweenAlpha.duration = 0.5f;
        currentTweenAlpha.method = UITweener.Method.EaseIn;
        currentTweenAlpha.ResetToBeginning();

        currentDelay += currentTweenAlpha.duration;

        // Temporary sibling of the current point that carries the burst sprite; it scales from
        // almost nothing to double size while fading out.
        GameObject growPointGO = new GameObject("NewStageEffect");
        Radical.SetParent(growPointGO, (currentPointSP.transform.parent).gameObject);
        growPointGO.transform.localPosition = currentPointSP.transform.localPosition;
        growPointGO.transform.localScale = Vector3.one;

        UISprite growPointActive = NGUITools.AddSprite(growPointGO, currentPointSP.target.atlas, "effect_next_stage");
        growPointActive.MakePixelPerfect();
        growPointActive.alpha = 0f;
        
        TweenScale growPointTweenScale = growPointGO.AddComponent<TweenScale>();
        growPointTweenScale.enabled = false;
        growPointTweenScale.from = new Vector3(0.01f, 0.01f, 1);
        growPointTweenScale.to = new Vector3(2f, 2f, 1);
        growPointTweenScale.delay = currentDelay;
        growPointTweenScale.duration = 0.5f;
        growPointTweenScale.ResetToBeginning();

        TweenAlpha growPointTweenAlpha = growPointGO.AddComponent<TweenAlpha>();
        growPointTweenAlpha.enabled = false;
        growPointTweenAlpha.from = 1;
        growPointTweenAlpha.to = 0;
        growPointTweenAlpha.delay = currentDelay;
        growPointTweenAlpha.duration = 0.5f;
        growPointTweenAlpha.ResetToBeginning();
        currentDelay += growPointTweenAlpha.duration;

        // From and to are both zero, so nothing visibly rotates. This tween acts only as a 1 s
        // timer whose finish calls NewStageAnimationFinshed by name.
        TweenRotation currentTweenRotation = currentPointSP.target.gameObject.AddComponent<TweenRotation>();
        currentTweenRotation.enabled = false;
        currentTweenRotation.to = Vector3.zero;
        currentTweenRotation.from = Vector3.zero;
        currentTweenRotation.delay = currentDelay;
        currentTweenRotation.duration = 1f;
        currentTweenRotation.eventReceiver = this.gameObject;
        currentTweenRotation.callWhenFinished = "NewStageAnimationFinshed";
        currentTweenRotation.ResetToBeginning();

        currentTweenScale.enabled = true;
        currentTweenAlpha.enabled = true;
        growPointTweenScale.enabled = true;
        growPointTweenAlpha.enabled = true;
        currentTweenRotation.enabled = true;
    }

    void NewStageAnimationFinshed()
    {
        // Reached either straight from Start or through the rotation timer, so it records the
        // point again for the direct path.
        userProfile.LastMapPoint = currentPoint;
        currentPointSP.label.enabled = true;
        
        Debug.Log("lastDungeon:"+lastDungeon+" UnlockNotif:"+userProfile.UnlockNotificationDungeon);
		// Exactly one of the two runs: the unlock bookkeeping when the last unlocked dungeon is
		// newer than the one already notified, otherwise the chance of a rating prompt.
		if(lastDungeon > userProfile.UnlockNotificationDungeon)
		{
			ShowNewDungeonMessage();
		}
		else
		{
            DisplayRatingPopup();
		}
		// Hero label tied to the current point; keepInStage and UpdateCharacterLable are
		// MapCharacterLable's own settings.
		MapCharacterLable lastMapLabel = NGUITools.AddChild(pointGroup, charaLabelPrefabs).GetComponent<MapCharacterLable>();
        lastMapLabel.keepInStage = true;
        lastMapLabel.name = "HeroLabel";
        lastMapLabel.targetPoint = currentPointSP.gameObject;
        lastMapLabel.transform.localPosition = currentPointSP.transform.localPosition;
        lastMapLabel.UpdateCharacterLable();

        charaLableList.Add(lastMapLabel);
    }

    private void ShowNewDungeonMessage()
    {
        // For a coming-soon dungeon nothing is saved, so the notification check stays true on
        // later visits.
        if(!comingSoon)
		{
			userProfile.UnlockNotificationDungeon = lastDungeon;
			userProfile.SaveUserProfile();
		}
    }

    public void ConfirmUnlockDungeon(PopupResponse response)
    {
    }

    private void LoadNextDungeon(int nextDungeon)
    {
    }

    private void DisplayRatingPopup()
    {
        UserProfileManager userProfileMngr = Manager.UserProfileManager;

        // Zero turns the prompt off permanently; PressRatingPopup sets it there after a confirm or
        // after enough declines.
        if(userProfileMngr.RatingPopupPercentage == 0)
        {
            return;
        }

		// This local shadows the field and reads the selected profile afresh from the manager.
		UserProfile userProfile = userProfileMngr.GetSelectedProfile();
		int gameLevel = ConfigGroup.DungeonConfig.GetStageLevel(userProfile.CurrentDungeon,userProfile.CurrentStage);
        Localization loc = Localization.instance;
        Debug.Log("DisplayRatingPopup - " + userProfileMngr.RatingPopupPercentage);
        Debug.Log("DisplayRatingPopup - " + gameLevel);

        // The prompt is considered only on levels 5, 10 and 15. The value is a probability, e.g.
        // 0.5 shows it on about half of those visits.
        switch(gameLevel)
        {
            case 5:
            case 10:
            case 15:
                {                    
                    float rand = UnityEngine.Random.Range(0.0f, 1.0f);    
                    if(rand < userProfileMngr.RatingPopupPercentage)
                    {
                        Debug.Log("DisplayRatingPopup - Popup");
                        Hashtable popupArgs = new Hashtable();
                        popupArgs.Add("Title", " ");
                        popupArgs.Add("Message", loc.Get("txt_askRatingMsg"));
                        popupArgs.Add("CloseButtonVisible", "false");
                        popupArgs.Add("PopupIcon", "icon_caution");
                        Manager.PopupManager.ShowPopup(PopupType.Message, PressRatingPopup, popupArgs);
                    }
                }
                break;
        }
    }

    public void PressRatingPopup(PopupResponse response)
    {
        UserProfileManager userProfileMngr = Manager.UserProfileManager;
        switch(response)
        {
            case PopupResponse.Confirm:
                // Accepting the prompt disables it for good before the store page opens.
                userProfileMngr.RatingPopupPercentage = 0;
                //open rating
                if(Manager.CurrentStore == Enum.GetName(typeof(Manager.Store),Manager.Store.Google))
                {
                    string locale = LocaleManager.DeviceLocale();
                    // Non-English locales add an hl parameter so the store page opens in the
                    // device language.
                    if (locale == "en")
                    {
                        Application.OpenURL("market://details?id=YOUR_PACKAGE_ID&reviewId=0");
                    }
                    else
                    {
                        Application.OpenURL("market://details?id=YOUR_PACKAGE_ID&reviewId=0&hl=" + locale);
                    }
                }
                else
                {
                    Application.OpenURL("http://www.amazon.com/gp/mas/dl/android?p=YOUR_PACKAGE_ID");
                }
                break;
            case PopupResponse.Cancel:
            case PopupResponse.Close:
                // Each decline halves the chance, and anything below 0.25 becomes zero: 1.0 → 0.5
                // → 0.25 → 0. Responses other than confirm, cancel and close change nothing.
                userProfileMngr.RatingPopupPercentage *= 0.5f;
                if(userProfileMngr.RatingPopupPercentage < 0.25f)
                {
                    userProfileMngr.RatingPopupPercentage = 0;
                }
                break;
        }
    }



    public void CreateMap(int dungeonID)
    {
        // Destroys any earlier points and lines so the map can be rebuilt without duplicates.
        if(pointList.Count > 0)
        {
            foreach(UIEnhancedImageButton button in pointList)
            {
                Destroy(button.gameObject);
            }
            pointList.Clear();
            Debug.Log("Clear :pointList");
        }
        if(hasLine)
        {
            if(lineList.Count > 0)
            {
                foreach(UISprite line in lineList)
                {
                    Destroy(line.gameObject);
                }
                lineList.Clear();
                Debug.Log("Clear :lineList");
            }
        }

        bool allStageCreated = false;
        int stageIndex = 0;
        int dungeonCount = config.GetTotalDungeons();

        // Visits dungeons 1 to dungeonCount. The check sits after the increment, so at least one
        // dungeon is always processed.
        while(!allStageCreated)
        {
            Definition dungeonDef = config.GetStagePointDefinition(stageIndex+1);
            // The dungeon's point definition holds keys "1".."n", each with an "x,y" position
            // string.
            for(int i = 0;i < dungeonDef.AttributeMap.Count;++i)
            {
                UIEnhancedImageButton button = NGUITools.AddChild(pointGroup, pointPrefabs).GetComponent<UIEnhancedImageButton>();				
                button.name = "MapPoint-" + ConfigGroup.DungeonConfig.GetStageLevel((stageIndex+1),(i+1));
                button.label.text = ""+ConfigGroup.DungeonConfig.GetStageLevel((stageIndex+1),(i+1));
                button.collider.enabled = false;
                button.label.enabled = true;
                // The global index assumes 20 points per dungeon, e.g. dungeon 2, point 3 is index
                // 22. Points past the recorded LastMapPoint start transparent, ready for the
                // reveal.
                button.target.alpha = ((stageIndex*20)+i) > userProfile.LastMapPoint ? 0 : 1;
                
                string posStr = dungeonDef.AttributeMap[(i+1)+""] as string;
                if(string.IsNullOrEmpty(posStr))
                {
					// A point with no position is left out of pointList, which shifts the index of
					// every later point.
					continue;
                }

				string[] pos = posStr.Split(',');
				if(pos.Length == 2)
				{
					// Invariant culture parses the coordinates the same way whatever the device
					// locale; a string that does not split into exactly two parts leaves the
					// prefab's position.
					button.transform.localPosition = new Vector3(float.Parse(pos[0], System.Globalization.CultureInfo.InvariantCulture),float.Parse(pos[1], System.Globalization.CultureInfo.InvariantCulture),0);
				}
					
				//set boss hero label and sprites
				string mapPointSpriteName = POINT_PAST;
				// Every 20th point of a dungeon is its boss stage. It gets the boss sprite and a
				// label showing the dungeon's icon_on image.
				if((i+1) % 20 == 0)
				{
					mapPointSpriteName = POINT_BOSS;
					MapCharacterLable label = NGUITools.AddChild(pointGroup, charaLabelPrefabs).GetComponent<MapCharacterLable>();
					label.targetPoint = button.gameObject;
					label.characterSprite.spriteName = config.getDungeonSetting(stageIndex+1).GetAttributeValue("icon_on");
					label.characterSprite.MakePixelPerfect();
					label.LableType = 1;
					label.autoUpdate = false;
					label.name ="BossLabel";
					label.transform.localPosition = button.transform.localPosition;
					charaLableList.Add(label);
					
				}
				
				button.target.spriteName = mapPointSpriteName;
				button.normalSprite = mapPointSpriteName;	
				button.pressedSprite = mapPointSpriteName;
				button.hoverSprite = mapPointSpriteName;					
				
				button.target.MakePixelPerfect();
                
				button.transform.localScale = Vector3.one;
				button.target.MakePixelPerfect();				
				// Drawn at depth 2, above the connecting lines at depth 0.
				button.target.depth = 2;
                                    
				
				pointList.Add(button);

                if(canSelectLevel)
                {
                    button.collider.enabled = this.canSelectLevel;
                    UIButtonEventDispatcher handler = button.GetComponent<UIButtonEventDispatcher>();
                    handler.ClickHandler += HandleMapPointClick;
                }

                // Count is the new point's one-based index, so points beyond the current stage are
                // hidden while boss points stay visible. E.g. with currentPoint 7 the 8th point
                // hides but the 20th shows.
                if(pointList.Count > currentPoint && ((i + 1) % 20) != 0)
                {
                    button.gameObject.SetActive(false);
                }
            }
            ++stageIndex;
            if(stageIndex >= dungeonCount)
            {
                allStageCreated = true;
            }
        }
        
        // Needs currentPoint between 1 and pointList.Count, otherwise indexing throws.
        currentPointSP = pointList[currentPoint -1];
        currentPointSP.target.spriteName = POINT_CURRENT;
        currentPointSP.normalSprite = POINT_CURRENT;	
        currentPointSP.pressedSprite = POINT_CURRENT;
        currentPointSP.hoverSprite = POINT_CURRENT;
        currentPointSP.target.MakePixelPerfect();
        
        if(pointList.Count > 1 && currentPoint > 1)
        {
            lastPointSP = pointList[currentPoint -2];
        }

        if(hasLine)
        {
            // One line per neighbouring pair, anchored on the left at the earlier point. Its x
            // scale is the distance and its angle comes from atan2. E.g. (0,0) to (30,40) gives
            // length 50 at about 53.13°.
            for (int i = 0; i < pointList.Count-1; i++)
            {
                UISprite line = NGUITools.AddChild(lineGroup,linePrefabs).GetComponent<UISprite>();
                line.pivot = UIWidget.Pivot.Left;
                line.cachedTransform.localPosition = pointList[i].transform.localPosition;
                line.name = "MapLine" + i;
                float length = Vector3.Distance(pointList[i].transform.localPosition,pointList[i+1].transform.localPosition);
                line.cachedTransform.localScale = new Vector3(length, 10 ,1);
                float dx = pointList[i+1].transform.localPosition.x - pointList[i].transform.localPosition.x;
                float dy = pointList[i+1].transform.localPosition.y - pointList[i].transform.localPosition.y;
                float rotation_z = Mathf.Atan2(dy,dx)*Mathf.Rad2Deg;
                line.cachedTransform.localRotation = Quaternion.Euler(new Vector3(0,0,rotation_z));
                line.depth = 0;
                
                lineList.Add(line);
            }
            if(lineList.Count > 0)
            {
                lastLineSP = lineList[lineList.Count-1];
            }
        }
        
    }

    public void ResetLine()
    {
        if(hasLine)
        {
            // Recomputes the existing lines after points have moved. It expects lineList to hold
            // at least pointList.Count - 1 lines from CreateMap.
            for (int i = 0; i < pointList.Count-1; i++)
            {
                UISprite line = lineList[i];
                line.pivot = UIWidget.Pivot.Left;
                line.cachedTransform.localPosition = pointList[i].transform.localPosition;
                float length = Vector3.Distance(pointList[i].transform.localPosition,pointList[i+1].transform.localPosition);
                line.cachedTransform.localScale = new Vector3(length, 10 ,1);
                float dx = pointList[i+1].transform.localPosition.x - pointList[i].transform.localPosition.x;
                float dy = pointList[i+1].transform.localPosition.y - pointList[i].transform.localPosition.y;
                float rotation_z = Mathf.Atan2(dy,dx)*Mathf.Rad2Deg;
                line.cachedTransform.localRotation = Quaternion.Euler(new Vector3(0,0,rotation_z));
            }
        }
    }

    void HandleMapPointClick(GameObject sender)
    {
        MovePanelToPoint(sender.transform.localPosition.y);
    }

    public void PrintPos()
    {
        string result = "<object name=\"pointPositions\" id=\"1\">\n";

        for (int i = 0; i < pointList.Count; i++)
        {
            // The attribute name restarts at 1 every 20 points, e.g. i = 23 gives 24 - 20 = 4.
            // This matches the per-dungeon keys CreateMap reads, with coordinates floored to
            // integers.
            result += "\t<attribute name=\"" + (i+1 - (i/20 * 20)) + "\" value=\"" + Mathf.FloorToInt(pointList[i].transform.localPosition.x) + "," + Mathf.FloorToInt(pointList[i].transform.localPosition.y) + "\" />\n";
        }

        result += "</object>";
        // The dungeon number is zero-padded to three digits, e.g. 7 prints as 007.
        Debug.Log("level postion config for dungeon"+ userProfile.CurrentDungeon.ToString("000") +" :\n" + result);
    }


    void OnGUI2()
    {
        string lableText ; 
        if(!showLevels)
            lableText = "Shows Levels"; 
        else
            lableText = "Hide Levels"; 

        // Debug overlay: this button toggles the level grid, and nothing below it is drawn while
        // the grid is hidden.
        if (GUI.Button(new Rect(Screen.width / 2 + 10, 10, 150, 30), lableText))
        {
            showLevels = !showLevels;
        }

        if(!showLevels)
        {
           return; 
        }

        Vector2 pos = new Vector2(Screen.width/2 - 225f, 50 );

        GUI.Label(new Rect(110, 10, 200, 20), "Dungeon :"+(userProfile.CurrentDungeon + 1));
        if (userProfileMgr != null && userProfile.SelectedHeroKey != null )
        {
            GUI.Label(new Rect(Screen.width - 150, 10, 200, 20), "Selected Hero:"+(userProfile.SelectedHeroKey) );
        }

        if(lastTouchLevel != -1)
        {
            GUI.Label(new Rect(Screen.width / 2 - 150, 10, 150, 40), "Confirm to level "+lastTouchLevel.ToString()+"?\ntap again to confirm");
        }

        int dungeonCount = ConfigGroup.DungeonConfig.GetTotalDungeons();
        for(int j = 0; j < dungeonCount; ++j)
        {

            Definition dungeon = ConfigGroup.DungeonConfig.getDungeonSetting(j+1);
            Definition levelConfig = (Definition)dungeon.ChildObjectMap["levelConfig"];
            if(levelConfig != null)
            {
                int col = 0;
                int totalMaps = levelConfig.AttributeMap.Keys.Count;

                // One button per level config entry, ten per row at 45-pixel spacing. Each dungeon
                // starts two rows below the previous one.
                for(int i = 1; i <  totalMaps+1 ; i++){
                    int level = int.Parse((string)levelConfig.AttributeMap[i.ToString()]);
                    if (GUI.Button(new Rect(pos.x + 45 * (col%10),pos.y + 45 * (col/10 + j*2) , 40 , 40), "Lv "+level ))
                    {
                        // Tapping a button sets the profile's dungeon and stage to that entry and
                        // saves right away.
                        userProfile.CurrentDungeon = j+1;
                        userProfile.CurrentStage = i;
                        lastTouchLevel = level;
                        userProfileMgr.GetSelectedProfile().SaveUserProfile();
                        
                    }
                    ++col;
                }
            }
        }
    }
}
