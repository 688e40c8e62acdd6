/*
 * Coordinates sign-in, achievement unlocks and the native leaderboard and achievement screens on
 * iOS and Android through a lazily created singleton. On iOS it delegates to GameCenterManager; on
 * Android it activates the Play Games platform and uses Social directly. Unlocks use a single
 * slot: currentPendingAchievement holds the one id awaiting a server answer, further ids wait in
 * queuedPendingAchievements, and OnSubmitAC frees the slot and sends the next queued id or
 * requeues a failed one. After sign-in, LoadUserAchievementsFromServer feeds OnLoadAC, which
 * merges locally stored unlocks with completed server entries and sends those not yet completed.
 */
using UnityEngine;
using GooglePlayGames;
using UnityEngine.SocialPlatforms;
using System.Collections.Generic;
using Parse;

public class GameServicesManager 
{
	//Facebook application id
	public const string FACEBOOK_APP_ID = "YOUR_FACEBOOK_APP_ID";
	private GameServicesManager ()
	{
			// Both collections are created here, so the queue and the rank map exist before any
			// unlock call reaches them.
			previousRanks = new Dictionary<string, int> ();
			queuedPendingAchievements = new List<string> ();
	}

	private static GameServicesManager instance = null;

	private string lastSignedInUserId;

	private string _facebookUserId = null;
	
	public string LastSignedInUserId {

		get{ 
			return lastSignedInUserId;
		}

		set { 
			lastSignedInUserId = value;
		}
	}

	private List<string> unlockedAchievements; 

	private Dictionary<string, int> previousRanks = new Dictionary<string, int> ();

	private bool shouldInitializeGameCenter = false;

	private string currentPendingAchievement;
	private List<string> queuedPendingAchievements;

	private bool shouldShowLeaderboardAfterAuth = false;

     /// <summary>
     /// Holds "0" or "1". Only "0" lets InitializeNativeGameCenter start sign-in, each attempt
     /// there sets "1", and a successful callback sets it back to "0".
     /// </summary>
     private string gameCenterLoginCancelledToken = "0";

	public string GameCenterLoginCancelledToken{
			get {
					return gameCenterLoginCancelledToken;
			}
			set {
					gameCenterLoginCancelledToken = value;
			}
	}

	private string astroLeaderboardAndroid = "YOUR_LEADERBOARD_ID";
	private string astroLeaderboardIOS = "Astro_Boy_Best_Score";
	private string gameUserId;
	public string GameUserId {
		get{ 
			return gameUserId;
		}
		set { 
			gameUserId = value;
		}
	}

	public Dictionary<string, double> GetCurrentUserUnlockedAchievements(){
		string currentSignedInUserID = GetUserIdForAchievements();
		Dictionary<string, double> achivementMap = new Dictionary<string, double>();
		return achivementMap;
	}

	public static GameServicesManager Instance
	{
		get	{ 
			if(instance == null){
				instance = new GameServicesManager ();
			}
			return instance;
		}  
	}

	public bool IsNetworkConnected(){
		if (Application.internetReachability != NetworkReachability.NotReachable) {
			return true;
		}
		return false;
	}
	/// <summary>
	/// Sets shouldInitializeGameCenter, then starts native sign-in only when the network is
	/// reachable. Offline, nothing further happens.
	/// </summary>
	public void Initialize(){

		instance = Instance;
		instance.shouldInitializeGameCenter = true;

		if(IsNetworkConnected()){
				InitializeNativeGameCenter();
		}
	}

	/// <summary>
	/// Example: with the token at "0", it is set to "1" before authenticating, so a second call
	/// made before a successful callback starts no second sign-in. On Android a failed callback
	/// leaves the token at "1".
	/// </summary>
	private void InitializeNativeGameCenter(){

      Debug.Log("gameCenterLoginCancelledToken = " + this.gameCenterLoginCancelledToken);
			if (this.gameCenterLoginCancelledToken.Equals("0")) {

                this.gameCenterLoginCancelledToken = "1";
				if (Application.platform == RuntimePlatform.IPhonePlayer) {
						GameCenterManager.Initialize ();	
				} else if (Application.platform == RuntimePlatform.Android) {
						PlayGamesPlatform.Activate ();


						Social.localUser.Authenticate ((bool success) => {
				
								if (success) {
										this.gameCenterLoginCancelledToken = "0";

										this.lastSignedInUserId = Social.localUser.id;
										Debug.Log ("Login Google Play Services Sucessed");
								} else {
										Debug.Log ("Login Google Play Services Failed");
								}
						});
				}
	   }

	}

