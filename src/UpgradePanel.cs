/*
 * Drives the upgrade screen around the four tab controllers. On Start it sets the stage label and
 * positions the info block for the screen aspect ratio. It hooks the center controller's
 * spring-finish and drag events to show or hide the stand glow, records each tab's card count and
 * refreshes the reward button. While enabled it routes the continue, back, upgrade and info
 * buttons to the scene manager and center controller. Update polls credits whenever no popup is
 * showing and handles the Escape key.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class UpgradePanel : MonoBehaviour {
	/// <summary>
	/// Written by each tab's ShowPanel to record which tab is visible.
	/// </summary>
	public UpgradeTab currentTab;
	[SerializeField]
	private UIButtonEventDispatcher continueButton;
	[SerializeField]
	private UIButtonEventDispatcher backButton;
	[SerializeField]
	private UIButtonEventDispatcher rewardButton;
	[SerializeField]
	private UIButtonEventDispatcher leftButton;
	[SerializeField]
	private UIButtonEventDispatcher rightButton;
	[SerializeField]
	private UIButtonEventDispatcher upgradeButton;
	[SerializeField]
	private UIButtonEventDispatcher infoButton;

	[SerializeField]
	private UpgradeCreature upgradeCreatureTab;
	[SerializeField]
	private UpgradeItem upgradeItemTab;
	[SerializeField]
	private UpgradeHero upgradeHeroTab;
	[SerializeField]
	private UpgradeSupport upgradeSupportTab;

	[SerializeField]
	private UILabel stageLabel;

	[SerializeField]
	private UIGrid uiGrid;

	[SerializeField]
	private UpgradeUICenterController centerController;
	[SerializeField]
	private UIEventListener onDragListener;
	[SerializeField]
	private UISprite standGlow;
	[SerializeField]
	private Transform infoTransform;

	/// <summary>
	/// Card counts per tab, in the order hero, creature, support, item.
	/// </summary>
	private List<int> buttonCount;

	/// <summary>
	/// Starts at 1, but each tab sets it to 0 when shown or centered.
	/// </summary>
	private int currentGrid = 1;
	public int CurrentGrid {
		get { return currentGrid; }
		set { currentGrid = value; }
	}
	
	private bool canUseBackButton = true;
    

	void Start () {
		// Reads the tab card lists, so the tabs' list-building methods must have run before this
		// Start.
		int stage = ConfigGroup.DungeonConfig.GetStageLevel(Manager.UserProfileManager.GetSelectedProfile().CurrentDungeon, 
		                                                    Manager.UserProfileManager.GetSelectedProfile().CurrentStage);
		if(Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVE) {
			// The stage number appears only in PVE. In other modes the label is disabled.
			stageLabel.text = Localization.instance.Get("txt_StageNum") + " " + stage;
		} else {
			stageLabel.enabled = false;
		}
		
		Vector2 pantSize;
		pantSize = AutoHeight.GetMainGameViewSize();
		
		Vector3 newPosition = infoTransform.localPosition;
		// The offset scales inversely with width over height. For example, 720 by 1280 gives an
		// aspect of 0.5625 and y of about -279.1.
		newPosition.y  = -157f / (pantSize.x / pantSize.y);
		infoTransform.localPosition = newPosition;
		
		// Wider screens, such as 768 by 1024 with an aspect of 0.75, shrink the info block to 90
		// percent.
		if(pantSize.x / pantSize.y > 0.7){
			infoTransform.localScale = new Vector3(0.9f, 0.9f, 1f);
		}
		
		// Setup Delegation
		centerController.onFinished += OnFinishSpringMove;
		if(onDragListener != null)
			onDragListener.onDrag += OnDrag;

		buttonCount = new List<int>();
		buttonCount.Add(upgradeHeroTab.UpgradeButtonList.Count);
		buttonCount.Add(upgradeCreatureTab.UpgradeButtonList.Count);
		buttonCount.Add(upgradeSupportTab.UpgradeButtonList.Count);
		buttonCount.Add(upgradeItemTab.UpgradeButtonList.Count);
					
		RefreshRewardButton();
	}
	/// <summary>
	/// Clears canUseBackButton for the given number of seconds, then sets it again.
	/// </summary>
	private System.Collections.IEnumerator BlockBackButton(float second) {
		canUseBackButton = false;
		yield return new WaitForSeconds(second);
		canUseBackButton = true;
	}
	
	void Update () {
		// Credits and messages are polled every frame while no popup is showing.
		if (!Manager.PopupManager.IsShowing) {
			Manager.M3Wrapper.GetCreditsAndMessages();
		}
		
		if (InputControl.TryKeyDown(KeyCode.Escape)) {
			// An open popup gets the Escape key first. Only if it does not handle the key does the
			// scene go back, followed by a 0.5 second back-button block.
			if (!Manager.PopupManager.HandleBackButtonDown()) {
				Manager.SceneManager.OnClickBack();
				StartCoroutine (BlockBackButton (0.5f));
			}
		}
	}
	
	/// <summary>
	/// Each handler added here is removed in OnDisable, so disabling and re-enabling the panel does
	/// not stack duplicate handlers.
	/// </summary>
	void OnEnable () {
		continueButton.ReleaseHandler += OnClickContinue;
		backButton.ReleaseHandler += OnClickBack;
		leftButton.ReleaseHandler += OnClickLeft;
		rightButton.ReleaseHandler += OnClickRight;
		upgradeButton.ReleaseHandler += OnClickUpgrade;
		infoButton.ReleaseHandler += OnClickInfo;

		if (rewardButton != null) {
			rewardButton.ClickHandler += HandleRewardButtonClick;
		}
	}
	void OnDisable () {
		continueButton.ReleaseHandler -= OnClickContinue;
		backButton.ReleaseHandler -= OnClickBack;
		leftButton.ReleaseHandler -= OnClickLeft;
		rightButton.ReleaseHandler -= OnClickRight;
		upgradeButton.ReleaseHandler -= OnClickUpgrade;
		infoButton.ReleaseHandler -= OnClickInfo;

		if (rewardButton != null) {
			rewardButton.ClickHandler -= HandleRewardButtonClick;
		}
	}
	
	public void OnClickContinue(GameObject sender) {
		Manager.SceneManager.OnClickContinue();
	}
	public void OnClickBack(GameObject sender) {
		Manager.SceneManager.OnClickBack();
	}
	public void OnClickLeft(GameObject sender) {
	}
	public void OnClickRight(GameObject sender) {
	}
	public void OnClickInfo(GameObject sender) {
		centerController.getItemInfo();
	}
	public void OnClickUpgrade(GameObject sender) {
		centerController.getUpgradeData();
	}
	
	public void OnFinishSpringMove() {
		standGlow.gameObject.SetActive(true);
	}
	
	public void OnDrag(GameObject go, Vector2 delta) {
		standGlow.gameObject.SetActive(false);
	}

	/// <summary>
	/// Opens the daily reward popup and hides the button.
	/// </summary>
	private void HandleRewardButtonClick (GameObject sender) {
		Manager.DailyRewardManager.ShowDailyRewardPopup();
		rewardButton.gameObject.SetActive(false);
	}
	
	/// <summary>
	/// Runs on both pause and resume, so the reward button is re-evaluated when the app returns.
	/// </summary>
	void OnApplicationPause(bool pause) 
	{
		RefreshRewardButton();
	}
	
	private void RefreshRewardButton() {
		bool rewardAvailable;
		Manager.DailyRewardManager.HasDailyReward();
		rewardAvailable = false;
		// rewardAvailable is false at this point, so the button is deactivated.
		rewardButton.gameObject.SetActive(rewardAvailable);
		
		TweenRotation rotator = rewardButton.GetComponent<TweenRotation>();
		if (rotator != null) {
			// Each tween is disabled and rewound before being re-enabled to match availability, so
			// a shown button animates from the start.
			rotator.enabled = false;
			rotator.ResetToBeginning();
			rotator.enabled = rewardAvailable;
		}
		TweenAlpha alphaTween = rewardButton.GetComponentInChildren<TweenAlpha>();
		if (alphaTween != null) {
			alphaTween.enabled = false;
			alphaTween.ResetToBeginning();
			alphaTween.enabled = rewardAvailable;
		}
	}
}
