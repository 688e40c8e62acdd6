/*
 * Runs a gacha screen with two unit-or-skill machines (normal, premium) and three resource-package
 * machines (bronze, silver, gold). Each press handler sets up the shared animation sprites for its
 * machine and records the machine type and product value. It then shows a confirmation popup whose
 * response goes to GotChaPurchaseResponse. On confirm, that handler checks currency and inventory
 * space, draws a result from the gacha manager, stores it in the profile, plays the matching
 * animation and charges the price unless the tutorial is running. A tutorial phase counter,
 * started in Start, is advanced from the press, purchase and close handlers.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GotchaUIController : MonoBehaviour {

	/// <summary>
	/// Machine kinds. Every branch of GotChaPurchaseResponse reads selectedMachineType to pick the
	/// price, the currency, the result generator and the charge.
	/// </summary>
	public enum gachaType {
		normal,
		premium,
		resourceBronze,
		resourceSilver,
		resourceGold
	};
	/// <summary>
	/// Starts as normal, the enum's zero value, until a press handler assigns it.
	/// </summary>
	private gachaType selectedMachineType;

	[SerializeField] private UIScrollView machineScrollView;
	[SerializeField] private UIPanel panelAnimationWindow;

	[SerializeField] private Transform groupMachine;
	[SerializeField] private UISprite spriteGotchaMachineOpened;


	[SerializeField] private Transform groupSpriteGlow;
	[SerializeField] private tk2dSprite spriteSpeech;
	[SerializeField] private UIWidget groupStar;

	[SerializeField] private ScienceLabInfoViewer panelInfoViewer;
	[SerializeField] private UISprite spriteIcon;

	[SerializeField] private GameObject groupMachineSprites;
	[SerializeField] private GameObject groupResourceSprites;
	[SerializeField] private GameObject groupResourcePackageResult;
	[SerializeField] private GameObject groupResourcePackageIcons;
	[SerializeField] private UIEventListener btnOKAnimation;

	[SerializeField] private UILabel lblNormalPrice;
	[SerializeField] private UILabel lblPremiumPrice;

	[SerializeField] private UILabel lblResourceBronzePrice;
	[SerializeField] private UILabel lblResourceSilverPrice;
	[SerializeField] private UILabel lblResourceGoldPrice;

	/// <summary>
	/// Element 0 is reused for every machine: its sprite name is swapped, it is resized with
	/// MakePixelPerfect and then scaled by 1.3, so the list needs at least one sprite.
	/// </summary>
	[SerializeField] private List<UISprite> animationMachineSpriteList;
	/// <summary>
	/// Shown only for the premium machine and hidden for the normal one.
	/// </summary>
	[SerializeField] private List<UISprite> MachineRedCoverList;

	private TweenAlpha animationWindowAlpha;
	private TweenScale groupMachineScale;
	private TweenAlpha glowAlpha;
	private TweenScale glowScale;
	private TweenRotation glowRotation;
	private TweenPosition speechPosition;
	private tk2dTweenAlpha speechAlpha;
	private TweenAlpha groupStarAlpha;
	private TweenPosition groupStarPosition;
	private TweenScale infoviewerScale;
	private TweenAlpha infoviewerAlpha;
	private TweenScale packageResultScale;
	private TweenAlpha packageResultAlpha;

	/// <summary>
	/// Tweens that PlayGotchaAnimation replays together and StopGotchaAnimation disables together.
	/// The package-result tweens are not in it and are driven only by PlayResourcePackageAnimation.
	/// </summary>
	private List<UITweener> tweenerList;

	private DisplayUnitController unitController;

	/// <summary>
	/// Passed through gotchaProductValue to GachaManager.GachaUnitAndSkill, together with the
	/// matching range constant below.
	/// </summary>
	private const int normalGotchaProductValue = 2700;
	private const int PremiumGotchaProductValue = 3050;
	private int gotchaProductValue;

	private const int normalGotchaRange = 910;
	private const int premiumGotchaRange = 840;

	private const int resourceBronzeProductValue = 2000;
	private const int resourceSilverProductValue = 5000;
	private const int resourceGoldProductValue = 6000;

	/// <summary>
	/// Normal, bronze and silver are paid in coins, while premium and gold are paid in gems. This
	/// pairing is kept in both the balance checks and the Purchase calls.
	/// </summary>
	private const int normalGotchaPrice = 3000;
	private const int premiumGotchaPrice = 50;
	private const int resourceBronzeGotchaPrice = 2000;
	private const int resourceSilverGotchaPrice = 10000;
	private const int resourceGoldGotchaPrice = 50;

	[SerializeField] private GameObject btnnormalMachine;

	/// <summary>
	/// Gold-like tint applied to the premium machine sprites and to the opened-machine sprite.
	/// </summary>
	private Color premiumColor = new Color(1.0f, 0.8235294f, 0.0f);

	/// <summary>
	/// 1, 2 or 3 for bronze, silver or gold, set by SetResourceGotchaAnimation. It stays -1 until a
	/// resource machine is pressed.
	/// </summary>
	int selectedPackgeIndex = -1;

	[SerializeField] private GameObject screenPlanePrefab;
	/// <summary>
	/// Dimming plane, created lazily by TutorialHighlightBtn and destroyed in tutorial phases 2 and
	/// 3.
	/// </summary>
	private GameObject screenPlane;

	#region Properties
	public bool PlayTutorial { get { return playTutorial; } }
	#endregion
	
	private bool playTutorial;
	/// <summary>
	/// Holds the tutorial step to run next. ProceedTutorial adds 1 after phases 0 to 2, so handlers
	/// check for 1, 2 or 3 before advancing.
	/// </summary>
	private int tutorialPhase;

	/// <summary>
	/// True from the start of a gacha or package animation until StopGotchaAnimation. While it is
	/// true, Update ignores the Escape rewind.
	/// </summary>
	private bool isPlayingAnimation;

	/// <summary>
	/// Popup to open once the not-enough-currency message has hidden; None means open nothing.
	/// </summary>
	private PopupType shopType;



	#region UnityMethods
	/// <summary>
	/// Each referenced object must carry these tween components, because the loops over tweenerList
	/// touch every entry.
	/// </summary>
	private void Awake() {
		animationWindowAlpha = panelAnimationWindow.GetComponent<TweenAlpha>();
		groupMachineScale = groupMachine.GetComponent<TweenScale>();
		speechPosition = spriteSpeech.GetComponent<TweenPosition>();
		speechAlpha = spriteSpeech.GetComponent<tk2dTweenAlpha>();
		groupStarAlpha = groupStar.GetComponent<TweenAlpha>();
		groupStarPosition = groupStar.GetComponent<TweenPosition>();
		infoviewerScale = panelInfoViewer.GetComponent<TweenScale>();
		infoviewerAlpha = panelInfoViewer.GetComponent<TweenAlpha>();
		packageResultAlpha = groupResourcePackageResult.GetComponent<TweenAlpha>();
		packageResultScale = groupResourcePackageResult.GetComponent<TweenScale>();

		glowScale = groupSpriteGlow.GetComponent<TweenScale>();
		glowRotation = groupSpriteGlow.GetComponent<TweenRotation>();

		tweenerList = new List<UITweener>();

		tweenerList.Add(animationWindowAlpha);
		tweenerList.Add(groupMachineScale);
		tweenerList.Add(glowScale);
		tweenerList.Add(glowRotation);
		tweenerList.Add(speechPosition);
		tweenerList.Add(speechAlpha);
		tweenerList.Add(groupStarAlpha);
		tweenerList.Add(groupStarPosition);
		tweenerList.Add(infoviewerScale);
		tweenerList.Add(infoviewerAlpha);

		// These labels are filled once here; nothing else in this class updates them.
		lblNormalPrice.text = normalGotchaPrice.ToString();
		lblPremiumPrice.text = premiumGotchaPrice.ToString();
		lblResourceBronzePrice.text = resourceBronzeProductValue.ToString();
		lblResourceSilverPrice.text = resourceSilverGotchaPrice.ToString();
		lblResourceGoldPrice.text = resourceGoldGotchaPrice.ToString();
	}

	/// <summary>
	/// When the stored progress is 5, phase 0 runs at once, showing the first dialog and
	/// highlighting the normal machine button.
	/// </summary>
	private void Start() {
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		// 가차 UI 튜토리얼 중단된부분에서 오픈
		if(profile.UITutorialProgress == 5) {
			playTutorial = true;
		}
		else {
			playTutorial = false;
		}
		tutorialPhase = 0;
		if(playTutorial) {
			ProceedTutorial(tutorialPhase);
		}
	}

	/// <summary>
	/// Escape steps the tutorial back while a popup is open and no animation plays, unless the open
	/// popup is a DialogPopup. Example: after phase 1 runs, tutorialPhase is 2. Escape sets it to
	/// 0, phase 0 reruns and the counter returns to 1, so the normal button is highlighted again.
	/// </summary>
	private void Update() {
		if(InputControl.TryKeyDown(KeyCode.Escape) && playTutorial && Manager.PopupManager.IsShowing && !isPlayingAnimation){
			DialogPopup popup = Manager.PopupManager.PopupCamera.GetComponentInChildren<DialogPopup>();
			if(popup == null){
				tutorialPhase -= 2;
				ProceedTutorial(tutorialPhase);
			}
		}
	}
	#endregion

	#region TutorialMethods
	/// <summary>
	/// Phase 0 shows a dialog, scrolls the machine list by 535 and highlights the normal button.
	/// Phase 1 moves the highlight to the open MessagePopup's confirm button. Phase 2 removes the
	/// plane and raises the profile's tutorial progress. Phase 3 shows the closing dialog, ends the
	/// tutorial and returns without incrementing. Any other value only increments.
	/// </summary>
	private void ProceedTutorial(int phase) {
		int dialogID = 0;
		switch(phase) {
			case 0:
			dialogID = 45;
			CreateDialog(dialogID);
			machineScrollView.MoveRelative(new Vector3(535, 0, 0));
			TutorialHighlightBtn(btnnormalMachine);
			break;
			case 1:
			TutorialUnHighlightBtn(btnnormalMachine);
			// Needs a MessagePopup under the popup camera; NormalGotchaPressed shows one just
			// before it calls this phase.
			TutorialHighlightBtn(Manager.PopupManager.PopupCamera.GetComponentInChildren<MessagePopup>().ConfirmBtn);
			break;
			case 2:
			{
				if(screenPlane != null){
					Destroy(screenPlane);
				}
			}
			// Moves the stored progress past 5, so Start no longer resumes this tutorial.
			Manager.UserProfileManager.GetSelectedProfile().UITutorialProgress++;
			break;
			case 3:
			dialogID = 46;
			CreateDialog(dialogID);
			// With playTutorial false, later purchases are charged again and shortages show the
			// not-enough popup.
			playTutorial = false;
			tutorialPhase = 0;
			if(screenPlane != null){
				Destroy(screenPlane);
			}
			return;
		}
		tutorialPhase++;
	}

	/// <summary>
	/// Loads the dialog settings for the ID and shows them; DialogPopupHandler takes the response.
	/// </summary>
	private void CreateDialog(int dialogID) {
		System.Collections.Hashtable data = ConfigGroup.PopupConfig.GetDialogSettingHash(dialogID);
		Manager.PopupManager.ShowPopup(DialogPopupHandler, data);
	}

	/// <summary>
	/// Every listed response ends in an empty break, so closing a tutorial dialog does not advance
	/// the tutorial.
	/// </summary>
	private void DialogPopupHandler(PopupResponse response) {
		switch(response) {
			case PopupResponse.Confirm:
			case PopupResponse.Cancel:
			case PopupResponse.Close:
			
			break;
		}
	}

	/// <summary>
	/// Lifts the button above the dim plane. A UIPanel at depth 1000 is added, each enabled sprite
	/// and label is toggled off and on so it is redrawn under that panel, and a ping-pong alpha
	/// tween toward 0.5 makes the button pulse.
	/// </summary>
	private void TutorialHighlightBtn(GameObject button) {
		if(button == null) {
			return;
		}
		// Created once and parented under the root of groupMachine's hierarchy; later highlights
		// reuse it.
		if(screenPlane == null){
			screenPlane = Instantiate(screenPlanePrefab) as GameObject;
			screenPlane.transform.parent = groupMachine.root;
		}
		screenPlane.transform.position = Vector3.zero;
		// The plane takes the button's layer so both render on the same layer.
		if(screenPlane.layer != button.layer){
			screenPlane.layer = button.layer;
		}
		UIPanel bg = button.AddComponent<UIPanel>() as UIPanel;
		bg.depth = 1000;
		UISprite[] button_sprites = button.GetAllComponentsInChildren<UISprite>();
		foreach(UISprite sprite in button_sprites) {
			if(sprite.enabled){
				sprite.enabled = false;
				sprite.enabled = true;
			}
		}
		UILabel[] button_labels = button.GetAllComponentsInChildren<UILabel>();
		foreach(UILabel label in button_labels) {
			if(label.enabled){
				label.enabled = false;
				label.enabled = true;
			}
		}
		TweenAlpha alpha = button.AddComponent<TweenAlpha>() as TweenAlpha;
		alpha.to = 0.5f;
		alpha.style = UITweener.Style.PingPong;
		alpha.PlayForward();
	}

	/// <summary>
	/// Undoes TutorialHighlightBtn. If the button has no UIPanel it returns early, so a button that
	/// was never highlighted is left unchanged. After the panel is removed, the widget toggles make
	/// the sprites and labels redraw under their previous panel.
	/// </summary>
	private void TutorialUnHighlightBtn(GameObject button) {
		if(button == null) {
			return;
		}
		UIPanel bg = button.GetComponent<UIPanel>() as UIPanel;
		if(bg == null) {
			return;
		}
		Destroy(button.GetComponent<TweenAlpha>());
		Destroy(bg);
		Destroy(button.rigidbody);
		UISprite[] button_sprites = button.GetAllComponentsInChildren<UISprite>();
		foreach(UISprite sprite in button_sprites) {
			if(sprite.enabled){
				sprite.enabled = false;
				sprite.enabled = true;
			}
		}
		UILabel[] button_labels = button.GetAllComponentsInChildren<UILabel>();
		foreach(UILabel label in button_labels) {
			if(label.enabled){
				label.enabled = false;
				label.enabled = true;
			}
		}
	}
	#endregion

	#region GachaMethods
	/// <summary>
	/// Moves the window to the origin, since CloseAnimationWindow parks it at x -2000. Hides the
	/// opened sprite until OpenGotchaMachine, replays every cached tween from its start and queues
	/// sound 3 after 2 seconds.
	/// </summary>
	private void PlayGotchaAnimation() {
		panelAnimationWindow.transform.localPosition = Vector3.zero;
		spriteGotchaMachineOpened.gameObject.SetActive(false);
		for(int i = 0; i < tweenerList.Count; i++) {
			tweenerList[i].enabled = true;
			tweenerList[i].ResetToBeginning();
			tweenerList[i].PlayForward();

		}
		isPlayingAnimation = true;

		StartCoroutine(PlayDelayedSFX(3, 2.0f));
	}

	IEnumerator PlayDelayedSFX(int soundIndex, float delayTime) {
		yield return new WaitForSeconds(delayTime);
		Manager.Audio.SoundControl.PlaySFX(soundIndex);
		StopCoroutine("PlayDelayedSFX");
	}

	/// <summary>
	/// Disables the tweens and destroys the displayed unit model. Restores the 4.5 and 4.7 second
	/// delays that PlayResourcePackageAnimation shortens to 0.8 and 1.0, so a unit or skill
	/// animation after a package one keeps the longer timing.
	/// </summary>
	private void StopGotchaAnimation() {
		isPlayingAnimation = false;
		for(int i = 0; i < tweenerList.Count; i++) {
			tweenerList[i].enabled = false;
		}
		if(unitController != null) {
			Destroy(unitController.gameObject);
		}
		groupMachineScale.delay = 4.5f;
		glowScale.delay = 4.7f;
		glowRotation.delay = 4.7f;
	}

	/// <summary>
	/// Normal machine look: white tint, red covers hidden and the body sprite on element 0.
	/// </summary>
	private void SetNormalGotchaAnimation() {
		groupMachineSprites.SetActive(true);
		groupResourceSprites.SetActive(false);
		for( int i = 0; i < animationMachineSpriteList.Count; i++ ) {
			animationMachineSpriteList[i].color = Color.white;
		}
		for( int i = 0; i < MachineRedCoverList.Count; i++ ) {
			MachineRedCoverList[i].gameObject.SetActive(false);
		}
		spriteGotchaMachineOpened.color = Color.white;
		gotchaProductValue = normalGotchaProductValue;

		animationMachineSpriteList[0].spriteName = "dr_tenma_machine_body";
		animationMachineSpriteList[0].MakePixelPerfect();
		animationMachineSpriteList[0].transform.localScale = Vector3.one * 1.3f;

		selectedMachineType = gachaType.normal;
	}

	/// <summary>
	/// Sets up the visuals, then asks for confirmation with the coin price. In tutorial phase 1 it
	/// moves the highlight to the confirm button, which works only because the popup was shown on
	/// the line before.
	/// </summary>
	public void NormalGotchaPressed() {
		SetNormalGotchaAnimation();
		Localization strTable = Localization.instance;
		System.Collections.Hashtable data = new System.Collections.Hashtable();
		data.Add("Title", strTable.Get("txt_AreYouSureTitle"));
		string message = string.Format(strTable.Get("txt_GachaMachineMsg"), normalGotchaPrice, strTable.Get("txt_Coins"));
		data.Add("Message", message);
		data.Add("CloseButtonVisible", "false");
		Manager.PopupManager.ShowPopup(PopupType.Message, GotChaPurchaseResponse, data);
		if(playTutorial && tutorialPhase == 1) {
			ProceedTutorial(tutorialPhase);
		}
		Manager.Audio.SoundControl.PlaySFX(0);
	}

	/// <summary>
	/// Same setup as the normal machine, but with the premium tint and the red covers shown.
	/// </summary>
	private void SetPremiumlGotchaAnimation() {
		groupMachineSprites.SetActive(true);
		groupResourceSprites.SetActive(false);
		for( int i = 0; i < animationMachineSpriteList.Count; i++ ) {
			animationMachineSpriteList[i].color = premiumColor;
		}
		for( int i = 0; i < MachineRedCoverList.Count; i++ ) {
			MachineRedCoverList[i].gameObject.SetActive(true);
		}

		spriteGotchaMachineOpened.color = premiumColor;
		gotchaProductValue = PremiumGotchaProductValue;

		animationMachineSpriteList[0].spriteName = "dr_tenma_machine_body";
		animationMachineSpriteList[0].MakePixelPerfect();
		animationMachineSpriteList[0].transform.localScale = Vector3.one * 1.3f;

		selectedMachineType = gachaType.premium;
	}

	/// <summary>
	/// Unlike NormalGotchaPressed, this handler does not advance the tutorial.
	/// </summary>
	public void PremiumGotchaPressed() {
		SetPremiumlGotchaAnimation();
		Localization strTable = Localization.instance;
		System.Collections.Hashtable data = new System.Collections.Hashtable();
		data.Add("Title", strTable.Get("txt_AreYouSureTitle"));
		string message = string.Format(strTable.Get("txt_GachaMachineMsg"), premiumGotchaPrice, strTable.Get("txt_Gems"));
		data.Add("Message", message);
		data.Add("CloseButtonVisible", "false");
		Manager.PopupManager.ShowPopup(PopupType.Message, GotChaPurchaseResponse, data);
		Manager.Audio.SoundControl.PlaySFX(0);
	}

	/// <summary>
	/// packageIndex 1, 2 or 3 picks bronze, silver or gold. Any other value still stores the index
	/// but keeps the previous sprite, product value and machine type. Only element 0 is tinted
	/// white and resized.
	/// </summary>
	private void SetResourceGotchaAnimation(int packageIndex) {
		groupMachineSprites.SetActive(false);
		groupResourceSprites.SetActive(true);
		selectedPackgeIndex = packageIndex;
		switch(packageIndex) {
			case 1:
			animationMachineSpriteList[0].spriteName = "dr_tenma_machine_c_01";
			gotchaProductValue = resourceBronzeProductValue;
			selectedMachineType = gachaType.resourceBronze;
			break;

			case 2:
			animationMachineSpriteList[0].spriteName = "dr_tenma_machine_c_02";
			gotchaProductValue = resourceSilverProductValue;
			selectedMachineType = gachaType.resourceSilver;
			break;

			case 3:
			animationMachineSpriteList[0].spriteName = "dr_tenma_machine_c_03";
			gotchaProductValue = resourceGoldProductValue;
			selectedMachineType = gachaType.resourceGold;
			break;
		}

		animationMachineSpriteList[0].color = Color.white;

		animationMachineSpriteList[0].MakePixelPerfect();
		animationMachineSpriteList[0].transform.localScale = Vector3.one * 1.3f;
	}

	/// <summary>
	/// Bronze package: the price is shown in coins and sound 1 is played.
	/// </summary>
	public void BronzeResourceGotchaPressed() {
		SetResourceGotchaAnimation(1);
		Localization strTable = Localization.instance;
		System.Collections.Hashtable data = new System.Collections.Hashtable();
		data.Add("Title", strTable.Get("txt_AreYouSureTitle"));
		string message = string.Format(strTable.Get("txt_GachaMachineMsg"), resourceBronzeGotchaPrice, strTable.Get("txt_Coins"));
		data.Add("Message", message);
		data.Add("CloseButtonVisible", "false");
		Manager.PopupManager.ShowPopup(PopupType.Message, GotChaPurchaseResponse, data);
		Manager.Audio.SoundControl.PlaySFX(1);
	}

	/// <summary>
	/// Silver package: the price is shown in coins and sound 1 is played.
	/// </summary>
	public void SilverResourceGotchaPressed() {
		SetResourceGotchaAnimation(2);
		Localization strTable = Localization.instance;
		System.Collections.Hashtable data = new System.Collections.Hashtable();
		data.Add("Title", strTable.Get("txt_AreYouSureTitle"));
		string message = string.Format(strTable.Get("txt_GachaMachineMsg"), resourceSilverGotchaPrice, strTable.Get("txt_Coins"));
		data.Add("Message", message);
		data.Add("CloseButtonVisible", "false");
		Manager.PopupManager.ShowPopup(PopupType.Message, GotChaPurchaseResponse, data);
		Manager.Audio.SoundControl.PlaySFX(1);
	}

	/// <summary>
	/// Gold package: the price is shown in gems and sound 1 is played.
	/// </summary>
	public void GoldResourceGotchaPressed() {
		SetResourceGotchaAnimation(3);
		Localization strTable = Localization.instance;
		System.Collections.Hashtable data = new System.Collections.Hashtable();
		data.Add("Title", strTable.Get("txt_AreYouSureTitle"));
		string message = string.Format(strTable.Get("txt_GachaMachineMsg"), resourceGoldGotchaPrice, strTable.Get("txt_Gems"));
		data.Add("Message", message);
		data.Add("CloseButtonVisible", "false");
		Manager.PopupManager.ShowPopup(PopupType.Message, GotChaPurchaseResponse, data);
		Manager.Audio.SoundControl.PlaySFX(1);
	}

	/// <summary>
	/// Only the normal and premium machines show the opened sprite; for resource machines this does
	/// nothing.
	/// </summary>
	public void OpenGotchaMachine() {
		if(selectedMachineType == gachaType.normal || selectedMachineType == gachaType.premium) {
			spriteGotchaMachineOpened.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// Turns on the model controller that SetAnimationInfo created in a disabled state.
	/// </summary>
	public void ShowGotchaUnit() {
		if(unitController != null) {
			unitController.enabled = true;
		}
	}

	/// <summary>
	/// For unit configurations it builds a display model under the info viewer and hides the icon.
	/// Otherwise it shows the definition's icon, if there is one. displayPosScale must hold two
	/// comma-separated values: the integer becomes the x position and the invariant-culture float
	/// becomes the scale. Example: "30,1.2" gives a position of (30,-100,0) and a scale of 1.2.
	/// </summary>
	private void SetAnimationInfo(Definition def) {

		Configuration infoSourceConfig = ConfigGroup.GetConfigByKey(def.Key);

		if(infoSourceConfig is ArmyUnitConfiguration || infoSourceConfig is EnvUnitConfiguration){
			Definition unitDef = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(def.Key);
			GameObject model = DisplayUnitController.CreateModel(unitDef);
			unitController = model.AddComponent<DisplayUnitController>();
			unitController.targetWidget = groupSpriteGlow.GetComponentInChildren<UISprite>();
			unitController.renderType = RenderQueueModifier.RenderType.FRONT;
			unitController.SetupDisplayUnit("MeleeAttack", true);
			unitController.enabled = false;

			Radical.SetParent(model, panelInfoViewer.gameObject);
			spriteIcon.enabled = false;
			
			int zRot = 0;
			float excessScale = 1.0f;
			if(unitDef.AttributeMap.ContainsKey("displayPosScale")) {
				string[] infoKeys = unitDef.GetAttributeValue("displayPosScale").Split(',');
				zRot = int.Parse(infoKeys[0]);
				excessScale = float.Parse(infoKeys[1], System.Globalization.CultureInfo.InvariantCulture);
			}
			unitController.transform.localPosition = new Vector3(zRot, -100, 0);
			unitController.transform.localScale = Vector3.one * excessScale;
			
			model.transform.localRotation = Quaternion.Euler(Vector3.zero);
		}
		else if(def.AttributeMap.ContainsKey("icon")) {
			spriteIcon.spriteName = (string)def.AttributeMap["icon"];
			spriteIcon.enabled = true;
		}
	}

	/// <summary>
	/// Parks the window offscreen and stops the animation; in tutorial phase 3 it shows the closing
	/// dialog.
	/// </summary>
	public void CloseAnimationWindow() {
		panelAnimationWindow.transform.localPosition = new Vector3(-2000f, 0, 0);
		StopGotchaAnimation();
		if(playTutorial && tutorialPhase == 3) {
			ProceedTutorial(tutorialPhase);
		}
	}

	/// <summary>
	/// Fills the icons in order with each item's icon and the display text of its RankValue child.
	/// Keys beyond the number of icons are logged, and the loop stops. Each icon needs a UILabel
	/// child.
	/// </summary>
	private void SetResourcePachageResultByKeys(string[] keyArray) {
		UISprite[] icons = groupResourcePackageIcons.GetComponentsInChildren<UISprite>();
		for(int i = 0; i < keyArray.Length; i++){
			if(i < icons.Length) {
				Definition def = ConfigGroup.ItemConfig.GetDefinitionByInternalKey(keyArray[i]);
				icons[i].spriteName = def.GetAttributeValue("icon");
				UILabel label = icons[i].GetComponentInChildren<UILabel>() as UILabel;
				Definition childDef = (Definition)def.ChildObjectMap["RankValue"];
				label.text = childDef.GetAttributeValue("display");
			}
			else{
				Debug.Log("aAAAAAAAAAAAAAAA   " + keyArray.Length + "     " + icons.Length);
				break;
			}
		}
	}

	/// <summary>
	/// Shows the package result, hides the info viewer through its panel alpha and moves the speech
	/// sprite offscreen. It shortens the delays and replays only the window, machine, glow and
	/// package tweens.
	/// </summary>
	private void PlayResourcePackageAnimation() {
		groupResourcePackageResult.SetActive(true);
		panelInfoViewer.GetComponent<UIPanel>().alpha = 0;
		spriteSpeech.transform.localPosition = new Vector3(-1500, 0, 0);
		panelAnimationWindow.transform.position = Vector3.zero;

		groupMachineScale.delay = 0.8f;
		glowScale.delay = 1.0f;
		glowRotation.delay = 1.0f;

		animationWindowAlpha.ResetToBeginning();
		groupMachineScale.ResetToBeginning();
		glowScale.ResetToBeginning();
		glowRotation.ResetToBeginning();
		packageResultAlpha.ResetToBeginning();
		packageResultScale.ResetToBeginning();

		animationWindowAlpha.PlayForward();
		groupMachineScale.PlayForward();
		glowScale.PlayForward();
		glowRotation.PlayForward();
		packageResultAlpha.PlayForward();
		packageResultScale.PlayForward();

		isPlayingAnimation = true;
	}

	/// <summary>
	/// The shop opens only on FinishHide, after this message is gone. Cancel and Close clear
	/// shopType so nothing opens; Confirm only logs and keeps shopType.
	/// </summary>
	private void NotEnoughMoneyHandler(PopupResponse response) {
		switch(response){
			case PopupResponse.Confirm:
			Debug.Log("now type : " + shopType.ToString());
			break;
			case PopupResponse.Cancel:
			shopType = PopupType.None;
			break;
			case PopupResponse.Close:
			shopType = PopupType.None;
			break;
			case PopupResponse.FinishHide:
			if(shopType != PopupType.None){
				Manager.PopupManager.ShowPopup(shopType, null, null);
			}
			break;
		}
	}

	/// <summary>
	/// The order on confirm is: currency check (skipped in the tutorial), inventory check, draw,
	/// store, then charge. Example: the normal machine with 2500 coins is short of 3000, so the
	/// coin message is shown with the Transfer popup queued, and the method returns before anything
	/// is drawn.
	/// </summary>
	private void GotChaPurchaseResponse(PopupResponse response) {
		switch(response) {
			case PopupResponse.Confirm:
			UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
			bool notEnough = false;
			BuyUnit notEnoughCurrencyType = BuyUnit.Coins;
			if(selectedMachineType == gachaType.normal && profile.Coins < normalGotchaPrice) {
				notEnough = true;
			}
			else if(selectedMachineType == gachaType.premium && profile.Gems < premiumGotchaPrice) {
				notEnoughCurrencyType = BuyUnit.Gems;
				notEnough = true;
			}
			else if(selectedMachineType == gachaType.resourceBronze && profile.Coins < resourceBronzeGotchaPrice) {
				notEnough = true;
			}
			else if(selectedMachineType == gachaType.resourceSilver && profile.Coins < resourceSilverGotchaPrice) {
				notEnough = true;
			}
			else if(selectedMachineType == gachaType.resourceGold && profile.Gems < resourceGoldGotchaPrice) {
				notEnoughCurrencyType = BuyUnit.Gems;
				notEnough = true;
			}

			if(notEnough && !playTutorial) {
				Localization strTable = Localization.instance;
				System.Collections.Hashtable data = new System.Collections.Hashtable();
				if(notEnoughCurrencyType == BuyUnit.Coins){
					data.Add("Title", strTable.Get("txt_NotEnoughCoinTitle"));
					data.Add("Message", strTable.Get("txt_NotEnoughCoinMsg"));
					shopType = PopupType.Transfer;
				}
				else {
					data.Add("Title", strTable.Get("txt_NotEnoughGemsTitle"));
					data.Add("Message", strTable.Get("txt_NotEnoughGemsMsg"));
					shopType = PopupType.Shop;
				}
				data.Add("CloseButtonVisible", "false");
				Manager.PopupManager.ShowPopup(PopupType.Message, NotEnoughMoneyHandler, data);
				return;
			}

			if(selectedMachineType == gachaType.normal || selectedMachineType == gachaType.premium) {
				// The inventory limit comes from the invSlotLimit support level. Example: a size
				// of "30" with 30 items shows the full-inventory popup, and nothing is drawn or
				// charged.
				int invLimit = int.Parse(profile.AllSupportLevel["invSlotLimit"].GetAttributeValue("size"));
				if(profile.InvData.Count >= invLimit) {
					Localization strTable = Localization.instance;
					System.Collections.Hashtable data = new System.Collections.Hashtable();
					data.Add("Title", strTable.Get("txt_InventoryFullTitle"));
					string message = string.Format(strTable.Get("txt_InventoryFullMsg"), strTable.Get("txt_FacilityLab"));
					data.Add("Message", message);
					data.Add("CloseButtonVisible", "false");
					Manager.PopupManager.ShowPopup(PopupType.Message, null, data);
					return;
				}
			}

			if(selectedMachineType == gachaType.normal || selectedMachineType == gachaType.premium) {
				groupResourcePackageResult.SetActive(false);
				BaseData gachaResult = null;
				if(selectedMachineType == gachaType.normal) {
					gachaResult = Manager.GachaManager.GachaUnitAndSkill(gotchaProductValue, normalGotchaRange);
				}
				else if(selectedMachineType == gachaType.premium) {
					gachaResult = Manager.GachaManager.GachaUnitAndSkill(gotchaProductValue, premiumGotchaRange);
				}
				else {
					return;
				}

				// A null draw returns before anything is stored, charged or reported.
				if(gachaResult == null){
					return;
				}

				Configuration infoSourceConfig = ConfigGroup.GetConfigByKey(gachaResult.Key);
				Definition def = infoSourceConfig.GetDefinitionByInternalKey(gachaResult.Key);
				panelInfoViewer.RefreshInfo(gachaResult);
				SetAnimationInfo(def);
				PlayGotchaAnimation();


				if(infoSourceConfig is ArmyUnitConfiguration) {
					int summonDate = 20;
					if(def.AttributeMap.ContainsKey("summonLife")) {
						summonDate = int.Parse(def.GetAttributeValue("summonLife"));
					}
					
					// A copy of the drawn unit is added to the inventory and saved immediately.
					profile.AddInvData(new UnitData((UnitData)gachaResult));
					profile.SaveInvData();
				}
				else if(infoSourceConfig is SpecialAttackConfiguration) {
					profile.AddInvData(new SkillData((SkillData)gachaResult));
					profile.SaveInvData();
				}
				else if(infoSourceConfig is ItemConfiguration) {
					// Adds the drawn quantity to the existing resource entry; its key must already
					// be in the resource dictionary.
					profile.GetItemInfo(UserProfile.ItemDictIndex.Resource)[gachaResult.Key].Qty += ((ItemData)gachaResult).Qty;
					profile.SaveResoures();
				}
			}
			else {
				// Draws 10 keys for the package index. Each key adds 1 to its resource, so a key
				// drawn twice adds 2.
				string[] gachaResult = Manager.GachaManager.GenerateResourcePackageResultKeys(selectedPackgeIndex , 10);
				if(gachaResult == null){
					return;
				}
				SetResourcePachageResultByKeys(gachaResult);
				PlayResourcePackageAnimation();

				foreach( string key in gachaResult ){
					profile.GetItemInfo(UserProfile.ItemDictIndex.Resource)[key].Qty++;
				}
				profile.SaveResoures();
			}
			// Charging happens only after a successful draw. In the tutorial nothing is charged,
			// and phase 2 is run instead.
			if(!playTutorial) {
				if(selectedMachineType == gachaType.normal) {
					Manager.UpgradeManager.Purchase(BuyUnit.Coins, normalGotchaPrice);
				}
				else if(selectedMachineType == gachaType.premium) {
					Manager.UpgradeManager.Purchase(BuyUnit.Gems, premiumGotchaPrice);
				}
				else if(selectedMachineType == gachaType.resourceBronze) {
					Manager.UpgradeManager.Purchase(BuyUnit.Coins, resourceBronzeGotchaPrice);
				}
				else if(selectedMachineType == gachaType.resourceSilver) {
					Manager.UpgradeManager.Purchase(BuyUnit.Coins, resourceSilverGotchaPrice);
				}
				else if(selectedMachineType == gachaType.resourceGold) {
					Manager.UpgradeManager.Purchase(BuyUnit.Gems, resourceGoldGotchaPrice);
				}
			}
			else {
				if(tutorialPhase == 2) {
					ProceedTutorial(tutorialPhase);
				}
			}
			// Reports the machine type name, such as "resourceGold", for every confirm that did
			// not return early.
			System.Collections.Hashtable hash = new System.Collections.Hashtable();
			hash.Add("GachaType", selectedMachineType.ToString());
			M3Wrapper.Report("Gacha Data", hash);
			break;
			case PopupResponse.Cancel:
			break;
			case PopupResponse.Close:
			break;
		}
	}
	#endregion
}