	/// <summary>
	/// An id longer than four characters counts as a signed-in user; a null, empty or shorter id
	/// counts as none.
	/// </summary>
	private bool IsLocalUserExists(){
		string localUserId = Social.localUser.id;
		return localUserId != null && !localUserId.Equals (string.Empty) && localUserId.Length > 4;
	}

	/// <summary>
	/// Sends one id at 100 percent. On iOS it goes through GameCenterManager and is skipped when
	/// the cached server data already shows it complete. On Android it is reported directly, with
	/// OnSubmitAC as the callback. Without a signed-in user, the id is queued instead.
	/// </summary>
	private void UnlockAchievementOnServer(string achievementId){

		if (Application.platform == RuntimePlatform.IPhonePlayer) {
				if (IsLocalUserExists() && GameCenterManager.Instance.IsUserAuthenticated()) {
						
						List<KeyValuePair<string, double>> achievementsList = new List<KeyValuePair<string, double>>();
						// An achievement already complete on the server sends nothing, so it is
						// not held in currentPendingAchievement.
						if (!GameCenterManager.Instance.IsAchievementComplete (achievementId)) {
								KeyValuePair<string, double> achievementDetail = new KeyValuePair<string, double>(achievementId, 100.0d);
								achievementsList.Add(achievementDetail);
						}

						if(achievementsList.Count > 0){
								currentPendingAchievement = achievementId;
								GameCenterManager.Instance.AddAchievementsProgress(achievementsList);
						}
				} else {
			   // Queued ids are retried by OnSubmitAC after a later success, or by Start.
			   queuedPendingAchievements.Add (achievementId);
				}
	   } else if (Application.platform == RuntimePlatform.Android) {
			if (IsLocalUserExists () && Social.localUser.authenticated) {
				currentPendingAchievement = achievementId;
				Social.ReportProgress (achievementId, 100.00, OnSubmitAC);
			} else {
				queuedPendingAchievements.Add (achievementId);			
			}

		}

	}

	/// <summary>
	/// Falls back to a fixed placeholder id when no user has signed in or the stored id is blank.
	/// </summary>
	private string GetUserIdForAchievements (){
		if (lastSignedInUserId != null && !lastSignedInUserId.Trim().Equals(string.Empty)) {
				return lastSignedInUserId;
		}
		return "offline_user";
	}

/// <summary>
/// Retries at most one achievement per call: the pending one first, otherwise the head of the
/// queue.
/// </summary>
private void Start ()
{

		if (IsNetworkConnected()) {
				if (currentPendingAchievement != null) {
						string achievement = currentPendingAchievement;
						// The slot is cleared before retrying, so TryUnlockingAchievementOnServer
						// sends the id instead of queuing it behind itself.
						currentPendingAchievement = null;
						TryUnlockingAchievementOnServer (achievement);
				} else if (queuedPendingAchievements.Count > 0) {
						TryUnlockingAchievementOnServer (queuedPendingAchievements [0]);
						queuedPendingAchievements.RemoveAt (0);
				}
		}
}
	/// <summary>
	/// Receives each unlock report result. Success frees the slot and, when online, sends the head
	/// of the queue. Failure puts the pending id back in the queue unless it is already there, then
	/// frees the slot.
	/// </summary>
	public void OnSubmitAC (bool success)
	{
			Debug.Log ("OnSubmitAC: " + success);
			if (success) {
					currentPendingAchievement = null;
					if(IsNetworkConnected() && queuedPendingAchievements.Count > 0){
							Debug.Log("GSM: OnSubmitAC unlocking pending achievement on server " + queuedPendingAchievements[0]);
							UnlockAchievementOnServer(queuedPendingAchievements[0]);
							queuedPendingAchievements.RemoveAt(0);
					}
			} else {
					if (!queuedPendingAchievements.Contains (currentPendingAchievement)) {
							queuedPendingAchievements.Add (currentPendingAchievement);
					}
					currentPendingAchievement = null;
			}
	}

	/// <summary>
	/// Sends now only when online and no other unlock is awaiting an answer. Otherwise the id is
	/// appended to the queue, which can then hold the same id more than once.
	/// </summary>
	public void TryUnlockingAchievementOnServer(string achievementId)
	{
			if(IsNetworkConnected()){
					if (currentPendingAchievement == null) {
							UnlockAchievementOnServer (achievementId);
					} else {
							queuedPendingAchievements.Add (achievementId);
					}
			}else{
					queuedPendingAchievements.Add (achievementId);
			}
	}


