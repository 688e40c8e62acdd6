/*
 * Runs the hero selection screen: three hero images move between fixed slots so the chosen one
 * sits in the first slot, and its name, description, level and stats are shown while its voice
 * clip plays. Arrow buttons, hero buttons and reset all lead into SetupUserProfile, which stores
 * the chosen hero key on the profile. selectHeroIndex is the shared 0-based choice that
 * AnimateHeroSprite and Continue read. Start captures the slot positions and must run before any
 * arrow click, and OnEnable wires the buttons to their handlers. A first visit also grants a
 * welcome gift of gems.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class  UserProfilePanel : MonoBehaviour
{
	[SerializeField] private GameObject backButton;
	[SerializeField] private GameObject continueButton;
	[SerializeField] private GameObject leftButton;
	[SerializeField] private GameObject rightButton;
	[SerializeField] private GameObject resetButton;
	[SerializeField] private GameObject[]	heroImages;
	[SerializeField] private UILabel heroDesc;
	[SerializeField] private UILabel heroInfo;
	[SerializeField] private UILabel heroNameLb;
	[SerializeField] private UILabel[] statusText;
	
	/// <summary>
	/// For each hero, the tween that moves its image and its starting local position;
	/// heroPosition[n] is slot n.
	/// </summary>
	private List<TweenPosition> heroTweenPosition;
	private List<Vector3> heroPosition;
	private int selectHeroIndex;
	/// <summary>
	/// Voice clip source from the last SetupUserProfile, destroyed before the next one plays.
	/// </summary>
	private AudioSource playingVO;
	private UserProfileManager userProfileMgr;
	private bool canUseBackButton = true;
	
	// Use this for initialization
	public void Start()
	{
		userProfileMgr = Manager.UserProfileManager;
		selectHeroIndex = userProfileMgr.GetSelectedProfile().GetSelectedHeroInt();
		if (heroImages != null){
			heroTweenPosition = new List<TweenPosition>();
			heroPosition = new List<Vector3>();
			for(int i = 0; i< heroImages.Length ;i++){
				heroTweenPosition.Add(heroImages[i].GetComponent<TweenPosition>());
				heroTweenPosition[i].enabled = false;
				heroPosition.Add(heroImages[i].transform.localPosition);
				// Only the selected hero's state machine runs.
				heroImages[i].GetComponentInChildren<PlayMakerFSM>().enabled = (i == selectHeroIndex);
			}
		}
		for (int i = 0; i < heroImages.Length; ++i){
			// Slot of hero i when hero selectHeroIndex leads: with selectHeroIndex 1, hero 1 goes
			// to slot 0, hero 2 to slot 1 and hero 0 to slot 2. The modulo assumes three heroes.
			int pos = (i + 3 - selectHeroIndex) % 3;
			heroImages[i].transform.localPosition = heroPosition[pos];
		}
		
		AddStatusValue(userProfileMgr.GetSelectedProfile().SelectedHeroKey);
		SetupUserProfile(selectHeroIndex);
		// The gift is given once: Purchase with -10 adds 10 gems, and the flag is set before the
		// gift is granted.
		if (!Manager.UserProfileManager.ReceivedWelcomeGift){
			Manager.UserProfileManager.ReceivedWelcomeGift = true;
			Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Message);
            Manager.UpgradeManager.Purchase(BuyUnit.Gems, -10);
            Manager.PopupManager.ShowPopup(ConfigGroup.PopupConfig.GetMessageSettingHash("wellcomeGift"));
		}
	}

	/// <summary>
	/// Clears canUseBackButton for the given number of seconds, then sets it again.
	/// </summary>
	private IEnumerator BlockBackButton(float second){		
        canUseBackButton = false;
        yield return new WaitForSeconds(second);
        canUseBackButton = true;
    }

	void Update(){
		// Escape goes back only when the popup manager does not handle it first, and the back
		// button is then blocked for half a second.
		if (InputControl.TryKeyDown(KeyCode.Escape) && !Manager.PopupManager.HandleBackButtonDown()){
            Manager.SceneManager.OnClickBack();
			StartCoroutine(BlockBackButton(0.5f));
        }
	}

	/// <summary>
	/// Subscribes each handler only when its button has a dispatcher.
	/// </summary>
	public void OnEnable(){
		UIButtonEventDispatcher backButtonEvent = backButton.GetComponent<UIButtonEventDispatcher>();
		if (backButtonEvent != null ){
			backButtonEvent.ClickHandler += HandleBackButtonClick;
		}
		
		UIButtonEventDispatcher continueButtonEvent = continueButton.GetComponent<UIButtonEventDispatcher>();
		if (continueButtonEvent != null ){
			continueButtonEvent.ClickHandler += HandleContinueButtonClick;
		}
		
		UIButtonEventDispatcher leftButtonEvent = leftButton.GetComponent<UIButtonEventDispatcher>();
		if (leftButtonEvent != null ){
			leftButtonEvent.ClickHandler += OnClickArrowLeft;
		}
		
		UIButtonEventDispatcher rightButtonEvent = rightButton.GetComponent<UIButtonEventDispatcher>();
		if (rightButtonEvent != null ){
			rightButtonEvent.ClickHandler += OnClickArrowRight;
		}
		
		UIButtonEventDispatcher resetEvent = resetButton.GetComponent<UIButtonEventDispatcher>();
		if (resetEvent != null ){
			resetEvent.ClickHandler += HandleResetButtonClick;
		}
	}
	
	/// <summary>
	/// Makes the hero at summonIndex (0 to 2) the profile's selected hero, saves it, and refreshes
	/// the labels, stats and voice clip; it returns true.
	/// </summary>
	public bool SetupUserProfile(int summonIndex)
	{
		string heroKey = ConvertIndexToHeroName(summonIndex);
		UserProfile userProfile = userProfileMgr.GetSelectedProfile();
		userProfile.SelectedHeroKey = heroKey;
		userProfile.SaveSelectedHero(userProfile.SelectedHeroKey);
		// A hero picked by its button becomes the screen's hero, as the arrows make it.
		if (summonIndex != selectHeroIndex){
			selectHeroIndex = summonIndex;
			// The arrow handlers change selectHeroIndex before calling in, so for them this branch
			// is skipped and they animate on their own.
			AnimateHeroSprite();
		}
		
		AddStatusValue(heroKey);
		Definition heroDef = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(heroKey);
		heroNameLb.text = Localization.instance.Get(heroDef.GetAttributeValue("name"));
		string desc = heroDef.GetAttributeValue("Description");
		heroDesc.text = Localization.instance.Get(desc + "_long");
		
		Debug.Log("Hero Name:img_charName_" + heroKey);
		heroInfo.text = Localization.instance.Get("txt_Level") + " " + userProfile.HeroLevel; 
		if (playingVO != null){
			Destroy(playingVO.gameObject);
		}
		// The sound effect index is the hero index, so hero 0 plays effect 0.
		playingVO = Manager.Audio.SoundControl.PlaySFX(summonIndex);
		return true;
	}
	
	public void OnLocalize(Localization loc)
	{
		Debug.Log("OnLocalize called");
	}
	
	private void AddStatusValue(string heroKey)
	{
		ArmyUnitConfiguration heroConfig = ConfigGroup.ArmyUnitConfig;
		
		// Hero
		Definition heroDef = heroConfig.GetDefinitionByInternalKey(heroKey);
		int heroLevel = userProfileMgr.GetSelectedProfile().HeroLevel;
		// HeroLevel is 1-based, so level 1 reads LevelArray[0]; the three labels show maxLife,
		// attackDamage and rangeAtkDamage in that order.
		ObjectLevelDefinition heroLevelDef = (ObjectLevelDefinition)heroDef.LevelArray[heroLevel - 1];
		statusText[0].text = heroLevelDef.GetAttributeValue("maxLife");
		statusText[1].text = heroLevelDef.GetAttributeValue("attackDamage");
		statusText[2].text = heroLevelDef.GetAttributeValue("rangeAtkDamage");
	}
	
	private string ConvertIndexToHeroName(int index)
	{
		// 0-based index to a 1-based two-digit key, e.g. 0 gives "Hero01".
		return "Hero" + (index + 1).ToString("00");
	}
	
	/// <summary>
	/// Tweens every image from where it is now to its slot for the current selection, restarting
	/// each tween, and runs only the selected hero's state machine.
	/// </summary>
	void AnimateHeroSprite()
	{
		for (int i = 0; i < heroImages.Length; i++){
			int pos = (i + 3 - selectHeroIndex) % 3;
			heroTweenPosition[i].@from = (heroTweenPosition[i].transform.localPosition);
			heroTweenPosition[i].to = (heroPosition[pos]);
			heroTweenPosition[i].ResetToBeginning();
			heroTweenPosition[i].enabled = true;
			heroImages[i].GetComponentInChildren<PlayMakerFSM>().enabled = (i == selectHeroIndex);
		}
	}

	public void HandleContinueButtonClick(object sender)
	{
		// Saves the hero again before leaving, so the stored key matches the one shown.
		Manager.UserProfileManager.GetSelectedProfile().SaveSelectedHero(ConvertIndexToHeroName(selectHeroIndex));
		Manager.SceneManager.OnClickContinue();
	}

	public void HandleBackButtonClick(object sender)
	{
		Manager.SceneManager.OnClickBack();
	}
	
	public void HandleResetButtonClick(object sender)
	{
		Manager.PopupManager.ShowPopup(new BasicPopup.PopupHandler(PressResetMessage), ConfigGroup.PopupConfig.GetMessageSettingHash("reset"));
	}
	
	/// <summary>
	/// On confirm, restores the save slot's default profile, reloads it and redraws the current
	/// hero; cancel and close change nothing.
	/// </summary>
	public void PressResetMessage(PopupResponse response){
		switch (response){
		case PopupResponse.Confirm:
			userProfileMgr.RestoreDefaultProfile(userProfileMgr.GetSelectedProfile().SaveSlotKey);
			userProfileMgr.GetSelectedProfile().ReloadUserProfile();
			SetupUserProfile(selectHeroIndex);
			break;
		case PopupResponse.Cancel:
			// Do Nothing
			break;
		case PopupResponse.Close:
			// Do Nothing
			break;
		}
	}
	
	public void OnClickArrowLeft(GameObject sender)
	{
		// An enabled tween on the first image is taken as an animation in progress, and the click
		// is ignored.
		if (heroTweenPosition[0].enabled){
			return ;
		}
		
		selectHeroIndex--;
		// Wraps from 0 down to 2.
		selectHeroIndex = (selectHeroIndex < 0 ? 2 : selectHeroIndex );
		SetupUserProfile(selectHeroIndex);
		AnimateHeroSprite();
	}
	
	public void OnClickArrowRight(GameObject sender)
	{
		if (heroTweenPosition[0].enabled){
			return ;
		}
		
		selectHeroIndex++;
		// Wraps from 2 up to 0.
		selectHeroIndex = (selectHeroIndex > 2 ? 0 : selectHeroIndex );
		SetupUserProfile(selectHeroIndex);
		AnimateHeroSprite();
	}
}
