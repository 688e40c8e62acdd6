/*
 * Bridges the game to the Muneris SDK. At Start it registers the banner slots and a callback.
 * Scene changes and app resumes become app-event reports, which trigger takeovers such as featured
 * ads, offers and banners, and the class tracks whether a featured takeover is on screen. It turns
 * pending coin, gem and text-message credits held by the user profile into popups. It also drives
 * the purchase flow: PurchasePackage shows a loading popup and starts the store purchase, and the
 * success, failure and cancel handlers hide that popup, report analytics, and then grant the
 * currency or explain the result.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using Muneris;
using Muneris.Takeover;
using Muneris.AppEvent;
using Muneris.VirtualStore;
using Muneris.BannerAd;

// M3 Wrapper - omni Wrapper!
// featured ads
// customer support
// offers
// banner ads
// more apps
public class M3Wrapper : MonoBehaviour {

	//constants for rule engine ids
	public const string featureAd = "featured";
	public const string customerSupport = "customersupport";
	public const string offers = "offers";
	public const string bannerAd = "adZone";
	public const string moreapps = "moreapps";

    public const string crossAppPromotion = "CrossPromotion";

    public static bool isShowedTackover=false;

	public const string KEY_BANNER_URL		= 	"url";
	public const string KEY_BANNER_IMG_URL	= 	"imgUrl";

	public GameObject block_Store;

	public GameObject block;

	/// <summary>
	/// Created in Start and registered with Muneris, so it is null until Start has run;
	/// RemoveBannerAds reads its BannerAdView and checks for null to cover that window.
	/// </summary>
	public M3Callback callback;
	List<Dictionary<string, string>> advBanner;

    /// <summary>
    /// True only between a featured takeover loading and its dismissal or failure; the four
    /// takeover handlers keep it in step and ignore every other event name.
    /// </summary>
    bool showingFeatureTakeover = false;
    public bool ShowingFeatureTakeover{
        get{return showingFeatureTakeover;}
    }

	/// <summary>
	/// Makes ShowBannerAds report the banner event only once per show; RemoveBannerAds clears it so
	/// the next show reports again.
	/// </summary>
	bool isLoadedBannerAd = false;

	/// <summary>
	/// Kept from PurchasePackage until a purchase result arrives, so the result handlers can hide
	/// that exact popup by its ticket.
	/// </summary>
	MessagePopup loadingPopup;

	bool showBlock=false;

	/// <summary>
	/// ShowBuiltinUI is set first so that takeovers triggered by later reports draw their own UI.
	/// Two 320x50 slots are registered: a default one and one under the adZone id that
	/// LoadBannerAds reports. The callback is added with an empty string array as its second
	/// argument.
	/// </summary>
	void Start() {
		// set to true the take over will be shown on the application window
		// false - implement App Event listeners in Unity game objects
		Takeovers.ShowBuiltinUI = true;

		BannerAds.RegisterBannerAd(BannerSize.Size320x50);
		BannerAds.RegisterBannerAd(bannerAd, BannerSize.Size320x50);

		callback = new M3Callback();
		Muneris.Muneris.AddCallback(callback, new string[0]);
	}

	/// <summary>
	/// Text messages are shown only when no coin or gem credit was shown, so one call never stacks
	/// a credit popup and a text popup; a pending text message waits for a later call.
	/// </summary>
	public void GetCreditsAndMessages(){
		if(!GetCredits()){
			GetTxtMsg();
		}
	}

	/// <summary>
	/// Each non-zero cache gets its own popup, and the gem text is prepended to CachedMsg after the
	/// coin text was. Example: with 100 coins, 5 gems and an empty CachedMsg, the first popup shows
	/// the coin line, and the second shows the gem line, a blank line, then the coin line. Returns
	/// true if either currency was credited.
	/// </summary>
	public bool GetCredits(){
		int cachedCoins = Manager.UserProfileManager.CachedCoins;
		int cachedGems = Manager.UserProfileManager.CachedGems;
		bool bRet = false;
		if(cachedCoins > 0){
			// The cached amount is negated before it goes to Purchase; onPurchaseSucceeded uses
			// the same negative sign for credits, while TransferGemToCoin passes a positive amount
			// for a spend.
			Manager.UpgradeManager.Purchase(BuyUnit.Coins, -1 * Manager.UserProfileManager.CachedCoins);
			Debug.Log ("+++++++++ Show Credit popup ++++++++++++");
			Debug.Log ("cachedCoins : " + cachedCoins + " , CachedMsg : " + Manager.UserProfileManager.CachedMsg);
			Hashtable attMap = ConfigGroup.PopupConfig.GetMessageSettingHash("OK");
			attMap.Add("Title", Localization.instance.Get("txt_IAPSuccessTitle"));
			if(Manager.UserProfileManager.CachedMsg==string.Empty)
				Manager.UserProfileManager.CachedMsg = string.Format(Localization.instance.Get("txt_ReceivedCoins"), cachedCoins);
			else
				Manager.UserProfileManager.CachedMsg = string.Format(Localization.instance.Get("txt_ReceivedCoins"), cachedCoins) + "\n\n" + Manager.UserProfileManager.CachedMsg;
			attMap.Add("Message", Manager.UserProfileManager.CachedMsg);
			attMap.Add("ConfirmButtonLabel","txt_OK");
			Manager.PopupManager.ShowPopup(attMap);
			// Zeroing the cache after the popup stops the next call from crediting the same coins
			// again.
			Manager.UserProfileManager.CachedCoins = 0;
			bRet = true;
		}
		
		if(cachedGems > 0){
			Manager.UpgradeManager.Purchase(BuyUnit.Gems, -1 * Manager.UserProfileManager.CachedGems);
			Debug.Log ("+++++++++ Show Credit popup ++++++++++++");
			Debug.Log ("cachedGems : " + cachedGems  + " , CachedMsg : " + Manager.UserProfileManager.CachedMsg);
			Hashtable attMap = ConfigGroup.PopupConfig.GetMessageSettingHash("OK");
			attMap.Add("Title", Localization.instance.Get("txt_IAPSuccessTitle"));
			if(Manager.UserProfileManager.CachedMsg==string.Empty)
				Manager.UserProfileManager.CachedMsg = string.Format(Localization.instance.Get("txt_ReceivedGems"), cachedGems);
			else
				Manager.UserProfileManager.CachedMsg = string.Format(Localization.instance.Get("txt_ReceivedGems"), cachedGems) + "\n\n" + Manager.UserProfileManager.CachedMsg;
			attMap.Add("Message", Manager.UserProfileManager.CachedMsg);
			attMap.Add("ConfirmButtonLabel","txt_OK");
			Manager.PopupManager.ShowPopup(attMap);
			Manager.UserProfileManager.CachedGems = 0;
			bRet = true;
		}
		return bRet;
	}

	public void GetTxtMsg(){
		// Null and empty both mean there is no message; the cache is emptied after showing it, so
		// each message displays once.
		string cachedMsg = Manager.UserProfileManager.CachedTextMsg;
		if (cachedMsg != null && cachedMsg != string.Empty)
		{
			Hashtable attMap = ConfigGroup.PopupConfig.GetMessageSettingHash("OK");
			attMap.Add("Title"," ");
			attMap.Add("Message", cachedMsg);
			attMap.Add("ConfirmButtonLabel","txt_OK");
			Manager.PopupManager.ShowPopup(attMap);
			Manager.UserProfileManager.CachedTextMsg = string.Empty;
		}
	}

	/// <summary>
	/// Only the main menu and map selection show banners. Gameplay, the hero opening, the title and
	/// any unlisted scene remove them, and Loading leaves them as they are. Title, main menu and
	/// map selection also flush pending credits and messages.
	/// </summary>
	public void LoadAdsWithScene(Scene targetScene) {
		switch (targetScene) 
		{
		case Scene.Loading:
			break;
		case Scene.PlayGame:
			RemoveBannerAds();
			break;
		case Scene.OP_Hero1:
			RemoveBannerAds();
			break;
		case Scene.Title:
			RemoveBannerAds();
			CheckMessages();
			break;
		case Scene.MainMenu:
			ShowBannerAds();
			CheckMessages();
			break;
		case Scene.MapSelection:
			ShowBannerAds();
			CheckMessages();
			break;
		default:
			RemoveBannerAds();
			break;
		}
	}
	
	/// <summary>
	/// Acts on resume only, when pause is false. In the four listed scenes, a float drawn from 0 to
	/// 10 must exceed 7, so about three resumes in ten report the featured event.
	/// </summary>
	void OnApplicationPause(bool pause){
		if(!pause)
		{
			if(Manager.SceneManager.CurrentScene == Scene.Title 
			   || Manager.SceneManager.CurrentScene == Scene.Option 
			   || Manager.SceneManager.CurrentScene == Scene.UserProfile
			   || Manager.SceneManager.CurrentScene == Scene.MapSelection)
			{
				// if random number bigger than 7, Show feature ad
				if(UnityEngine.Random.Range(0.0f, 10.0f)>7){
					Debug.Log ("[On Application Pause] - Feature Ad");
					LoadFeaturedAds();
				}
			}
		}
	}

	// Report an event to Muneris
	public static void Report(string eventName) {
		Debug.Log("M3Wrapper.Report - " + eventName);
		AppEvents.Report(eventName);
	}
	
	// Report an event to Muneris with parameter(s)
	public static void Report(string eventName, Hashtable @params) {
		AppEvents.Report(eventName, @params);
	}

	public void CompleteAction(string actionName){
		Debug.Log (">>>> ||| PPA: "+ actionName);
		AppEvents.Report(actionName);
	}

	public void CheckMessages(){
		GetCreditsAndMessages();
	}

	/// <summary>
	/// Picks one stored banner at random. The int overload of Random.Range excludes its upper
	/// bound, so with 3 entries the index is 0, 1 or 2. A null or empty list gives a new empty
	/// dictionary rather than null.
	/// </summary>
	public Dictionary<string, string> GetAdvBanner(){
		if( advBanner != null && advBanner.Count > 0){
			int index = UnityEngine.Random.Range(0, advBanner.Count);
			return advBanner[index];
		}
		return new Dictionary<string, string>();
	}

	/// <summary>
	/// Asks Muneris whether a takeover is ready for the offers id without showing it; ShowOffers
	/// reports the same id to trigger it.
	/// </summary>
	public bool HasOffers(){
		Debug.Log (">>>>>> M3Wrapper: HasOffers");
		
		bool retVal = Muneris.Takeover.Takeovers.HasTakeover(offers);
		return retVal;
	}

	public void ShowOffers(){
		Debug.Log (">>>>>> M3Wrapper: ShowOffers");
		
		AppEvents.Report(offers);
	}

	/// <summary>
	/// Reporting the adZone event asks Muneris to fill the slot registered under that id in Start;
	/// the flag is set at once, before any ad arrives.
	/// </summary>
	public void LoadBannerAds()
	{
		Debug.Log (">>>>>> M3Wrapper: LoadBannerAds");
		AppEvents.Report(bannerAd);
		isLoadedBannerAd = true;
	}
	
	
	/// <summary>
	/// The banner view comes from the callback and may be null before an ad is delivered, in which
	/// case removal is skipped; the flag is cleared either way.
	/// </summary>
	public void RemoveBannerAds()
	{
        if (callback != null && callback.BannerAdView != null)
		    callback.BannerAdView.Remove();

		isLoadedBannerAd = false;
	}
	
	public void HideBannerAds(){	
		RemoveBannerAds();
	}
	
	public void ShowBannerAds(){
		Debug.Log (">>>>>> M3Wrapper: ShowBannerAds");
		if(!isLoadedBannerAd)
			LoadBannerAds();
	}
	
	/// <summary>
	/// After this report, OnTakeoverRequestStart through OnTakeoverDismissed track the featured
	/// takeover it produces.
	/// </summary>
	public void LoadFeaturedAds ()
	{
		Debug.Log (">>>>>> M3Wrapper: LoadFeaturedAds() >>>>>>>>");
		
		AppEvents.Report(featureAd);
	}
	public bool HasMoreapps(){
		Debug.Log (">>>>>> M3Wrapper: HasMoreapps");
		return Takeovers.HasTakeover(moreapps);
	}

	public void ShowMoreApps(){
		Debug.Log ("ShowMoreApps");
		AppEvents.Report(moreapps);
	}
	public void ShowPrivacyPolicy(){
		Debug.Log (">>>> ShowPrivacyPolicy ");
		Application.OpenURL("http://www.gamestudio.example/privacy_for_android.html");
	}

    public void ShowCrossAppPromo()
    {
        Debug.Log(">>>> ShowCrossAppPromotion ");
        AppEvents.Report(crossAppPromotion);
    }
	
	public void ShowCustomerSupport ()
	{
		Debug.Log (">>>> M4: ShowCustomerSupport()");
		AppEvents.Report(customerSupport);
	}
	
	/// <summary>
	/// Request start, failure and dismissal clear the featured flag, and only a loaded takeover
	/// sets it.
	/// </summary>
	public void OnTakeoverRequestStart(TakeoverEvent takeoverEvent) {
		if (featureAd.Equals(takeoverEvent.Event)) {
            showingFeatureTakeover = false;
		}
	}

    public void OnTakeoverLoaded(TakeoverEvent takeoverEvent)
    {
        if (featureAd.Equals(takeoverEvent.Event))
        {
            showingFeatureTakeover = true;
        }
    }
	
    public void OnTakeoverFail(TakeoverEvent takeoverEvent) {
		if (featureAd.Equals(takeoverEvent.Event)) {
            showingFeatureTakeover = false;
		}
	}
	
    public void OnTakeoverDismissed(TakeoverEvent takeoverEvent) {
		if (featureAd.Equals(takeoverEvent.Event)) {
            showingFeatureTakeover = false;
		}
	}

	/// <summary>
	/// Nothing changes unless the selected profile holds at least gemNum gems. Example: with 10
	/// gems, gemNum 5 and coinNum 500, 5 gems are spent and 500 coins credited.
	/// </summary>
	public void TransferGemToCoin(int gemNum, int coinNum){
		if(Manager.UserProfileManager.GetSelectedProfile().Gems >= gemNum){
			Manager.UpgradeManager.Purchase(BuyUnit.Gems, gemNum);
			Manager.UpgradeManager.Purchase(BuyUnit.Coins, -coinNum);
		}
	}
	
	/// <summary>
	/// The request is reported and the loading popup is stored before the store purchase starts, so
	/// any result callback can hide it.
	/// </summary>
	public void PurchasePackage(string packageKey){
		Debug.Log (">>>>>> M3Wrapper: PurchasePackage :" + packageKey);
		int stage = ConfigGroup.DungeonConfig.GetStageLevel(Manager.UserProfileManager.GetSelectedProfile().CurrentDungeon, Manager.UserProfileManager.GetSelectedProfile().CurrentStage);
		Hashtable kvPair = new Hashtable();
		kvPair.Add("ItemName", packageKey);
		kvPair.Add("Stage", stage);
		kvPair.Add("SelectedHero", Manager.UserProfileManager.GetSelectedProfile().SaveSlotKey);
		kvPair.Add("HeroLevel", Manager.UserProfileManager.GetSelectedProfile().HeroLevel);
		Report("[Shop] Buy package Request ", kvPair);
		loadingPopup = (MessagePopup)Manager.PopupManager.ShowPopup (ConfigGroup.PopupConfig.GetMessageSettingHash("loadingIAP"));
        VirtualStore.Purchase(packageKey);
	}
	
	
	
	/// <summary>
	/// Hides the loading popup, credits the package currency, reports the purchase and updates the
	/// paid-money and paid-gems totals, then shows a success popup.
	/// </summary>
	public void onPurchaseSucceeded(string itemName, string extraMsg = null)
	{
		Manager.UserProfileManager.CachedCoins = 0;
		
		Debug.Log (">>>> onPurchaseSucceeded: " + itemName);

		// If no loading popup was stored, any message popup is force-hidden instead; the failure
		// and cancel handlers do the same.
		if(loadingPopup !=null ){
			Manager.PopupManager.HidePopup(loadingPopup.showTicket);
		}else{
			Manager.PopupManager.ForceHidePopup(PopupType.Message);
		}


		// The item name is looked up as a package definition. Its unitType must name a BuyUnit
		// member and its quantity must be an integer, or the parse throws before anything is
		// credited.
		Definition purchaseData = ConfigGroup.PackageConfig.GetDefinitionByInternalKey(itemName);
		BuyUnit unitType = (BuyUnit)Enum.Parse (typeof (BuyUnit), purchaseData.GetAttributeValue("unitType") );
		int quantity = int.Parse(purchaseData.GetAttributeValue("quantity"));
		Manager.UpgradeManager.Purchase(unitType, -1 * quantity);
		int stage = ConfigGroup.DungeonConfig.GetStageLevel(Manager.UserProfileManager.GetSelectedProfile().CurrentDungeon, Manager.UserProfileManager.GetSelectedProfile().CurrentStage);
		Hashtable kvPair = new Hashtable();
		kvPair.Add("ItemName", itemName);
		kvPair.Add("Stage", stage);
		kvPair.Add("SelectedHero", Manager.UserProfileManager.GetSelectedProfile().SaveSlotKey);
		kvPair.Add("HeroLevel", Manager.UserProfileManager.GetSelectedProfile().HeroLevel);
		Report("[Shop] Buy package", kvPair);

		// The running totals are stored as strings in the profile's key-pair config, and a missing
		// key starts from 0.
		string TotalMoneyPaid = Manager.UserProfileManager.GetKeyPairConfig("PaidMoneyTotal");
		float totalMoney = (TotalMoneyPaid == null) ? 0 : float.Parse(TotalMoneyPaid);
		string tmpPrice = purchaseData.GetAttributeValue("price");
		// The first three characters of the price are dropped, so a price such as "USD4.99" adds
		// 4.99; the rest must parse as an invariant-culture number.
		totalMoney += float.Parse(tmpPrice.Substring(3), System.Globalization.CultureInfo.InvariantCulture);
		Manager.UserProfileManager.AddKeyPairConfig("PaidMoneyTotal", totalMoney.ToString());

		// The same logic updates PaidGemsTotal, adding the package quantity whatever its unit
		// type.
		TotalMoneyPaid = Manager.UserProfileManager.GetKeyPairConfig("PaidGemsTotal");
		totalMoney = (TotalMoneyPaid == null) ? 0 : float.Parse(TotalMoneyPaid);
		string tmpQT = purchaseData.GetAttributeValue("quantity");
		totalMoney += float.Parse(tmpQT, System.Globalization.CultureInfo.InvariantCulture);
		Manager.UserProfileManager.AddKeyPairConfig("PaidGemsTotal", totalMoney.ToString());


		Localization loc = Localization.instance;
		Hashtable attMap = ConfigGroup.PopupConfig.GetMessageSettingHash("OK");
		attMap.Add("Title", loc.Get("txt_IAPSuccessTitle"));
		string strUnitType = (unitType == BuyUnit.Gems) ? "txt_Gems" : "txt_Coins";
		// Without extraMsg the text is built from the quantity and the localized unit name. With
		// it, extraMsg replaces that text and the popup is shown one second later through
		// ShowDelayedPopup.
		if(extraMsg == null)
			attMap.Add("Message", string.Format(loc.Get("txt_IAPSuccessMsg"),quantity, loc.Get(strUnitType)));
		else
			attMap.Add("Message", extraMsg);
		BasicPopup errorPopup = Manager.PopupManager.GetPopupByType(PopupType.Message);
		if(extraMsg != null){
			StartCoroutine(ShowDelayedPopup(1.0f, PopupType.Message, null, attMap));
		}else{
			Manager.PopupManager.ShowPopup(PopupType.Message, null, attMap);
		}
	}

	/// <summary>
	/// Waits waitTime seconds of scaled game time, then shows the popup with the given handler and
	/// settings.
	/// </summary>
	public IEnumerator ShowDelayedPopup (float waitTime, PopupType type, BasicPopup.PopupHandler handler, Hashtable attMap)
	{
		yield return new WaitForSeconds(waitTime);
		Manager.PopupManager.ShowPopup(type, handler, attMap);
		StopCoroutine("ShowDelayedPopup");
	}

	/// <summary>
	/// Always hides the loading popup and reports the failure with its reason. A failure popup
	/// follows only when CurrentStore equals the Google store name; for any other store the method
	/// returns after reporting.
	/// </summary>
	public void onPurchaseFailed(string itemName, string failReason)
	{
		Debug.Log (">>>> onPurchaseFailed: " + itemName + " fail Reason:" + failReason);
		if(loadingPopup !=null ){
			Manager.PopupManager.HidePopup(loadingPopup.showTicket);
		}else{
			Manager.PopupManager.ForceHidePopup(PopupType.Message);
		}

		int stage = ConfigGroup.DungeonConfig.GetStageLevel(Manager.UserProfileManager.GetSelectedProfile().CurrentDungeon, Manager.UserProfileManager.GetSelectedProfile().CurrentStage);
		Hashtable kvPair = new Hashtable();
		kvPair.Add("ItemName", itemName);
		kvPair.Add("Stage", stage);
		kvPair.Add("SelectedHero", Manager.UserProfileManager.GetSelectedProfile().SaveSlotKey);
		kvPair.Add("HeroLevel", Manager.UserProfileManager.GetSelectedProfile().HeroLevel);
		kvPair.Add("Reason", failReason);
		Report("[Shop] Buy package Fail", kvPair);
		Localization loc = Localization.instance;
		string msg_failContent = string.Empty;
		if(Manager.CurrentStore == Enum.GetName(typeof(Manager.Store), Manager.Store.Google))
			msg_failContent = string.Format(loc.Get("txt_IAPFailedMsgGoogle"), itemName);
		else 
			return;
		Hashtable attMap = ConfigGroup.PopupConfig.GetMessageSettingHash("OK");
		attMap.Add("Title", loc.Get("txt_IAPFailedTitle"));
		attMap.Add("Message", msg_failContent);
		attMap.Add("ConfirmButtonLabel","txt_OK");
		attMap.Add("PopupIcon","icon_notice");
		Manager.PopupManager.ShowPopup(attMap);
	}
	
	
	
	/// <summary>
	/// Uses the same popup hiding and report fields as the failure path, minus the reason, and
	/// shows no popup of its own.
	/// </summary>
	public void onPurchaseCancelled(string itemName)
	{if(loadingPopup !=null ){
			Manager.PopupManager.HidePopup(loadingPopup.showTicket);
		}else{
			Manager.PopupManager.ForceHidePopup(PopupType.Message);
		}
		int stage = ConfigGroup.DungeonConfig.GetStageLevel(Manager.UserProfileManager.GetSelectedProfile().CurrentDungeon, Manager.UserProfileManager.GetSelectedProfile().CurrentStage);
		Hashtable kvPair = new Hashtable();
		kvPair.Add("ItemName", itemName);
		kvPair.Add("Stage", stage);
		kvPair.Add("SelectedHero", Manager.UserProfileManager.GetSelectedProfile().SaveSlotKey);
		kvPair.Add("HeroLevel", Manager.UserProfileManager.GetSelectedProfile().HeroLevel);
		AppEvents.Report("[Shop] Buy package Cancel", kvPair);

		Debug.Log (">>>> onPurchaseCancelled: " + itemName);
	}
	
}