	/// <summary>
	/// Example on iOS: local unlocks A and B are mapped to their ItunesID values, and the server
	/// returns A as completed. A goes into achievementMap, so only B is passed on for unlocking.
	/// </summary>
	public void OnLoadAC (IAchievement[] serverAchievements)
	{
			Dictionary<string, double> achievementMap = new Dictionary<string, double> ();
			string currentSignedInUserID = this.lastSignedInUserId;
			AchievementConfiguration achConfig = ConfigGroup.AchConfig;
			// Local unlocks are stored under internal keys and are mapped to each platform's ids
			// through the configured definitions.
			unlockedAchievements = Manager.UserProfileManager.LoadAchievementList ();

			List<string> serverUnlockedAchievements = new List<string>();
			
			// With a null server array nothing is collected, so nothing is sent.
			if (serverAchievements != null) {
		      // for iOS only
                   if (Application.platform == RuntimePlatform.IPhonePlayer)
                   {
                  	// On iOS the local list is added once; only server ids are checked with Contains.
                  	foreach (string achievementId in unlockedAchievements) {
                  			Definition achievementDef = achConfig.GetDefinitionByInternalKey (achievementId);
                  			string attrstr = achievementDef.GetAttributeValue ("ItunesID");
                  			serverUnlockedAchievements.Add(attrstr);
                  	}
                  	for (int counter = 0, len = serverAchievements.Length; counter < len; counter++) {
                  			if (serverAchievements [counter].completed) {
                  					achievementMap.Add (serverAchievements [counter].id, 100.00);

                  					if(!serverUnlockedAchievements.Contains(serverAchievements[counter].id)){
                  							serverUnlockedAchievements.Add(serverAchievements[counter].id);
                  					}

                  			}
                  	}
                 } else if (Application.platform == RuntimePlatform.Android)
                 {
                  	       // On Android the local list is added once, then only completed server entries,
                  	       // and achievementMap stays empty, so every collected id is resent.
                             foreach (string achievementId in unlockedAchievements) {
                                     Definition achievementDef = achConfig.GetDefinitionByInternalKey (achievementId);
                                     string attrstr = achievementDef.GetAttributeValue ("googleID");
                                     serverUnlockedAchievements.Add(attrstr);
                             }
                  	       for (int counter = 0, len = serverAchievements.Length; counter < len; counter++) {

                             if(serverAchievements[counter].completed && !serverUnlockedAchievements.Contains(serverAchievements[counter].id)){
                                     serverUnlockedAchievements.Add(serverAchievements[counter].id);
                             }

                         }
                 
                 }
            }
			
			// Each collected id not marked completed in achievementMap goes through
			// TryUnlockingAchievementOnServer, which sends it or queues it depending on the
			// pending slot.
			if (serverUnlockedAchievements.Count > 0) {

	                 foreach( string achievement in serverUnlockedAchievements){

	         			if (!achievementMap.ContainsKey (achievement)) {
	         					TryUnlockingAchievementOnServer(achievement);
	         			}	
	         		   }
		        }
	  }
		
	
	/// <summary>
	/// Does nothing when offline; otherwise OnLoadAC runs when the load finishes.
	/// </summary>
	public void LoadUserAchievementsFromServer ()
	{
			if (IsNetworkConnected ()) {
					Social.LoadAchievements(OnLoadAC);
			}
	}
	
	/// <summary>
	/// Records the Android sign-in result in the same token and user id fields the iOS path uses,
	/// and loads server achievements on success.
	/// </summary>
	private void OnAuthCallbackAndroid (bool success)
	{

			Debug.Log ("GPG: Got Login Response: " + success);
			if (success) {
	      M3Wrapper.Report("Log In with GPGS");
			  gameCenterLoginCancelledToken = "0";
					lastSignedInUserId = Social.localUser.id;
					LoadUserAchievementsFromServer ();
			   
			} else {
					Debug.Log ("Log in Google Play Service Failed!");
          gameCenterLoginCancelledToken = "1";
			}
	}

