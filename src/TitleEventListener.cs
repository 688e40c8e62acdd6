/*
 * Drives the title screen: it sets up optional buttons at start, answers button callbacks and
 * handles the back key. Starting a game needs a connection; the listener then asks for a profile
 * check and arms a 30 second timer that Update counts down, raising a retry popup if it runs out.
 * Update also polls for credits and messages on every frame that no popup shows. exitPopupShowed
 * records whether the quit prompt is up, so a back press while it shows loads the Quit scene.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using GooglePlayGames;

public class TitleEventListener : MonoBehaviour
{
	[SerializeField] private SoundControl	soundControl;
	[SerializeField] private Animation		openingAnimation;
	[SerializeField] private AudioClip		introSFX;
	
	[SerializeField] private GameObject 	startBt;
	[SerializeField] private GameObject 	optionBt;
	[SerializeField] private GameObject 	moregameBt;
	[SerializeField] private GameObject 	likeBt;
	[SerializeField] private GameObject		privacyBt; 
	[SerializeField] private GameObject		crossAppPromoBt;
	[SerializeField] private GameObject		advBt; 
	
	[SerializeField] private TweenPosition  charATweenPos;
	[SerializeField] private TweenPosition  charBTweenPos;
	[SerializeField] private TweenPosition  charCTweenPos;
	[SerializeField] private GameObject		googlePlusOneButton;
	
	private bool 		passStartGame;
	private bool 		exitPopupShowed = false;
	private IDictionary	advBanner;
	private bool googleLogin;
	
	
	void Start() 
	{
		moregameBt.SetActive(Manager.M3Wrapper.HasMoreapps());
		// The button shows only when the cargo map has CrossAppPromotionEnable set to the exact
		// string true.
		crossAppPromoBt.SetActive(
						Muneris.Muneris.GetCargo().ContainsKey("CrossAppPromotionEnable") 
				&& 		Muneris.Muneris.GetCargo()["CrossAppPromotionEnable"].ToString() == "true"
		);
		TriggerGooglePlusOneButton();
	}
	
	
	private void FinishFadeIn()
    {   
		
    }
	
	/// <summary>
	/// Tween finish callback. The tweens on characters B and C stop here; any other one restarts as
	/// a ping-pong between where it ended and 5 units higher.
	/// </summary>
	public void OnCharAnimationFinish() 
	{
		if (UITweener.current.gameObject.transform == charBTweenPos.gameObject.transform ||
		    UITweener.current.gameObject.transform == charCTweenPos.gameObject.transform)
			return;
		// The cast assumes the tweener that finished is a TweenPosition.
		TweenPosition tp = (TweenPosition)UITweener.current;
		tp.from 	= tp.to;
		tp.to		= new Vector3( tp.to.x, tp.to.y + 5f, tp.to.z);
		tp.style 	= UITweener.Style.PingPong;
		tp.PlayForward();
	}
	private void OnEnable()
	{
	}
	
	public void TriggerGooglePlusOneButton()
	{
		PlayGamesPlatform.DebugLogEnabled = true;
		// Activate the Google Play Games platform
		PlayGamesPlatform.Activate();
		// The Plus One button shows only when the store name equals the name of the Google member
		// of Manager.Store.
		if(Manager.CurrentStore == Enum.GetName(typeof(Manager.Store),Manager.Store.Google))
		{
		googlePlusOneButton.SetActive(true);
		}
		else
		{
			googlePlusOneButton.SetActive(false);
		}
		
	}
	
	
	#region Callback Function
	
	private void OnClickStartGame()
	{	
		Debug.Log("OnClickStartGame");
		if(Manager.IsConnectedToInternet())
		{			
			// Arms the countdown that Update runs from timeOutRemain.
			startTimeOutCount = true;
			Manager.Parse.CheckProfile(true);
		}
		else
		{
			Manager.PopupManager.ShowPopup(StartGameHandler, ConfigGroup.PopupConfig.GetMessageSettingHash("NoInternet"));		
		}
		
	}
	
	/// <summary>
	/// Confirming the no-internet popup tries the start again; other responses do nothing.
	/// </summary>
	private void StartGameHandler(PopupResponse response)
	{
		switch(response)
		{
		case PopupResponse.Confirm:
			OnClickStartGame();
			break;
		}
	}
	
	
	private void OnClickOption(GameObject sender)
	{
		Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.Option);
	}	
	
	private void OnClickGooglePlus()
	{
		
	    Debug.Log("OnClickGooglePlus");
		Manager.PopupManager.ShowPopup(PopupType.GooglePlay);
	}
	
	/// <summary>
	/// Does the same retry as StartGameHandler.
	/// </summary>
	private void TimeOutHandler(PopupResponse response) 
	{
		switch(response)
		{
		case PopupResponse.Confirm:
			startTimeOutCount = true;
			OnClickStartGame();
			break;
		}
	}
	#endregion
	private bool startTimeOutCount = false;
	private float timeOutRemain = 30f;
	
	private void OnClickMoreGame(GameObject sender)
	{
		Manager.M3Wrapper.ShowMoreApps();
	}
	
	private void OnClickLike(GameObject sender)
	{ 
		Application.OpenURL("https://www.facebook.com/ExampleGamePage");
	}
	
	private void OnClickPrivacy(GameObject sender)
	{
		Application.OpenURL("http://www.studio.example/privacy.html");
	}
	
	private void OnClickCrossAppPromo()
	{
		Debug.Log(">>>> ShowCrossAppPromotion ");
		// A non-empty CrossAppPromotionLink in the cargo map is opened directly; otherwise the
		// wrapper shows its own promotion.
		if( Muneris.Muneris.GetCargo().ContainsKey("CrossAppPromotionLink") 
			&& Muneris.Muneris.GetCargo()["CrossAppPromotionLink"].ToString() != string.Empty)
		{
			Application.OpenURL(Muneris.Muneris.GetCargo()["CrossAppPromotionLink"].ToString());
		}
		else
		{
			Manager.M3Wrapper.ShowCrossAppPromo();
		}
	}
	
	private void OnClickAdv(GameObject sender)
	{
		if (Application.internetReachability != NetworkReachability.NotReachable)
		{
			Hashtable attMap = new Hashtable();
			attMap.Add("ConfirmButtonVisible", true);
			// Kept in a field because OnClickBannerPopup reads it later, when the popup answers.
			advBanner = Manager.M3Wrapper.GetAdvBanner();
			Manager.PopupManager.ShowPopup(PopupType.Banner, OnClickBannerPopup, attMap);
		}
		else
		{
			// When offline, a message popup with no callback is shown, so closing it does nothing
			// more.
			Localization loc = Localization.instance;
			Hashtable attMap = new Hashtable();
			attMap.Add("PopupIcon", "icon_notice");
			attMap.Add("Title", loc.Get("txt_Warning"));
			attMap.Add("Message", loc.Get("txt_NetworkErrorMsg") );
			attMap.Add("ConfirmButtonLabel", loc.Get(" ") );
			attMap.Add("CloseButtonVisible", "False");
			attMap.Add("CancelButtonVisible", "False");
			Manager.PopupManager.ShowPopup(PopupType.Message, null, attMap);
		}		
	}
	
	private void OnClickBannerPopup(PopupResponse response) 
	{
		switch(response)
		{
		case PopupResponse.Confirm:
			// Opens the link of the banner that was picked when the popup opened.
			Application.OpenURL((string)advBanner["url"]);
			break;				
		case PopupResponse.Cancel:
			break;				
		case PopupResponse.Close:
			break;				
		}
	}
	
	/// <summary>
	/// After the delay, goes to map selection if the opening was already watched, else to
	/// Scene.OP_Hero1.
	/// </summary>
	private IEnumerator WaitAndPlay(float num)
	{
		yield return new WaitForSeconds(num);
		if(Manager.UserProfileManager.isWatchedOpening == true)
			Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.MapSelection);
		else
			Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.OP_Hero1);
	}
	
	void Update()
    {
		if(startTimeOutCount)
		{
			// At 60 fps deltaTime is about 0.0167, so 30 seconds take about 1800 frames. At zero
			// the counter resets to 30 and stays idle until it is armed again.
			timeOutRemain -= Time.deltaTime;
			if(timeOutRemain <= 0)
			{
				startTimeOutCount = false;
				timeOutRemain = 30f;
				Manager.PopupManager.ShowPopup(TimeOutHandler, ConfigGroup.PopupConfig.GetMessageSettingHash("NoInternet"));	
			}
		}
		
		if(!Manager.PopupManager.IsShowing)
		{
			// Runs on every frame while no popup is visible.
			Manager.M3Wrapper.GetCreditsAndMessages();
		}
		
		if(InputControl.TryKeyDown(KeyCode.Escape))
		{
			
			// If an open popup takes the back key, it handles the press and the quit flag is
			// cleared. Otherwise the first press shows the quit prompt, and a press while the flag
			// is still set loads the Quit scene.
			if(Manager.PopupManager.HandleBackButtonDown()) {
				exitPopupShowed = false;
			}
			else if(!exitPopupShowed) 
			{
				exitPopupShowed = true;
				Localization loc = Localization.instance;
				Hashtable attMap = new Hashtable();
				attMap.Add("Title", " ");
				attMap.Add("Message", loc.Get("txt_QuitMessage"));
				attMap.Add("CloseButtonVisible", "false");
				Manager.PopupManager.ShowPopup(PopupType.Message, this.PressExitPopup, attMap);
			}
			else
			{
				exitPopupShowed = true;
				Application.LoadLevel("Quit");			
			}
		}
	}
	
	/// <summary>
	/// Confirm quits the app. Cancel clears the flag so the next back press shows the prompt again.
	/// Any other response leaves the flag set.
	/// </summary>
	private void PressExitPopup(PopupResponse response) {
		if(response == PopupResponse.Confirm) {
			exitPopupShowed = true;
			Application.Quit();
		}
		else if(response == PopupResponse.Cancel) {
			exitPopupShowed = false;
		}
	}
	
	public void OnAlertClosed(string option)
	{
		Localization loc = Localization.instance;
		// Compares against the localized OK text, so option must come from the same localization
		// table.
		if (option.Equals(loc.Get("txt_OK"))) {
			Application.LoadLevel("Quit");
		}
	}
}
