/*
 * Runs an options screen. On enable it shows the version, attaches handlers to the back, tutorial,
 * device-layout, support, opening and reset buttons and to both sound sliders, then loads the
 * saved volumes into the sliders. Slider changes and the step buttons write volumes straight into
 * the user profile and reload audio volume, and OnDestroy writes the cached volumes once more.
 * Escape goes to the popup manager first and otherwise navigates back, with a short lockout. The
 * other buttons load scenes or open confirmation popups whose responses reset the profile or
 * restore the language.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class OptionPanel : MonoBehaviour
{
	#region Inspector Variables
	[SerializeField] private GameObject backButton = null;
	[SerializeField] private GameObject tutorialButton = null;
	[SerializeField] private GameObject[] deviceButtons = null;
	[SerializeField] private GameObject csButton = null;
	[SerializeField] private GameObject openingButton = null;
	[SerializeField] private UITicksSlider sfxSlider = null, bgmSlider = null;
	[SerializeField] private UILabel versionLabel = null;
	[SerializeField] private UISprite[] claw = null;
	[SerializeField] private UISprite deviceCircle = null;
	[SerializeField] private GameObject resetButton = null;

    #endregion
	
    #region Member Variables

    /// <summary>
    /// Cached slider values. The slider-change handlers keep them current, and ApplySetting writes
    /// them back when the panel is destroyed.
    /// </summary>
    private float sfxVolume = default(float);
	private float bgmVolume = default(float);
	private TweenPosition soundButtonTween = null;
	/// <summary>
	/// This is false while BlockBackButton waits, so repeated Escape presses in that window are
	/// ignored.
	/// </summary>
	private bool canUseBackButton = true;
	/// <summary>
	/// LanguageResponse compares the profile language with this value on Confirm and restores it on
	/// Cancel or Close.
	/// </summary>
	private GameLanguage orgLanguage;
    #endregion

	void Update () {
		// The popup manager gets the key first. Only when it returns false does the scene go back
		// and the 0.5 second lockout start.
		if (InputControl.TryKeyDown(KeyCode.Escape) && canUseBackButton)
		{
			if(!Manager.PopupManager.HandleBackButtonDown())
			{
				Manager.SceneManager.OnClickBack();
				StartCoroutine(BlockBackButton(0.5f));
			}
		}
	}
	
	IEnumerator BlockBackButton(float second){
		canUseBackButton = false;
		yield return new WaitForSeconds(second);
		canUseBackButton =true;
	}
	
    void Start() {
    }

    void OnLevelWasLoaded(int level) {
        Debug.Log ("OptionPanel - OnLevelWasLoaded");
    }
    
    void OnDestroy(){
		print("OptionPanel - Script was destroyed");
        // Writes the cached volumes to the profile and reloads audio as the panel is destroyed.
        ApplySetting();
    }

	void OnEnable(){

		versionLabel.text = Manager.Version;

        UIButtonEventDispatcher bcontrol = backButton.GetComponent<UIButtonEventDispatcher>();
        if (bcontrol != null) {
            bcontrol.ClickHandler += HandleBackButtonClick;
		}
		
		// Each slider's plus and minus buttons move its value by one step. The onChange delegates
		// below handle changes made on the slider itself.
		UIEventListener.Get(sfxSlider.GetComponent<UITicksSlider>().increaseBtnGo).onClick += SFXincrease;
		UIEventListener.Get(sfxSlider.GetComponent<UITicksSlider>().decreaseBtnGo).onClick += SFXdecrease;
		UIEventListener.Get(bgmSlider.GetComponent<UITicksSlider>().increaseBtnGo).onClick += BGMincrease;
		UIEventListener.Get(bgmSlider.GetComponent<UITicksSlider>().decreaseBtnGo).onClick += BGMdecrease;
		bgmSlider.GetComponent<UITicksSlider>().onChange.Add (new EventDelegate (OnBGMSliderChange));
		sfxSlider.GetComponent<UITicksSlider>().onChange.Add (new EventDelegate (OnSFXSliderChange));

		UIButtonEventDispatcher tcontrol = tutorialButton.GetComponent<UIButtonEventDispatcher>();
		if (tcontrol != null) {
            tcontrol.ClickHandler += HandleTutorialButtonClick;
		}

		foreach (GameObject device in deviceButtons) {
			UIButtonEventDispatcher type = device.GetComponent<UIButtonEventDispatcher>();
			if (type != null) {
				type.ClickHandler += HandleDeviceButtonClick;
			}
		}
		
		UIButtonEventDispatcher cscontrol = csButton.GetComponent<UIButtonEventDispatcher>();
		if (cscontrol != null) {
            cscontrol.ClickHandler += HandleCSButtonClick;
        }

		UIButtonEventDispatcher opcontrol = openingButton.GetComponent<UIButtonEventDispatcher>();
		if (opcontrol != null) {
			opcontrol.ClickHandler += HandleOpeningButtonClick;
		}

		UIButtonEventDispatcher rcontrol = resetButton.GetComponent<UIButtonEventDispatcher>();
		if (rcontrol != null) {
			rcontrol.ClickHandler += HandleResetButtonClick;
		}

		ResetUI();
	}
	
	private void ResetUI(){
		// Reads the saved volumes into the cache fields first, then pushes them into the sliders.
		sfxVolume = Manager.UserProfileManager.SoundEffectVolume;
		sfxSlider.value = sfxVolume;
		bgmVolume = Manager.UserProfileManager.BackgroundMusicVolume;
		bgmSlider.value = bgmVolume;
	}
	
	private void OnSFXSliderChange(){
		sfxVolume = sfxSlider.value;
		// This compares against the stored value before it is overwritten. A move from 0.5 to 0.6
		// plays the warning sound at 0.6, while a change event with an unchanged value plays
		// nothing.
		if (Manager.UserProfileManager.SoundEffectVolume != sfxVolume){
			Manager.Audio.SoundControl.PlayCommonSFX(SoundControl.CommonSFX.Warning, sfxVolume);
		}
		Manager.UserProfileManager.SoundEffectVolume = sfxVolume;
		Debug.Log ("SFX Volume: " + sfxVolume);
		Manager.Audio.ReloadSoundVolume();
	}

	private void OnBGMSliderChange(){
		bgmVolume = bgmSlider.value;
		// Music is replayed at the new volume only when the value differs from the stored one. The
		// value is saved and audio reloaded either way.
		if (Manager.UserProfileManager.BackgroundMusicVolume != bgmVolume){
			Manager.Audio.SoundControl.PlayBGMWithVolume(bgmVolume);
		}
		Manager.UserProfileManager.BackgroundMusicVolume = bgmVolume;
		Manager.Audio.ReloadSoundVolume();
	}
	
	private void HandleBackButtonClick(GameObject sender) {
		// Clicking back here only reapplies the stored volumes to audio.
		Manager.Audio.ReloadSoundVolume();
 	}
	
	#region resetbutton
	public void HandleResetButtonClick(System.Object sender){
		// Opens the popup configured under "reset", and PressResetMessage receives the user's
		// answer.
		Manager.PopupManager.ShowPopup(PressResetMessage, ConfigGroup.PopupConfig.GetMessageSettingHash ("reset"));

	}	
	#endregion

	//Tutorial
	private void HandleTutorialButtonClick(GameObject sender) {
		// Both profile values are set before the PlayGame scene load is requested.
		Manager.UserProfileManager.GetSelectedProfile ().GameMode = GamePlayMode.PVE;
		Manager.UserProfileManager.ActiveTutorial = true;
		Manager.SceneManager.LoadSceneWithLoadingScreen (Scene.PlayGame);
	}

	private void HandleDeviceButtonClick(GameObject sender) {

		// The loop index is unused, so every pass makes the same comparison. Entries 0, 1 and 2
		// map to PhoneLeft, PhoneRight and Tablet01, and the marker circle moves onto the chosen
		// button. The array needs three entries whenever the sender doesn't match an earlier one.
		for (int i=0; i<deviceButtons.Length; i++) {
			if(sender == deviceButtons[0]){
				Manager.UserProfileManager.LayoutSetting = UILayout.PhoneLeft;
				deviceCircle.cachedTransform.localPosition = deviceButtons[0].transform.localPosition;
			}else if(sender == deviceButtons[1]){
				Manager.UserProfileManager.LayoutSetting = UILayout.PhoneRight;
				deviceCircle.cachedTransform.localPosition = deviceButtons[1].transform.localPosition;
			}else if(sender == deviceButtons[2]){
				Manager.UserProfileManager.LayoutSetting = UILayout.Tablet01;
				deviceCircle.cachedTransform.localPosition = deviceButtons[2].transform.localPosition;
			}else {
				Debug.Log ("Nothing Found");
			}
		}
	}
	
	private void HandleCSButtonClick(GameObject sender){
		Manager.M3Wrapper.ShowCustomerSupport();
		// The support button's collider is off for two seconds, so it can't be clicked again in
		// that time.
		StartCoroutine(FlickButton(2f));
	}
	
	private void HandleOpeningButtonClick(GameObject sender){
		Manager.SceneManager.LoadSceneWithLoadingScreen (Scene.OP_Hero1);
	}
	
	private IEnumerator FlickButton(float second){
		csButton.GetComponent<Collider>().enabled = false;
		yield return new WaitForSeconds(second);
		csButton.GetComponent<Collider>().enabled = true;
	}

	private void ApplySetting(){

        Debug.Log("ApplySetting");
        // Each volume is written only when it differs from the profile. Audio is then reloaded
        // unconditionally.
        if (Manager.UserProfileManager.BackgroundMusicVolume != bgmVolume){
			Manager.UserProfileManager.BackgroundMusicVolume = bgmVolume;
		}

		if (Manager.UserProfileManager.SoundEffectVolume != sfxVolume){
			Manager.UserProfileManager.SoundEffectVolume = sfxVolume;
		}
		
		Manager.Audio.ReloadSoundVolume();
	}

	#region LanguagePopup

	private void LanguageResponse(PopupResponse response){
		switch (response)
		{
		case PopupResponse.Confirm:
                Debug.Log("Manager.UserProfileManager.CurrentLanguage = " + Enum.GetName(typeof(GameLanguage), Manager.UserProfileManager.CurrentLanguage));
                Debug.Log("orgLanguage = " + Enum.GetName(typeof(GameLanguage), orgLanguage));
                // The Option scene reloads only when the language actually changed.
                if (orgLanguage != Manager.UserProfileManager.CurrentLanguage) {
                    // Localization takes a language name, so the enum value is turned into its
                    // identifier string.
                    Localization.instance.currentLanguage = Enum.GetName(typeof(GameLanguage), Manager.UserProfileManager.CurrentLanguage);
                    Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.Option);
                }
				break;
		case PopupResponse.Cancel:
            //Restore
            	Manager.UserProfileManager.CurrentLanguage = orgLanguage;
				break;
		case PopupResponse.Close:
            	Manager.UserProfileManager.CurrentLanguage = orgLanguage;
				break;
		}
	}
	
	#endregion

	#region ResetPopup

	public void PressResetMessage(PopupResponse response){
		switch (response)
		{
		case PopupResponse.Confirm:
			// Confirm restores the "slot01" defaults and then reloads the selected profile. Cancel
			// and Close do nothing.
			Manager.UserProfileManager.RestoreDefaultProfile ("slot01");

			Manager.UserProfileManager.GetSelectedProfile ().ReloadUserProfile ();
			break;
		case PopupResponse.Cancel:
                break;
		case PopupResponse.Close:
                break;
		}
	}

	#endregion

     #region SFX button
    private void SFXdecrease(GameObject button){
        // A step applies only if the result stays within 0 to 1, with no clamping. With a value of
        // 0.2 and a step of 0.25 the result is -0.05, so nothing changes. The change handler is
        // called directly after the value is set.
        float newValue = sfxSlider.value - sfxSlider.StepsValue;
        Debug.Log("newValue :" + newValue + "= sliderValue :" + sfxSlider.value + " - " + sfxSlider.StepsValue);
        if(newValue >= 0){
            sfxSlider.value = newValue;
            OnSFXSliderChange();
        }
    }
    
    private void SFXincrease(GameObject button){
        // With a value of 0.9 and a step of 0.2 the result is 1.1, which is above 1, so the click
        // is ignored.
        float newValue = sfxSlider.value + sfxSlider.StepsValue;
        Debug.Log("newValue :" + newValue + "= sliderValue :" + sfxSlider.value + " + " + sfxSlider.StepsValue);
        if(newValue <= 1){
            sfxSlider.value = newValue;
            OnSFXSliderChange();
        }
    }
    #endregion
    
    #region BGM button
    private void BGMdecrease(GameObject button){
        // Same bounds rule as the sound-effect buttons, applied to music.
        float newValue = bgmSlider.value - bgmSlider.StepsValue;
        if(newValue >= 0){
            bgmSlider.value = newValue;
            OnBGMSliderChange();
        }
    }
    
    private void BGMincrease(GameObject button){
        // An increase is kept only when the result is at most 1, and OnBGMSliderChange then saves
        // it and reloads audio.
        float newValue = bgmSlider.value + bgmSlider.StepsValue;
        if(newValue <= 1){
            bgmSlider.value = newValue;
            OnBGMSliderChange();
        }
    }
    #endregion
}