	/// <summary>
	/// Acts only when ShowNativeLeaderboard has set the flag, and clears it at once so a repeated
	/// callback does not open the screen again. On success it loads achievements and opens the
	/// platform's leaderboard screen if the user checks pass.
	/// </summary>
	private void ShowLeaderboardAfterAuth(bool success){
			if (!shouldShowLeaderboardAfterAuth) {
					return;
			}

			shouldShowLeaderboardAfterAuth = false;

			if (success) {
				gameCenterLoginCancelledToken = "0";
					lastSignedInUserId = Social.localUser.id;
				LoadUserAchievementsFromServer ();
				
					if (Application.platform == RuntimePlatform.IPhonePlayer && IsLocalUserExists() && GameCenterManager.Instance.IsUserAuthenticated()) {

							// Repeats GameCenterManager's success handling, since this sign-in
							// used a different callback.
							GameCenterManager.Instance.ProcessAuthentication(success);
							GameCenterManager.Instance.ShowLeaderboardUI();
					} else if (Application.platform == RuntimePlatform.Android && IsLocalUserExists() && Social.localUser.authenticated) {

							((PlayGamesPlatform)Social.Active).ShowLeaderboardUI (astroLeaderboardAndroid);
					}

			} else {
          gameCenterLoginCancelledToken = "1";
					System.Console.WriteLine ("Failed to authenticate");
			}
	}


	 /// <summary>
	 /// Same steps as the leaderboard path but without a flag, so every callback it receives acts.
	 /// </summary>
	 private void ShowAchievementsUIAfterAuth (bool success)
	{
			
			if (success) {
			gameCenterLoginCancelledToken = "0";
					lastSignedInUserId = Social.localUser.id;
					Instance.LoadUserAchievementsFromServer ();	

					if (Application.platform == RuntimePlatform.IPhonePlayer && IsLocalUserExists() && GameCenterManager.Instance.IsUserAuthenticated()) {

					GameCenterManager.Instance.ProcessAuthentication(success);
					GameCenterManager.Instance.ShowAchievementUI();
					} else if (Application.platform == RuntimePlatform.Android && IsLocalUserExists() && Social.localUser.authenticated) {
							Social.ShowAchievementsUI ();
					}

			} else {
          gameCenterLoginCancelledToken = "1";
					System.Console.WriteLine ("Failed to authenticate");
			}
	}
	 
	
	/// <summary>
	/// Opens the leaderboard at once when signed in. Otherwise it starts sign-in and leaves the
	/// opening to ShowLeaderboardAfterAuth. On Android the platform is activated before
	/// authenticating.
	/// </summary>
	public void ShowNativeLeaderboard ()
	{
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
					if (IsLocalUserExists() && GameCenterManager.Instance.IsUserAuthenticated()) {
							GameCenterManager.Instance.ShowLeaderboardUI ();
					} else {
							shouldShowLeaderboardAfterAuth = true;
							Social.localUser.Authenticate (ShowLeaderboardAfterAuth);
				}
	   } else if (Application.platform == RuntimePlatform.Android ) {

				 if(IsLocalUserExists() && Social.localUser.authenticated){

					((PlayGamesPlatform)Social.Active).ShowLeaderboardUI (astroLeaderboardAndroid);
				 
				 } else {
					 PlayGamesPlatform.Activate ();
					 shouldShowLeaderboardAfterAuth = true;
					 Social.localUser.Authenticate (ShowLeaderboardAfterAuth);
				}

		}
	}
	
	/// <summary>
	/// Mirrors ShowNativeLeaderboard for the achievements screen, with ShowAchievementsUIAfterAuth
	/// as the sign-in callback.
	/// </summary>
	public void ShowNativeAchievements ()
	{
			if (Application.platform == RuntimePlatform.IPhonePlayer) {
					if (IsLocalUserExists() && GameCenterManager.Instance.IsUserAuthenticated()) {
							GameCenterManager.Instance.ShowAchievementUI ();
					} else {
							Social.localUser.Authenticate (ShowAchievementsUIAfterAuth);
			   }
	        } else if (Application.platform == RuntimePlatform.Android) {
			 if (IsLocalUserExists() && Social.localUser.authenticated) {
					Debug.Log("already login");
					Social.ShowAchievementsUI ();
				} else {
					Debug.Log("Login Google plus");
					PlayGamesPlatform.Activate ();
					Social.localUser.Authenticate (ShowAchievementsUIAfterAuth);

			}
	    }
	}

	/// <summary>
	/// Returns the store page for the running platform, and an empty string on any other platform.
	/// </summary>
	public string GetAppUrl(){
		
		if (Application.platform == RuntimePlatform.IPhonePlayer) {
			return "http://itunes.com/apps/890726100";
		} else if (Application.platform == RuntimePlatform.Android) {
			return "https://play.google.com/store/apps/details?id=com.pelmevel.amazon.astroboydefense";
		}

		return string.Empty;
	}	
}
