/*
 * Implements callback interfaces from the Muneris SDK, and most of the handlers are empty or only
 * log. Four of them do real work. Banner ads are kept in a static view that the static ShowBanner
 * can show or hide. Push, untyped and text messages are stored as text on the user profile
 * manager. App-state conflicts are resolved by Replace or Restore according to ConflictResolution.
 * Failed purchases are passed on to M3Wrapper.onPurchaseFailed. The SDK calls these methods, so
 * the order in which they run is set by the SDK and not by this class.
 */
using UnityEngine;
using System.Collections;
using System;
using Muneris.AppEvent;
using Muneris.VirtualStore;
using Muneris.BannerAd;
using Muneris.AppState;
using Muneris.AppVersionCheck;
using Muneris.CrashReport;
using Muneris.PushNotification;
using Muneris.Facebook;
using Muneris;
using Muneris.Takeover;
using System.Collections.Generic;

public class M3Callback : IAppEventCallback
    , IVirtualStoreCallback
    , IProductMessageCallback
    , IPurchaseStatusCallback
    , ISubscriptionStatusCallback
    , IBannerAdCallback
    , IAppStateCallback
    , IAppVersionCheckCallback
    , ICrashReportCallback
    , IPushNotificationCallback
    , IMunerisCallback
    , IFacebookApiCallback
    , IFacebookDialogCallback
    , IFacebookSessionCallback
    , IUntypedMessagecallback
    , ITextMessageCallback
    , IPushMessageCallback
    , ITakeoverCallback
{

	/// <summary>
	/// Chooses how OnAppStateConflict settles a conflict: Replace calls appStateConflict.Replace,
	/// and Restore calls appStateConflict.Restore.
	/// </summary>
	public enum AppStateConflictResolution
	{
		Replace, Restore
	}

	public M3Callback()
	{
		// Restore is the default, so a conflict is restored unless a caller sets Replace before
		// the SDK reports it.
		ConflictResolution = AppStateConflictResolution.Restore;
	}

	/// <summary>
	/// The field is static, so every instance and the static ShowBanner share one view. Setting
	/// BannerAdView on any instance changes it for all of them.
	/// </summary>
	static BannerAdView adView;
	public BannerAdView BannerAdView
	{
		get { return adView; }
		set { adView = value; }
	}

	public AppStateConflictResolution ConflictResolution
	{
		get; set;
	}

	public void OnSubscriptionCheck(List<ProductPackage> productPackages, VirtualStoreException exception)
    {
    }

    public void OnProductsQuery(List<Product> products, VirtualStoreException exception)
    {
    }

    public void OnFacebookDialogRespond(Hashtable response, Hashtable cargo, FacebookDialogException exception)
    {

    }

    public void OnProductPackagesQuery(List<ProductPackage> productPackages, VirtualStoreException exception)
    {

    }

    /// <summary>
    /// Only logs. The view is stored when the ad loads, not when it is initialised.
    /// </summary>
    public void OnBannerAdInit (BannerAdEvent bannerAdEvent)
	{
        UnityEngine.Debug.Log("Muneris: OnBannerAdInit");
    }

	static bool showingBanner = true;

	public void OnBannerAdLoad (BannerAdEvent bannerAdEvent, BannerAdResponse bannerAdResponse)
	{
        UnityEngine.Debug.Log("Muneris: OnBannerAdLoad");
        // Each load replaces the stored view with the new one, and the next line shows it at top
        // center at once.
        adView = bannerAdResponse.BannerAdView;
		adView.Show (Muneris.NativeUIView.UIPosition.TOP_CENTER);
	}

	public BannerAdResponse BannerAdResponse
	{
		get; private set;
	}

	public void OnBannerAdDismiss (BannerAdEvent bannerAdEvent)
	{
        UnityEngine.Debug.Log("Muneris: OnBannerAdDismiss");
	}

	public void OnBannerAdFail(BannerAdEvent bannerAdEvent, BannerAdException e)
	{
        UnityEngine.Debug.Log("Muneris: OnBannerAdFail");
    }

    /// <summary>
    /// If no banner has loaded yet, adView is null, so the call only records shouldShow and changes
    /// nothing on screen.
    /// </summary>
    public static void ShowBanner(bool shouldShow)
	{
		showingBanner = shouldShow;
		if (adView != null) {
			// The banner is shown at the same top-center position that OnBannerAdLoad uses.
			if (shouldShow)
				adView.Show (Muneris.NativeUIView.UIPosition.TOP_CENTER);
			else
				adView.Hide ();
		}
	}	

    public void OnNewVersionAvailable(NewAppVersion newAppVersion)
    {

    }

    public void OnPushMessageReceive(PushMessage pushMessage)
    {
        Debug.Log("+++++++++ PUSH MESSAGE RECIEVE ++++++++++++");
        // Push, untyped and text messages all write to the same CachedTextMsg, so each new message
        // overwrites the previous one and only the latest is kept.
        Manager.UserProfileManager.CachedTextMsg = pushMessage.ToString();
    }

    public void OnUntypedMessageReceive(Message message)
    {
        Debug.Log("+++++++++ UNTYPED MESSAGE RECIEVE ++++++++++++");

        Manager.UserProfileManager.CachedTextMsg = message.ToString();
    }

    public void OnTextMessageReceive(TextMessage textMessage)
    {
        Debug.Log("+++++++++ PUSH TEXT RECIEVE ++++++++++++");

        Manager.UserProfileManager.CachedTextMsg = textMessage.ToString();
    }

    public void OnGooglePushRegister(string registrationId, GooglePushRegistrationException e)
    {
    }

    public void OnGooglePushUnregister(string registrationId, GooglePushRegistrationException e)
    {
    }

    public void OnApplePushRegister(string registrationId, ApplePushRegistrationException e)
    {
    }

    public void OnPreviousSessionCrash()
    {
    }

    public void OnAppStateBackup(string owner, AppStateBackupException exception)
    {
    }

    public void OnAppStateRestore(string owner, AppStateRestoreException exception)
    {
    }

    public void OnAppStateConflict(string owner, AppStateConflict appStateConflict)
    {
		// Only Replace takes this branch. Any other value, including the default Restore, falls
		// through to Restore.
		if (ConflictResolution == AppStateConflictResolution.Replace)
		{
	        appStateConflict.Replace();
		}
		else
		{
			appStateConflict.Restore();
		}
    }

    public void OnProductMessageReceive(ProductMessage productMessage)
    {
    }

    /// <summary>
    /// Only logs. Neither eventName nor args is read.
    /// </summary>
    public void OnEvent(string eventName, Hashtable args)
    {
        Debug.Log("+++++++++ ON EVENT ++++++++++++");
    }

    /// <summary>
    /// Callback for product purchase event.
    /// </summary>
    /// <param name='productPackage'>
    /// Product package.
    /// </param>
    /// <param name='exception'>
    /// Exception.
    /// </param>
    public void OnProductPackagePurchase(ProductPackage productPackage, VirtualStoreException exception)
    {
        // A null exception means the purchase succeeded, and in that case the package details are
        // only logged.
        if (exception == null)
        {
            Debug.Log(">>>>>> OnProductPurchaseComplete ++++++++++++");
            Debug.Log("Name: " + productPackage.Name);
            Debug.Log("ObjectId: " + productPackage.ObjectId);
            Debug.Log("PackageId: " + productPackage.PackageId);
        }
        else
        {
            Debug.Log(">>>>>> OnProductPurchaseFail ++++++++++++");
            // On failure, the package id and the exception message are passed on so M3Wrapper can
            // handle the failed purchase.
            Manager.M3Wrapper.onPurchaseFailed(productPackage.PackageId, exception.Message);
        }
    }

    /// <summary>
    /// Callback for product defer event.
    /// </summary>
    /// <param name='productPackage'>
    /// Product package.
    /// </param>
    /// <param name='exception'>
    /// Exception.
    /// </param>
    public void OnProductPackageDefer(ProductPackage productPackage, VirtualStoreException exception)
    {
        // A deferred purchase only logs its outcome and makes no change to any game state.
        if (exception == null)
        {
            Debug.Log(">>>>>> OnProductDeferComplete ++++++++++++");
        }
        else
        {
            Debug.Log(">>>>>> OnProductDeferFail ++++++++++++");
        }
    }

    /// <summary>
    /// Callback for product restore event.
    /// </summary>
    /// <param name='productPackages'>
    /// Product packages.
    /// </param>
    /// <param name='exception'>
    /// Exception.
    /// </param>
    public void OnProductPackageRestore(List<ProductPackage> productPackages, VirtualStoreException exception)
    {
        // A restore only logs its outcome. The restored packages in productPackages are not read
        // here.
        if (exception == null)
        {
            Debug.Log(">>>>>> OnProductRestoreComplete ++++++++++++");
        }
        else
        {
            Debug.Log(">>>>>> OnProductRestoreFail ++++++++++++");
        }
    }

    public void OnFacebookLogin(FacebookSessionException exception)
    {

    }

    public void OnFacebookLogout(FacebookSessionException exception)
    {

    }

    public void OnFacebookDialogDialogRespond(Hashtable response, Hashtable cargo, FacebookDialogException exception)
    {

    }

    public void OnFacebookApiRespond(Hashtable graphObject, Hashtable cargo, FacebookApiException exception)
    {

    }

    /// <summary>
    /// The takeover callbacks only log each stage of the takeover, from the request start to the
    /// request end.
    /// </summary>
    public void OnTakeoverRequestStart(TakeoverEvent takeoverEvent)
    {
        Debug.Log(">>>>>> OnTakeoverRequestStart ++++++++++++");
    }

    public void OnTakeoverLoaded(TakeoverEvent takeoverEvent)
    {
        Debug.Log(">>>>>> OnTakeoverLoaded ++++++++++++");
    }

    public void OnTakeoverDismiss(TakeoverEvent takeoverEvent)
    {
        Debug.Log(">>>>>> OnTakeoverDismiss ++++++++++++");
    }

    public void OnTakeoverFail(TakeoverEvent takeoverEvent, TakeoverException exception)
    {
        Debug.Log(">>>>>> OnTakeoverFail ++++++++++++ ");
    }

    public void OnTakeoveRequestEnd(TakeoverEvent takeoverEvent)
    {
        Debug.Log(">>>>>> OnTakeoveRequestEnd ++++++++++++");
    }
}
