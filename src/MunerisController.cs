/*
 * Acts as a persistent Unity singleton that receives Muneris SDK callbacks and routes them onward.
 * Tiny ID create and find results go to caller-supplied tinyIDCallback delegates, loaded banner
 * ads are shown or hidden according to a stored flag, and product messages either credit gems and
 * coins or complete a purchase. Awake sets the static Instance, which every static method
 * dereferences, so those methods need Awake to have run first. Create callbacks share the static
 * mCallback delegate, while find callbacks wait in a first-in, first-out queue.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Muneris;
using System;
using Muneris.Takeover;
using Muneris.BannerAd;
using Muneris.TinyId;
using Muneris.VirtualStore;



public class MunerisController : MonoBehaviour, IBannerAdCallback, IMunerisCallback, ITakeoverCallback, ITinyIdCallback, IProductMessageCallback
{
	/// <summary>
	/// Assigned in Awake; calling a static method before then dereferences null and throws.
	/// </summary>
	public static MunerisController Instance = null;
	private string tinyID = string.Empty;
	/// <summary>
	/// Callers are combined with +=, and the delegate is cleared once OnTinyIdCreate answers, so
	/// each pending caller hears one result.
	/// </summary>
	public static tinyIDCallback mCallback;
	// Each pending find has its own callback; the answers come back in the order they were asked.
	private Queue<tinyIDCallback> findCallbacks = new Queue<tinyIDCallback>();
	public string TinyID
	{
		get{ return tinyID;}
	}

	void Awake ()
	{
		Instance = this;
		// Keeps the object, and the callbacks still waiting on it, alive across scene loads.
		DontDestroyOnLoad(this);
	}

	// Use this for initialization
	void Start () 
	{
		if (Application.isEditor) 
		{
			// In the editor, returning before AddCallback means no SDK callback here ever fires,
			// and the saved ID is not restored.
			return;
		}
		Muneris.Muneris.AddCallback(this);

		if(PlayerPrefs.HasKey("TinyId"))
		{
			tinyID = PlayerPrefs.GetString("TinyId");
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		
	}
	public static void SetTinyID(string tinyID)
	{
		Instance.tinyID = tinyID;
		// Stored under the same "TinyId" key that Start reads back.
		PlayerPrefs.SetString("TinyId",Instance.tinyID);
	}
	public static void Reset()
	{
		// Only the in-memory value is cleared; the stored key remains, so the next Start restores
		// the old ID.
		Instance.tinyID = string.Empty;
	}

	public static void CreateNewUser(tinyIDCallback callback)
	{
		// Clearing both the field and the stored key first means the create request starts from an
		// empty ID.
		SetTinyID(string.Empty);

		ParseController.Log("Creating");

		if(Instance.tinyID == string.Empty)
		{
			Debug.Log("~~~~~~~~~ Creating Tiny ID ~~~~~~~~~~");
			Muneris.TinyId.TinyId.Create();
			// The callback joins any already pending ones, so they are all invoked by the next
			// OnTinyIdCreate.
			mCallback += callback;
		}
		else
		{
			Debug.Log("~~~~~~~~~ Creating User With Existing Tiny ID : " + Instance.tinyID);
			if(mCallback == null)
			{
				mCallback += callback;
			}
			mCallback(true,Instance.tinyID);
		}

	}

	public static void VerifyFriendID(string id,tinyIDCallback callback)
	{
		ParseController.Log("Verifying " + id);
		Muneris.TinyId.TinyId.Find(id);
		// Queued so that OnTinyIdFind pairs each result with the request made earliest, which
		// relies on one answer arriving per Find.
		Instance.findCallbacks.Enqueue(callback);
	}

	// ITinyIdCallback callbacks
	
		public void OnTinyIdCreate (string tinyId, Muneris.TinyId.TinyIdException exception)
		{
			if(exception == null)
			{
				
				Instance.tinyID = tinyId;
				Debug.Log("~~~~~~~~~ Got Tiny ID ~~~~~~~~~~ : " + tinyId);
				
				PlayerPrefs.SetString("TinyId",Instance.tinyID);
				if(mCallback != null)
				{
					// The delegate is copied and cleared before it is invoked, so a callback that
					// calls CreateNewUser again adds to a fresh delegate instead of being wiped.
					var local = mCallback;
					mCallback = null;
					local(true,Instance.tinyID);
				}
				else
				{
					Debug.Log("~~~~~~~~~ Call Back is NULL ~~~~~~~~~~ : " + tinyId);
				}
			}
			else
			{
				Debug.Log("Esception when creating tiny ID : " + exception.Message);
				// On failure the pending callers are also released, each receiving false and an
				// empty ID.
				var local = mCallback;
				mCallback = null;
				if(local != null)
				{
					local(false,string.Empty);
				}
			}
		}

		public void OnTinyIdFind (string tinyId, Muneris.TinyId.TinyIdException exception)
		{
			// Dequeues even when an exception arrives, so later results stay matched to their
			// callers; an empty queue yields null.
			var local = findCallbacks.Count > 0 ? findCallbacks.Dequeue() : null;
			if(exception == null)
			{
				Debug.Log("~~~~~~~~~ Got Friend ~~~~~~~~~~ : " + tinyId);
				if(local != null)
				{
					local(true,tinyId);
				}
				else
				{
					Debug.Log("~~~~~~~~~ Call Back is NULL ~~~~~~~~~~ : " + tinyId);
				}
			}
			else
			{
				if(local != null)
				{
					local(false,string.Empty);
				}
				Debug.Log("Exception when finding tiny ID : " + exception.Message);
			}
		}
	
	// ITakeoverCallback callbacks
	
		public void OnTakeoverRequestStart (TakeoverEvent takeoverEvent)
		{
			Debug.Log("Muneris: OnTakeoverRequestStart");
		}
	
		public void OnTakeoverLoaded (TakeoverEvent takeoverEvent)
		{
			Debug.Log("Muneris: OnTakeoverLoaded");
		}
	
		public void OnTakeoverDismiss (TakeoverEvent takeoverEvent)
		{
			Debug.Log("Muneris: OnTakeoverDismiss");
		}
	
		public void OnTakeoverFail (TakeoverEvent takeoverEvent, TakeoverException exception)
		{
			Debug.Log("Muneris: OnTakeoverFail: " + exception.Message);
		}
	
		public void OnTakeoveRequestEnd (TakeoverEvent takeoverEvent)
		{
			Debug.Log("Muneris: OnTakeoveRequestEnd");
		}

	// IBannerAdCallback callbacks
	// to be called when banner ad service is loaded for showing banner
	
		public void OnBannerAdInit (BannerAdEvent bannerAdEvent)
		{
			Debug.Log("Muneris: OnBannerAdInit");
		}

		public void OnBannerAdLoad (BannerAdEvent bannerAdEvent, BannerAdResponse bannerAdResponse)
		{
			Debug.Log("Muneris: OnBannerAdLoad");
			// The previous view is removed, so only the newest banner is kept.
			if(adView != null)
			{
				adView.Remove();
			}
			adView = bannerAdResponse.BannerAdView; // save reference for use later
			// Applies a ShowBanner choice that may have been made before any ad had loaded.
			if(showingBanner)
			{
				adView.Show(Muneris.NativeUIView.UIPosition.TOP_CENTER);
			}
			else
			{
				adView.Hide();
			}

		}

		public void OnBannerAdDismiss (BannerAdEvent bannerAdEvent)
		{
			Debug.Log("Muneris: OnBannerAdDismiss");
		}

		public void OnBannerAdFail (BannerAdEvent bannerAdEvent, BannerAdException e)
		{
			Debug.Log("Muneris: OnBannerAdFail");
		}

		private static BannerAdView adView;
	
		private static bool showingBanner = false;
	
		public static void ShowBanner(bool shouldShow)
		{
			// The choice is recorded even without a view, so a later OnBannerAdLoad honours it.
			showingBanner = shouldShow;

			if (adView != null) {
				if (shouldShow) {
					adView.Show(Muneris.NativeUIView.UIPosition.TOP_CENTER);
				}
				else {
					adView.Hide();
				}
			}
		}

		#region IProductMessageCallback implementation
		public void OnProductMessageReceive (ProductMessage productMessage)
		{
			Debug.Log(">>>> OnProductMessageRecieve >>> ");
			Debug.Log(productMessage.ToString());

			//--- Accumulate items ---

				int totalGms = 0;
				int totalCoins = 0;

				Manager.UserProfileManager.CachedMsg = productMessage.GetText(string.Empty);

				// For sources other than "iap", quantities are summed by product id and other ids
				// are ignored; bundles gems 5, coins 100, gems 3 add 8 to CachedGems and 100 to
				// CachedCoins.
				if(productMessage.Source != "iap")
				{
				foreach (var productPackageBundle in productMessage.ProductPackageBundles) {
							
							Debug.Log("** >>> Bundle: " + productPackageBundle.Product.ProductId + ", " + productPackageBundle.Quantity);
							int quantity = productPackageBundle.Quantity.Value;
							
							if (productPackageBundle.Product.ProductId == "gems") {
							totalGms += quantity;
				}
				else if (productPackageBundle.Product.ProductId == "coins")
				{
					totalCoins += quantity;
				}
				}

				Manager.UserProfileManager.CachedCoins += totalCoins;
				Manager.UserProfileManager.CachedGems += totalGms;

				}

				else if(productMessage.Source == "iap")
				{
					string receiptText = productMessage.GetText(string.Empty);
					// An empty receipt text completes the purchase with a null message.
					if(receiptText == string.Empty)
					{
						Manager.M3Wrapper.onPurchaseSucceeded(productMessage.PackageId, null);
					}
					else
					{
						string localizedString = string.Empty;
						Hashtable cargo = Muneris.Muneris.GetCargo();
						// The && chain checks each level before the next cast, reading
						// cargo["BuyOneGetOneFree_IAPPromo"]["text"][current language]; a missing
						// level falls back to the receipt text.
						if(cargo.ContainsKey("BuyOneGetOneFree_IAPPromo")
						   && ((Hashtable)cargo["BuyOneGetOneFree_IAPPromo"]).ContainsKey("text")
						   && ((Hashtable)((Hashtable)cargo["BuyOneGetOneFree_IAPPromo"])["text"]).ContainsKey(Localization.instance.currentLanguage))
						{
						localizedString = (string)((Hashtable)((Hashtable)cargo["BuyOneGetOneFree_IAPPromo"])["text"])[Localization.instance.currentLanguage];
						}
						else
						{
						localizedString = receiptText;
						}
						Manager.M3Wrapper.onPurchaseSucceeded(productMessage.PackageId,localizedString);
					}
				}
				Debug.Log("green : ");
				
		}
	
	#endregion

}
