/*
 * Manages the player's social profile row in the Parse UserProfile table from a singleton
 * MonoBehaviour, whose Instance is set in Awake. CheckProfile finds the saved row by object ID and
 * runs a chain of Parse tasks that loads it, writes back the level, tiny ID and last play time,
 * and refreshes friends. CreateUser either gets a tiny ID at once or verifies an invite code
 * first, and then CreateNewParseUser saves a new row. The task continuations only set flags such
 * as endCheckProfile, pendToSwapScene and isNeedSetupChannel, and Update acts on those flags from
 * the frame loop to change scene, copy IDs and set up push. Update also shows the loading overlay
 * while NeedWait is true and estimates server time from the profile's LastPlayTime.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using Parse;
using System.Threading.Tasks;
using Parse.Table;
using Muneris;

public class ParseController : MonoBehaviour
{
	public static ParseController Instance;

	private ParseFriendController parseFriend;
	/// <summary>
	/// Looks up the ParseFriendController component on the Instance object the first time it is
	/// read and caches it, so it needs Awake to have run first.
	/// </summary>
	public ParseFriendController ParseFriend
	{
		get{ 
			if(parseFriend == null)
			{
				parseFriend = Instance.GetComponent<ParseFriendController>();
			}
			return parseFriend;
		}
	}

	private ParseGiftController parseGift;
	/// <summary>
	/// Cached the same way as ParseFriend, from the component on the Instance object.
	/// </summary>
	public ParseGiftController ParseGift
	{
		get{ 
			if(parseGift == null)
			{
				parseGift = Instance.GetComponent<ParseGiftController>();
			}
			return parseGift;
		}
	}
	public UILabel lblLogMessage;
	public string logMessage;
	public Transform loading;
	private GameObject loadingGameObject;
	private bool needWait;
	/// <summary>
	/// While this is true, the Escape key is banned through InputControl, and Update shows the
	/// loading object and runs the dot animation. Setting it false lifts the ban.
	/// </summary>
	public bool NeedWait
	{
		get{return needWait;}
		set
		{
			needWait = value;
			if(needWait)
			{
				InputControl.AddBannedKey(KeyCode.Escape);
			}
			else
			{
				InputControl.RemoveBannedKey(KeyCode.Escape);
			}
		}
	}

	public tinyIDCallback createNewUserCallback;
	public tinyIDCallback invitationCallback;
	
	//Result
	private bool pendToSwapScene;
	/// <summary>
	/// Written by task continuations and read in Update, which acts on it once and then clears it,
	/// so scene changes and ID copies happen in the frame loop.
	/// </summary>
	private bool endCheckProfile;

	private string inviteCode;

	private bool isNewUser = false;
	private bool isCreatingUser = false;
	
	private bool isShowFriends;
	
	private bool isNeedSetupChannel = false;

	//Profile
	ParseObject soicalProfile;
	public ParseObject SoicalProfile
	{
		get{return soicalProfile;}
	}

	ParseObject selectFrdProfile;
	public ParseObject SelectFrdProfile
	{
		get{return selectFrdProfile;}
		set{selectFrdProfile = value;}
	}

	string userParseObjectID;
	
	string gui_friendID;
	string gui_userName;
	string gui_level;
	string gui_tinyID;
	string gui_parseID;
	string gui_troopID;
	string gui_troopExp;
	string gui_userID_retrieve;

	public static void Log(string message)
	{
		Instance.logMessage = "Loading";
	}

	/// <summary>
	/// lastPlayTime caches the profile's LastPlayTime in local time, and lastPlayTimeStamp holds
	/// the realtimeSinceStartup value at which it last changed, so Update can advance server time
	/// by the real seconds that have passed.
	/// </summary>
	static DateTime serverTime;
	static DateTime lastPlayTime;
	static float lastPlayTimeStamp;
	public static DateTime ServerTime
	{
		get{return serverTime;}
	}
	void Awake()
	{
		Instance = this;
	}

	// Use this for initialization
	void Start () 
	{
		isNewUser = true;
		NeedWait = false;
		loadingGameObject = loading.gameObject;
	}

	#region public void Update()
	public void Update()
	{
	if(endCheckProfile)
	{
		if(pendToSwapScene)
		{
				NextScene(isNewUser);
		}

		if(!isNewUser)
		{
			UpdateSoicalProfile();
		}

			endCheckProfile = false;
	}
		
		// Toggles the overlay only when its state differs from NeedWait, so the coroutine starts
		// or stops once per change rather than every frame.
		if(loading.gameObject.activeSelf != NeedWait)
		{
			loading.gameObject.SetActive(NeedWait);
			
			if(NeedWait)
			{
				StartCoroutine("StartLoadingAnimation");
			}
			else
			{
				// Restores the text that the animation kept overwriting.
				logMessage = "Loading";
				this.StopCoroutine("StartLoadingAnimation");
			}
		}
		
		lblLogMessage.text = Instance.logMessage;

		// Example: if LastPlayTime reads 10:00:00 and it changed when realtimeSinceStartup was 50,
		// then at 80 serverTime is 10:00:30. With no profile, the device clock is used instead.
		if(Instance.soicalProfile != null)
		{
			DateTime playTime = Instance.soicalProfile.Get<DateTime>("LastPlayTime").ToLocalTime();
			if(playTime != lastPlayTime)
			{
				lastPlayTime = playTime;
				lastPlayTimeStamp = Time.realtimeSinceStartup;
			}
			serverTime = playTime.AddSeconds(Time.realtimeSinceStartup - lastPlayTimeStamp);
		}
		else
		{
			serverTime = DateTime.Now;
		}
		
		// Push setup runs here, one frame after CheckProfile or the new-profile save requests it,
		// and passes the stored profile object ID.
		if(isNeedSetupChannel)
		{
			isNeedSetupChannel = false;
			SetupPushChannel(userParseObjectID);
		}
	}
	#endregion
	/// <summary>
	/// New users go to the profile creation scene. Other users go to the main menu if they watched
	/// the opening, and to the opening scene otherwise. Clears pendToSwapScene so the swap is not
	/// repeated.
	/// </summary>
	public void NextScene(bool newUser)
	{
		Debug.Log("New User " + newUser + ":" + Manager.SceneManager.CurrentScene);
		if(newUser)
		{
			Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.CreateSocialProfile);
		}
		else if(Manager.UserProfileManager.isWatchedOpening)
		{
			Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.MainMenu);
		}
		else
		{
			Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.OP_Hero1);
		}


		pendToSwapScene = false;
	}


	/// <summary>
	/// Every 0.2 seconds, replaces logMessage with the localized loading text plus 1, 2, 3 or 0
	/// dots in turn, and Update shows it on lblLogMessage. The loop ends once NeedWait is false, or
	/// when Update stops the coroutine by name.
	/// </summary>
	IEnumerator StartLoadingAnimation()
	{
		int start = 0;
		while(NeedWait)
		{
			yield return new WaitForSeconds(0.2f);

			start = (start + 1) %4;

			string text = logMessage;
			string[] textContent = text.Split('\n');
			text = Localization.instance.Get("txt_LoadingNoDot");
			for(int i=0;i<start;i++)
			{
				text += ".";
			}

			logMessage = text;

		}
	}
	
	private void SetupPushChannel(string parseID)
	{
		Debug.Log("unity: Setup Push Channel");
		// On device only, calls the static SetupChannel method of the Java class with the current
		// activity and the profile object ID.
		if(!Application.isEditor) {
			AndroidJavaClass androidPushClass = new AndroidJavaClass("com.pelmevel.unityandroidparse.ParsePushApplication");
			if(androidPushClass != null) {
				androidPushClass.CallStatic("SetupChannel",new object[]{Muneris.ReferenceManager.INSTANCE.CurrentActivity,parseID});
			}
			else {
				Debug.Log("androidPushClass not found");
			}
			Debug.Log("Init push done");
		}
	}
	
	/// <summary>
	/// When offline, only shows the no-internet popup. Otherwise marks the user as new until a row
	/// is found, and works out the stage level from the last level progress so it can be written to
	/// the profile.
	/// </summary>
	public void CheckProfile(bool goNextScene)
	{
		if(!Manager.IsConnectedToInternet())
		{
			Manager.PopupManager.ShowPopup(ConfigGroup.PopupConfig.GetMessageSettingHash("NoInternet"));
		}
		else
		{
		isNewUser = true;
		endCheckProfile = false;

		var lastProgress = Manager.UserProfileManager.GetSelectedProfile().GetLastLevelProgress();
		int stageLevel = ConfigGroup.DungeonConfig.GetStageLevel (lastProgress.Key, lastProgress.Value);

		string parseObjectID = Manager.UserProfileManager.ParseID;
		NeedWait = true;

		try
		{
			gui_userName = Manager.UserProfileManager.SocialUsername;
			userParseObjectID = parseObjectID;
			Log("Retrieving Profile");
			Debug.Log("Retrieving Profile");

			var query = ParseObject.GetQuery(Parse.Table.UserProfile.TABLE_NAME)
				.WhereEqualTo(Parse.Table.UserProfile.FIELD_OBJECT_ID,userParseObjectID);
			// Counts matching rows first. A faulted or cancelled count, or a count of zero, leaves
			// isNewUser true and ends the check at once with NeedWait cleared, so Update goes to
			// profile creation if goNextScene was set.
			query.CountAsync().ContinueWith(t=>
			                                {
				Debug.Log("Completed request "+ t.IsCompleted);
				int count = (t.IsFaulted || t.IsCanceled) ? 0 : t.Result;
				if(!t.IsFaulted && !t.IsCanceled)
				{
					
					if (count > 0)
					{
						Debug.Log("Record Found "+ count);
						
						// The chain reads the first match into soicalProfile and the gui fields,
						// fetches it again, adds an empty friend list if one is missing and saves
						// the level and tiny ID, then copies that save's UpdatedAt into
						// LastPlayTime and saves again.
						query.FirstAsync().ContinueWith<Task<ParseObject>>(s=>
						                                                   {
							soicalProfile = s.Result;
							
							
							gui_parseID = soicalProfile.ObjectId;
							gui_level = soicalProfile.Get<int>(Parse.Table.UserProfile.FIELD_LEVEL).ToString();
							gui_userName = soicalProfile.Get<string>(Parse.Table.UserProfile.FIELD_NAME);
							gui_tinyID = soicalProfile.Get<string>(Parse.Table.UserProfile.FIELD_TINY_ID);
							
							
							Log("Retrieved Profile");
							isNewUser = false;
							
							Debug.Log("**** profile read successful, :"+gui_parseID);
							
							pendToSwapScene = goNextScene;
							
							return query.FirstAsync ();
						}).Unwrap().ContinueWith<Task>(saveTask=>
						                      {
							NeedWait = true;
							
							Log("save id");
							
							if(!Instance.SoicalProfile.ContainsKey(Parse.Table.UserProfile.FIELD_FRIEND_LIST))
							{
								Debug.Log("save empty friend list");
								soicalProfile[Parse.Table.UserProfile.FIELD_FRIEND_LIST] = new List<object>();
							}
							
							soicalProfile[Parse.Table.UserProfile.FIELD_LEVEL] = stageLevel;
							soicalProfile[Parse.Table.UserProfile.FIELD_TINY_ID] = gui_tinyID;
							
							return soicalProfile.SaveAsync();
						}).Unwrap().ContinueWith<Task>(saveTask=>
						                      {
							NeedWait = true;
							
							Log ("update last play time");
							
							// UpdatedAt comes from the previous save, so LastPlayTime holds a
							// server timestamp, which Update uses as the base for ServerTime.
							soicalProfile[Parse.Table.UserProfile.FIELD_LAST_PLAY_TIME] = soicalProfile.UpdatedAt;
							
							return soicalProfile.SaveAsync();
						}).Unwrap().ContinueWith(saveTask=>
						                {
							// endCheckProfile is set only here, so Update changes scene and copies
							// IDs only after both saves have completed.
							endCheckProfile = true;
							
							ParseFriendController.Instance.RefreshFriendList(true);
							
							ParseFriendController.Instance.RetrieveRandomUserBasicProfile(true);
						});
						
					}
					else
					{
						Debug.Log("**** device not found ");
						pendToSwapScene = goNextScene;
						endCheckProfile = true;
						NeedWait = false;
					}
				}
				else
				{
					Debug.Log("**** task not complete ");
					pendToSwapScene = goNextScene;
					endCheckProfile = true;
					NeedWait = false;
				}
			});
		}
		catch(ParseException m)
		{
			Debug.Log("**** Fail to get profile [ParseException] \n"+m.Message);
		}
		catch(Exception e)
		{
			Debug.Log("**** Fail to get profile [Exception] \n"+e.Message);
		}
		
		
		// These run without waiting for the lookup; the push channel itself is set up later by
		// Update.
		isNeedSetupChannel = true;
		ParseGift.CheckGift();
		}
		
	}
	
	#region public void CreateUser(string userName)
	/// <summary>
	/// MunerisController creates the tiny ID and passes the result to CreateNewParseUser.
	/// </summary>
	public void CreateUser(string userName)
	{
		isCreatingUser = true;
		NeedWait = true;
		gui_userName = userName;
		// Create Tiny Id First, return with a callback
		Debug.Log("**** CreateUser "+ userName);
		MunerisController.CreateNewUser(CreateNewParseUser);
	}
	#endregion public void CreateUser(string userName)

	#region public void CreateUser(string userName, string code)
	/// <summary>
	/// Verifies the invite code first. CheckInvitationCallBack then clears the code on failure or
	/// calls the one-argument CreateUser on success.
	/// </summary>
	public void CreateUser(string userName, string code)
	{
		isCreatingUser = true;
		gui_userName = userName;
		inviteCode = code;
		Debug.Log("**** VerifyFriendID "+code);
		
		MunerisController.VerifyFriendID(inviteCode, CheckInvitationCallBack);
		
	}
	#endregion public void CreateUser(string userName, string code)
	
	#region public void RemoveUser()
	/// <summary>
	/// Clears the stored parse ID, username, tiny ID preference and cached profile, resets Muneris
	/// and sets isNewUser to true.
	/// </summary>
	public void RemoveUser()
	{
		isNewUser = true;
		gui_userName = string.Empty;
		Manager.UserProfileManager.ParseID = null;
		Manager.UserProfileManager.SocialUsername = null;
		PlayerPrefs.SetString("TinyId",string.Empty);
		soicalProfile = null;
		MunerisController.Reset();
	}
	#endregion public void RemoveUser()
	
	#region  public void SyncSoicalProfileToParse()
	
	//Update profile with soicalProfile
	public void SyncSoicalProfileToParse()
	{
		soicalProfile.SaveAsync().ContinueWith(t=>
		                                       {
			if(t.IsCompleted)
			{
				Debug.Log("finish update");
			}
		});
	}
	
	/// <summary>
	/// Copies the IDs read by CheckProfile into Muneris and the user profile manager. Update calls
	/// this once per finished check when the user is not new.
	/// </summary>
	public void UpdateSoicalProfile()
	{
		// To handle multiple account on save
		MunerisController.SetTinyID(gui_tinyID);
		Manager.UserProfileManager.ParseID = gui_parseID;
		Manager.UserProfileManager.SocialUsername = gui_userName;
	}
	
	#endregion  public void SyncSoicalProfileToParse()
	
	#region public void CreateNewParseUser()
	
	
	/// <summary>
	/// On failure, only clears NeedWait. On success, builds a row with level 1, a default picture,
	/// an empty friend list, the invite code if one was kept, and the game version.
	/// </summary>
	public void CreateNewParseUser(bool success, string id="")
	{
		NeedWait = false;
		if(!success)
		{
			Debug.Log("Create new parse user not success!");
			return;
		}
		
		Debug.Log("**** create parse userprofile  ["+id+"]" +gui_userName);
		gui_tinyID = id;
		ParseObject newParseUser = new ParseObject(Parse.Table.UserProfile.TABLE_NAME);
		newParseUser[Parse.Table.UserProfile.FIELD_NAME] = gui_userName;
		newParseUser[Parse.Table.UserProfile.FIELD_TINY_ID] = id;
		newParseUser[Parse.Table.UserProfile.FIELD_PROFILE_PIC] = "icon_unknown";
		newParseUser[Parse.Table.UserProfile.FIELD_LEVEL] = 1;
		newParseUser[Parse.Table.UserProfile.FIELD_FRIEND_LIST] = new List<object>();
		
		if(inviteCode != null)
		{
			newParseUser[Parse.Table.UserProfile.FIELD_INIVTE_ID] = inviteCode;
		}

		newParseUser[Parse.Table.UserProfile.FIELD_VERSION] = Manager.Version;

		Manager.UserProfileManager.SocialUsername = gui_userName;
		Instance.isNewUser = false;

		// The object ID exists only after the first save, so the ID and soicalProfile are set in
		// its continuation. A second save follows, then UpdatedAt is copied into LastPlayTime and
		// saved, and finally friends are refreshed.
		newParseUser.SaveAsync().ContinueWith<Task>(t=>
		                                            {
			userParseObjectID = newParseUser.ObjectId;
			Debug.Log("User Created "+newParseUser.ObjectId);
			gui_parseID = userParseObjectID;
			soicalProfile = newParseUser;
			
			// With pendToSwapScene false, Update copies the IDs but does not change scene.
			pendToSwapScene = false;
			isNewUser = false;
			endCheckProfile = true;
			
			isNeedSetupChannel = true;
			
			return newParseUser.SaveAsync();
		}).Unwrap().ContinueWith<Task>(saveTask=>
		                      {
			soicalProfile[Parse.Table.UserProfile.FIELD_LAST_PLAY_TIME] = soicalProfile.UpdatedAt;
			
			return soicalProfile.SaveAsync();
		}).Unwrap().ContinueWith(saveTask=>
		                {
			ParseFriendController.Instance.RefreshFriendList(false);
			
			ParseFriendController.Instance.RetrieveRandomUserBasicProfile(false);
		});
		
		// The callback fires as soon as the save has started, before it finishes.
		if(createNewUserCallback!=null)
		{
			createNewUserCallback(success,id);
		}
	}
	#endregion public void CreateNewParseUser()

	#region public void CheckInvitationCallBack(bool success, string id="")
	/// <summary>
	/// Passes the result to the external invitation callback first, whatever the result is.
	/// </summary>
	public void CheckInvitationCallBack(bool success, string id="")
	{
		//CALLBACK from muneris
		if(invitationCallback!=null)
		{
			invitationCallback(success,id);
		}
		
		if(success)
		{
			Debug.Log("~~~~~~~~~ invitaion code ["+id+"] valid ~~~~~~~~~~");
			Log("invitaion code ["+id+"] valid. ");
		}
		else
		{
			Debug.Log("~~~~~~~~~ invitaion code ["+id+"] Not Found ~~~~~~~~~~");
			Log("No Tiny ID "+id);
			inviteCode = null;
			return;
		}
		CreateUser(gui_userName);
	}
	
	#endregion public void CheckInvitationCallBack(bool success, string id="")
	
}

/// <summary>
/// Pairs a profile row with its list of friend rows, which starts empty.
/// </summary>
public struct UserProfileInfo
{
	public ParseObject parseObject;
	public List<ParseObject> friends;
	public UserProfileInfo(ParseObject _parseObject){
		parseObject = _parseObject;
		friends = new List<ParseObject>();
	}
}
