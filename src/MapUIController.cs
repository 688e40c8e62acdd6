/*
 * Builds a horizontally scrolling map of level buttons for every dungeon, shows the player's
 * progress and friends on it, and lets the player pick a stage to play. Awake reads the config and
 * profile, then Init works out the current point and calls CreateMap, which fills pointList (and
 * lineList when hasLine is set). After that, InitFriendInfo hangs friend avatars on those buttons.
 * Start scrolls the panel to the current button, selects it and schedules the rating popup. A
 * first click on a button highlights it, and a second click on the same button writes the choice
 * into the profile and loads the selection menu. Most lookups index pointList with a global stage
 * level minus one, so CreateMap must run before any of them.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ex2D.Detail;
using System;

public class MapUIController : MonoBehaviour {


	/// <summary>
	/// Parent objects under which CreateMap instantiates the line sprites (lineGroup) and the level
	/// buttons (lvBtnGroup).
	/// </summary>
	public GameObject lineGroup;
    public GameObject lvBtnGroup;

	[SerializeField]
	private GameObject linePrefabs;
	[SerializeField]
	private GameObject lvBtnPrefabs;
    [SerializeField]
    private GameObject charaLabelPrefabs;
    [SerializeField]
    private bool hasLine;

	[SerializeField]
	private UIButton mapLeftBtn;
	[SerializeField]
	private UIButton mapRightBtn;
	[SerializeField]
	private UISprite mapIcon;
	[SerializeField]
	private UILabel mapLabel;

    [SerializeField]
    private FriendListItem playerInfo;
    [SerializeField]
    private FriendListItem rawFriendItem;

	/// <summary>
	/// Dungeon number shown by mapIcon and mapLabel; it is set when a button is selected and moved
	/// between 1 and the dungeon total by the left and right buttons.
	/// </summary>
	private int currentMapIndex;
    /// <summary>
    /// Button that is currently pulsing; a second click on it commits the choice through
    /// NextButtonClick.
    /// </summary>
    private LevelButton selectedButton;

    [SerializeField]
    private BoxCollider dragCollider;
    /// <summary>
    /// Half of the visible width in UI units, taken from a fixed half-height of 360; Init sets it.
    /// </summary>
    private float screenWidth;

    /// <summary>
    /// Created stage buttons in creation order; most lookups index this list with a global stage
    /// level minus one.
    /// </summary>
    private List<LevelButton> pointList;
    private List<UISprite> lineList;
    private List<MapCharacterLable> charaLableList;

    /// <summary>
    /// Total horizontal extent of the map, used for the drag collider and the scroll limits.
    /// </summary>
    public static int MAP_WIDTH = 11000;

    [SerializeField]
	private UILabel stageLabel;
	[SerializeField]
	private LevelButton lastPointSP;
	[SerializeField]
	private LevelButton currentPointSP;
	[SerializeField]
	private LevelButton growPointSP;
	private UISprite lastLineSP;


	private UserProfileManager userProfileMgr;
	private UserProfile userProfile;
	private DungeonConfiguration config;
    private int lastDungeon;
	private int lastStage;
	/// <summary>
	/// One-based global stage level of the player's last progress, from GetStageLevel(dungeon,
	/// stage).
	/// </summary>
	private int currentPoint;
	private bool comingSoon;

    public string POINT_CURRENT = "btn_map_red";
    public string POINT_PAST = "btn_map_green";
    public string POINT_BOSS = "icon_boss_EB01";
  
	[SerializeField]
	private UISprite pvpArrow;
    [SerializeField]
    private UIButtonEventDispatcher rewardButton;

	[SerializeField]
	private UIButtonEventDispatcher backBtn;
	[SerializeField]
	private UIButtonEventDispatcher continueBtn;

	[SerializeField]
	private UIScrollView mapDraggablePanel;

    public bool showLevels;
    public bool canSelectLevel;
    private int lastTouchLevel;

    /// <summary>
    /// Order matters here: the lists must exist before Init, because CreateMap fills them, and
    /// InitFriendInfo must run after Init, because it parents friend items to pointList entries.
    /// </summary>
    void Awake() {
		config = ConfigGroup.DungeonConfig;
		userProfileMgr = Manager.UserProfileManager;
		userProfile = userProfileMgr.GetSelectedProfile();

        pointList = new List<LevelButton>();
        if (hasLine) {
            lineList = new List<UISprite>();
        }
        charaLableList = new List<MapCharacterLable>();

        Init ();
        int ranking = Manager.Parse.ParseFriend.GetSelfRanking();
        
        playerInfo.Setup(Manager.Parse.SoicalProfile, ranking);

        InitFriendInfo();

    }


	/// 當 state = 開啟，呼叫事件聆聽
	void OnEnable()
	{
        // Each dispatcher is optional, so every subscription is null-checked; OnDisable removes
        // the same handlers, so enabling the object again does not add a second subscription.
        if(backBtn != null)
		    backBtn.ClickHandler += HandleBackButtonClick;
        if(continueBtn != null) 
		    continueBtn.ClickHandler += HandleContinueButtonClick;
        if(rewardButton != null) 
            rewardButton.ClickHandler += HandleRewardButtonClick;
	}

	/// 當 state = 關閉，取消事件聆聽
	void OnDisable()
	{
        if (backBtn != null)
		    backBtn.ClickHandler -= HandleBackButtonClick;
        if (continueBtn != null) 
		    continueBtn.ClickHandler -= HandleContinueButtonClick;
        if (rewardButton != null) 
		    rewardButton.ClickHandler -= HandleRewardButtonClick;
	}

	void HandleBackButtonClick(GameObject sender) {
		Manager.SceneManager.OnClickBack();
	}

	void HandleContinueButtonClick(GameObject sender) {
        // At dungeon 1, stage 1 the player goes straight into gameplay instead of taking the scene
        // manager's continue path.
        if (Manager.UserProfileManager.GetSelectedProfile().CurrentStage == 1 && Manager.UserProfileManager.GetSelectedProfile().CurrentDungeon == 1) {
            Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.PlayGame);
        } else {
		    Manager.SceneManager.OnClickContinue();
            
        }
	}

    void HandleRewardButtonClick(GameObject sender) {
        Manager.DailyRewardManager.ShowDailyRewardPopup();
        // The button is hidden right after the popup opens, so the reward cannot be requested
        // twice from this screen.
        rewardButton.gameObject.SetActive(false);
    }

    void Update() {
        if (InputControl.TryKeyDown(KeyCode.Escape)) { // work for android
            PopupManager popupManager = Manager.PopupManager;
            // Back first closes the topmost popup, and it only leaves the scene when no popup is
            // showing.
            if (popupManager.IsShowing) {
                popupManager.HideLastPopup();
            } else {
                Manager.SceneManager.OnClickBack();
            }
        }
    }

    private void Init() {
        // Example: on a 1280×720 screen, 360 / 720 × 1280 = 640, so the clip region below is 1280
        // wide and 720 tall, centred on the panel.
        screenWidth = 360.0f / Screen.height * Screen.width;
        mapDraggablePanel.GetComponent<UIPanel>().baseClipRegion = new Vector4(0,0,screenWidth*2,720.0f);

		Manager.UserProfileManager.GetSelectedProfile().GameMode = GamePlayMode.PVE;
		// prepare point
		lastDungeon = userProfile.GetLastLevelProgress().Key;
		lastStage = userProfile.GetLastLevelProgress().Value;

        Definition dungeonDef = config.getDungeonSetting(userProfile.CurrentDungeon);
        KeyValuePair<int, int> p = userProfile.GetLastLevelProgress();
        currentPoint = config.GetStageLevel(p.Key, p.Value);
        // Zero counts as unset: setting it to one below the current point makes Start see
        // LastMapPoint < currentPoint and run NewStageAnimation.
        if (userProfile.LastMapPoint == 0) {
			userProfile.LastMapPoint = currentPoint - 1;
		}

		// Stage numbers past 20 are clamped to 20, and the current dungeon's ComingSoon flag is
		// read only when that attribute is present.
		if (lastStage > 20){
			if (dungeonDef.AttributeMap["ComingSoon"] != null){
				comingSoon = bool.Parse(dungeonDef.GetAttributeValue("ComingSoon"));
			}
			lastStage = 20;
		}

		CreateMap(userProfile.CurrentDungeon);

        // Before tutorial step 7, every stage before the current one is locked and greyed. Lines
        // are greyed only when hasLine is set.
        if (Manager.UserProfileManager.GetSelectedProfile().UITutorialProgress < 7) {
            for (int i = 0; i < currentPoint - 1; i++) {
                pointList[i].DisableButton();
                if (hasLine) {
                    lineList[i].color = Color.grey;
                }
            }
        }
    }

    // Use this for initialization
    void Start () {
        Debug.Log("currentPoint - " + currentPoint);
        // currentPointSP is reassigned here from the list built in Awake; the index assumes
        // currentPoint is at least 1.
        currentPointSP = pointList[currentPoint - 1];
        int level = ConfigGroup.DungeonConfig.GetStageLevel(Manager.UserProfileManager.GetSelectedProfile().CurrentDungeon, Manager.UserProfileManager.GetSelectedProfile().CurrentStage);
        // This both scrolls the panel and selects the current button, so it starts pulsing.
        MovePanelToButton(currentPoint - 1);
        
        if (userProfile.LastMapPoint < currentPoint) {
            NewStageAnimation();
        } else {
            NewStageAnimationFinshed();
        }

        RefreshRewardButton();

        // The collider covers the whole map width plus 100 units, centred at MAP_WIDTH / 2 (an
        // integer division, 5500), so a drag can start anywhere on the map.
        dragCollider.center = new Vector3(MAP_WIDTH / 2, -50.0f, 0.0f);
        dragCollider.size = new Vector3(MAP_WIDTH+100, 720.0f, 0.0f);
        StartCoroutine(DisplayRatingPopup());
    }

    void MovePanelToButton(int buttonIndex) {
        // MovePanelToPoint later adds back the same screenWidth − 100 offset subtracted here.
        // Example: a button at x = 2000 with screenWidth 640 gives 1460, and the spring target
        // becomes −1460 − 640 + 100 = −2000, which is the negative of the button's x.
        float oldCenterPointX = pointList[buttonIndex].transform.localPosition.x;
        oldCenterPointX -= screenWidth - 100.0f;
        MovePanelToPoint(oldCenterPointX);
        HandleMapPointClick(pointList[buttonIndex].gameObject);
    }

    /// <summary>
    /// The spring target x is −pointX − screenWidth + 100; for example, pointX 0 with screenWidth
    /// 640 gives −540. A SpringPanel is added on first use and enabled so the panel animates to
    /// that target.
    /// </summary>
    void MovePanelToPoint(float pointX) {
        Vector3 scrollArea = mapDraggablePanel.transform.localPosition;
        float startX = scrollArea.x;
        float maxOffsetX = -(MAP_WIDTH - screenWidth + startX);
        float minOffsetX = 0 - startX;
        float pointPosX = -pointX - startX -screenWidth + 100.0f;
        if(pointPosX < 0) {
            pointPosX = Mathf.Max(pointPosX, maxOffsetX);
        }
        if (pointPosX > 0) {
            pointPosX = Mathf.Min(pointPosX, minOffsetX);
        }

        SpringPanel sp = mapDraggablePanel.GetComponent<SpringPanel>();
        if (sp == null) {
            sp = mapDraggablePanel.gameObject.AddComponent<SpringPanel>();
        }
        sp.target = new Vector3(-pointX - screenWidth + 100.0f, 0, 0);
        sp.enabled = true;
    }

    void OnApplicationPause(bool pause) {
        RefreshRewardButton();
    }

    private void RefreshRewardButton() {
    }

	private void StepAnimation() {

	}

	private void NewStageAnimation() {
	}

	private void NewStageAnimationFinshed() {
	}

	/// <summary>
	/// Shows the new dungeon message.
	/// </summary>
	private void ShowNewDungeonMessage() {
		// The dungeon is stored as the unlock notification, and the profile saved, only when the
		// dungeon is not marked as coming soon.
		if (!comingSoon){
			userProfile.UnlockNotificationDungeon = lastDungeon;
			userProfile.SaveUserProfile();	
		}
	}

	public void ConfirmUnlockDungeon(PopupResponse response) {
	}

	private void LoadNextDungeon(int nextDungeon) {
	}


    // for new user rating popup
    private IEnumerator DisplayRatingPopup() {
        // The popup is delayed half a second, and then three gates apply: a rate above zero, a
        // global level of at least 10, and a random draw below the rate. With a rate of 0.25,
        // about one qualifying visit in four shows the popup.
        yield return new WaitForSeconds(0.5f);
        UserProfileManager profileManager = Manager.UserProfileManager;
        if (profileManager.RatingPopupPercentage > 0) {
            UserProfile profile = profileManager.GetSelectedProfile();
            int level = ConfigGroup.DungeonConfig.GetStageLevel(profile.CurrentDungeon, profile.CurrentStage);
            Localization loc = Localization.instance;
            Debug.Log("DisplayRatingPopup - " + profileManager.RatingPopupPercentage);
            Debug.Log("DisplayRatingPopup - " + level);
            if (level >= 10) {
                float random = UnityEngine.Random.Range(0.0f, 1.0f);
                if (random < profileManager.RatingPopupPercentage) {
                    Debug.Log("DisplayRatingPopup - Popup");
                    Hashtable attMap = new Hashtable();
                    attMap.Add("Title", " ");
                    attMap.Add("Message", loc.Get("txt_askRatingMsg"));
                    attMap.Add("CloseButtonVisible", "false");
                    attMap.Add("PopupIcon", "icon_caution");
                    Manager.PopupManager.ShowPopup(PopupType.Message, PressRatingPopup, attMap);
                }
            }
        }
        base.StopCoroutine("DisplayRatingPopup");
    }

    /// <summary>
    /// Every confirm, cancel or close response sets the rate to 0, so the first check in
    /// DisplayRatingPopup fails from then on.
    /// </summary>
    public void PressRatingPopup(PopupResponse response) {
        UserProfileManager userProfileManager = Manager.UserProfileManager;
        switch (response) {
            case PopupResponse.Confirm:
            userProfileManager.RatingPopupPercentage = 0.0f;
                // Builds for the Google store open that store's page, adding the device locale
                // unless it is "en"; any other build opens a different store page.
                if (Manager.CurrentStore == Enum.GetName(typeof(Manager.Store), Manager.Store.Google)) {
                    string locale = LocaleManager.DeviceLocale();
                    if ( locale == "en" ) {
                        Application.OpenURL("market://details?id=com.example.defensegame&reviewId=0");
                    } else {
                        Application.OpenURL("market://details?id=com.example.defensegame&reviewId=0&hl=" + locale);
                    }
                } else {
                    Application.OpenURL("http://www.amazon.com/gp/mas/dl/android?p=com.example.defensegame");
                }
                break;
            case PopupResponse.Cancel:
            case PopupResponse.Close:
            userProfileManager.RatingPopupPercentage = 0.0f;
                break;
            default:
                break;
        }
    }

    public void CreateMap(int dungeonID) {
        // Objects from an earlier call are destroyed and the lists cleared, so calling CreateMap
        // again rebuilds the map instead of stacking a second copy.
        if (pointList.Count > 0) {
            foreach (LevelButton p in pointList) {
                Destroy(p.gameObject);
            }
            pointList.Clear();
            Debug.Log("Clear :pointList");
        }
        if (hasLine && lineList.Count > 0) {
            foreach (UISprite l in lineList) {
                Destroy(l.gameObject);
            }
            lineList.Clear();
            Debug.Log("Clear :lineList");
        }

        bool makedPoints = false;
        int dungeonCounter = 0;
        int totalDungeon = config.GetTotalDungeons();
        // Dungeons are walked from 1 to GetTotalDungeons; the while body runs at least once, even
        // when the total is zero.
        while (!makedPoints) {
            Definition dungeonDef = config.GetStagePointDefinition(dungeonCounter+1);
            // Each attribute of a dungeon's point definition is one stage; its global level
            // becomes the button's index and label text.
            for (int i = 0; i < dungeonDef.AttributeMap.Count; i++) {
                int point = ConfigGroup.DungeonConfig.GetStageLevel(dungeonCounter + 1, i + 1);
                GameObject obj = NGUITools.AddChild(lvBtnGroup, lvBtnPrefabs);
                LevelButton levelButton = obj.GetComponent<LevelButton>();
                levelButton.ButtonIndex = (int)point;
                obj.name = "LvButton " + point;
                levelButton.Label.text = "" + point;
                levelButton.Dungeon = dungeonCounter+1;
                levelButton.Stage = i+1;
                levelButton.collider.enabled = false;
                levelButton.Label.enabled = true;
                levelButton.Icon.enabled = false;

                string pos = dungeonDef.AttributeMap[(i + 1).ToString()] as string;
                // Such a button is still instantiated, but it is never positioned or added to
                // pointList.
                if (string.IsNullOrEmpty(pos)) { // last not yet unlocked button will be null
                    continue;
                }
                string[] vecXY = pos.Split(',');
                // Positions are "x,y" parsed with the invariant culture; a value that does not
                // have exactly two parts leaves the button at its default position.
                if (vecXY.Length == 2) {
                    obj.transform.localPosition = new Vector3(float.Parse(vecXY[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(vecXY[1], System.Globalization.CultureInfo.InvariantCulture), 0.0f);
                }

                string buttonSprite = "btn_map_green";
                Definition bossDef = config.GetSpecialMarkDefinition(dungeonCounter+1);
                // The special-mark definition's "boss" attribute holds the stage number that gets
                // the boss sprite.
                if (bossDef.AttributeMap.ContainsKey("boss") && int.Parse(bossDef.GetAttributeValue("boss")) == (i + 1)) {
                    buttonSprite = POINT_BOSS;
                }
                if (bossDef.AttributeMap.ContainsKey((i + 1).ToString())) { // make special descriptor at this buttton
                    string[] specialMark = bossDef.GetAttributeValue((i+1).ToString()).Split(',');
                    // Marks are a comma list in which "scale" is followed by its value. For
                    // example, "scale,1.5" gives a localScale of (1.5, 1.5, 1); the value token is
                    // then visited on its own and falls through to default.
                    for (int j = 0; j < specialMark.Length; j++) {
                        switch (specialMark[j] ) {
                            case "scale" :
                                float value = float.Parse(specialMark[j + 1], System.Globalization.CultureInfo.InvariantCulture);
                                obj.transform.localScale = new Vector3(value,value,1);
                                break;
                            default :
                                break;
                        }
                    }
                }
                levelButton.Background.spriteName = buttonSprite;
                levelButton.Background.MakePixelPerfect();
                pointList.Add(levelButton);

                if (canSelectLevel) {
                    levelButton.collider.enabled = canSelectLevel;
                    UIButtonEventDispatcher buttonEvent = levelButton.GetComponent<UIButtonEventDispatcher>();
                    buttonEvent.ClickHandler += HandleMapPointClick;
                }

                // Any button past the current point is greyed with its icon shown and its collider
                // turned off, even when canSelectLevel enabled it. Example: with currentPoint 5,
                // the sixth button added is the first one greyed.
                if (pointList.Count > currentPoint) {
                    levelButton.collider.enabled = false;
                    levelButton.Icon.enabled = true;
                    levelButton.Label.enabled = false;
                    levelButton.Background.spriteName = "btn_map_gray";
                }
            }

            dungeonCounter++;
            if (dungeonCounter >= totalDungeon) {
                makedPoints = true;
            }
        }

        currentPointSP = pointList[currentPoint - 1];
        // The current button turns red unless it already carries the boss sprite; the literals
        // match the default values of POINT_BOSS and POINT_CURRENT.
        if (currentPointSP.Background.spriteName != "icon_boss_EB01") {
            currentPointSP.Background.spriteName = "btn_map_red";
            currentPointSP.Background.MakePixelPerfect();
        }

        if (hasLine) {
            // One line is made for each pair of consecutive buttons, pivoted at the first button,
            // scaled on x to half the distance between them, and rotated toward the next button.
            // Example: from (0,0) to (300,400) gives a distance of 500, an x scale of 250 and an
            // angle of about 53.13°.
            for (int i = 0; i < pointList.Count - 1; i++) {
                GameObject obj = NGUITools.AddChild(lineGroup, linePrefabs);
                obj.name = "MapLine" + i;
                UISprite l = obj.GetComponent<UISprite>();
                l.pivot = UIWidget.Pivot.Left;
                l.cachedTransform.localPosition = pointList[i].transform.localPosition;

                float dist = Vector3.Distance(pointList[i].transform.localPosition, pointList[i + 1].transform.localPosition);
                l.cachedTransform.localScale = new Vector3(dist / 2.0f, 5, 1);

                float dirX = pointList[i + 1].transform.localPosition.x - pointList[i].transform.localPosition.x;
                float dirY = pointList[i + 1].transform.localPosition.y - pointList[i].transform.localPosition.y;
                float angle = Mathf.Atan2(dirY, dirX) * Mathf.Rad2Deg;
                l.cachedTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));
                lineList.Add(l);
            }
            if (lineList.Count > 0) {
                lastLineSP = lineList[lineList.Count - 1];
            }
        }
    }

    /// <summary>
    /// Recomputes the same line geometry from the buttons' current positions without creating
    /// sprites; it expects lineList to hold pointList.Count − 1 lines from CreateMap.
    /// </summary>
    public void ResetLine() {
        if (hasLine) {
            for (int i = 0; i < pointList.Count - 1; i++) {
                UISprite l = lineList[i];
                l.pivot = UIWidget.Pivot.Left;
                l.cachedTransform.localPosition = pointList[i].transform.localPosition;

                float dist = Vector3.Distance(pointList[i].transform.localPosition, pointList[i + 1].transform.localPosition);
                l.cachedTransform.localScale = new Vector3(dist / 2.0f, 5, 1);

                float dirX = pointList[i + 1].transform.localPosition.x - pointList[i].transform.localPosition.x;
                float dirY = pointList[i + 1].transform.localPosition.y - pointList[i].transform.localPosition.y;
                float angle = Mathf.Atan2(dirY, dirX) * Mathf.Rad2Deg;
                l.cachedTransform.localRotation = Quaternion.Euler(new Vector3(0, 0, angle));
            }
        }
    }

    void HandleMapPointClick(GameObject sender) {
        if (selectedButton != null && selectedButton.gameObject == sender) {
            NextButtonClick();
        } else {
            LevelButton level = sender.GetComponent<LevelButton>();

            // do nothing during tutorial
            if (Manager.UserProfileManager.GetSelectedProfile().UITutorialProgress < 7) {
                // While tutorial progress is below 7, clicks on any button other than the current
                // one are ignored.
                if (level != currentPointSP) {
                    return;
                }
            }
			if (selectedButton != null) {
				// The previous button's tween is destroyed and its colour reset to white, so only
				// one button pulses at a time.
				TweenColor oldTween = selectedButton.Background.GetComponent<TweenColor>();
				if (oldTween != null) {
					Destroy(oldTween);
					selectedButton.Background.color = Color.white;
				}
			}

			TweenColor tween = level.Background.gameObject.AddComponent<TweenColor>();
			tween.to = Color.black;
			tween.duration = 0.5f;
			tween.style = UITweener.Style.PingPong;
			tween.PlayForward();

			selectedButton = level;
			currentMapIndex = selectedButton.Dungeon;
			mapIcon.spriteName = "thumbnail_stage_" + currentMapIndex;
			mapLabel.text = Localization.instance.Get("txt_Map") + " " + currentMapIndex;
        }
    }

    void InitFriendInfo() {
        List<Parse.ParseObject> list = new List<Parse.ParseObject>(Manager.Parse.ParseFriend.FriendObjectList);
        if (list != null) {
            Dictionary<int, int> count = new Dictionary<int, int>();
            foreach (Parse.ParseObject obj in list) {
                // A friend's "Level" counts stages from 1; pointList counts from 0.
                int point = obj.Get<int>("Level") - 1;
                if (count.ContainsKey(point)) {
                    count[point]++;
                } else {
                    count.Add(point, 1);
                }
                // At most two avatars are shown per button. The player's own profile is still
                // counted before it is skipped, so it takes one of those two slots.
                if (count[point] > 2 || obj == Manager.Parse.SoicalProfile) continue;
                FriendListItem friend = (FriendListItem)Instantiate(rawFriendItem);
                friend.transform.parent = pointList[point].transform;
                friend.transform.localScale = Vector3.one;
                friend.transform.localPosition = new Vector3(0, 80, 0);
                friend.Setup(obj, 0);
                // The first friend at a point sits 80 units above it with a z-order step of 20;
                // the second sits at 130 with a step of 10.
                friend.StepZOrder(((3 - count[point]) * 10));
                friend.transform.localPosition += new Vector3(0, (count[point] - 1) * 50, 0);

            }
        }


    }

    /// <summary>
    /// Logs the button positions as an XML object in the point-definition format, with coordinates
    /// floored.
    /// </summary>
    public void PrintPos() {
        string result = "<object name=\"pointPositions\" id=\"1\">\n";
        for (int a = 0; a < pointList.Count; a++) {
            // Attribute names restart every 20 buttons: a = 0 gives "1", a = 19 gives "20", and a
            // = 20 gives "1" again.
            result += "\t<attribute name=\"" + ((a + 1) - ((a / 20) * 20)) + "\" value=\"" + Mathf.FloorToInt(pointList[a].transform.localPosition.x) + "," + Mathf.FloorToInt(pointList[a].transform.localPosition.y) + "\" />\n";
        }
        result += "</object>";
        Debug.Log("level postion config for dungeon" + userProfile.CurrentDungeon.ToString("000") + " :\n" + result);
    }

	public void SwitchMapLeftBtnClick() {
        if (currentMapIndex > 1) {
			currentMapIndex--;
			mapIcon.spriteName = "thumbnail_stage_" + currentMapIndex;
			mapLabel.text = Localization.instance.Get("txt_Map") + " " + currentMapIndex;
			// The panel scrolls to the first stage of the newly shown dungeon; at dungeon 1 it
			// scrolls to x 0 instead.
			float oldx = pointList[config.GetStageLevel(currentMapIndex, 1)-1].transform.localPosition.x;
            MovePanelToPoint(oldx);
		} else {
            MovePanelToPoint(0);
		}
    }

	public void SwitchMapRightBtnClick() {
		if (currentMapIndex < config.GetTotalDungeons()) {
			currentMapIndex++;
			mapIcon.spriteName = "thumbnail_stage_" + currentMapIndex;
			mapLabel.text = Localization.instance.Get("txt_Map") + " " + currentMapIndex;
			float oldx = pointList[config.GetStageLevel(currentMapIndex, 1)-1].transform.localPosition.x;
			MovePanelToPoint(oldx);
		} else {
			// At the last dungeon the index stays put, and the panel scrolls again to that
			// dungeon's first stage.
			float oldx = pointList[config.GetStageLevel(config.GetTotalDungeons(), 1)-1].transform.localPosition.x;
			MovePanelToPoint(oldx);
		}
    }

    public void NextButtonClick() {
        KeyValuePair<int, int> p = userProfile.GetLastLevelProgress();
        // The choice is clamped to progress. With progress (2,5), selecting (2,8) gives (2,5),
        // selecting (1,12) keeps (1,12), and selecting (3,1) gives dungeon 2, stage 1.
        userProfile.CurrentDungeon = Math.Min(p.Key, selectedButton.Dungeon);
        if (p.Key <= selectedButton.Dungeon) {
		    userProfile.CurrentStage = Math.Min(p.Value, selectedButton.Stage);
        } else {
            userProfile.CurrentStage = selectedButton.Stage;
        }

        Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.SelectionMenu);
    }
}
