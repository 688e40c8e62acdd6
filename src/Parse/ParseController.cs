/*
 * Drives a Unity IMGUI demo that keeps a player profile in Parse, with friends, troops, random
 * profile browsing and gifts. Start restores a saved profile from PlayerPrefs. OnGUI draws four
 * windows whose buttons start Parse tasks or MunerisController ID checks. Their callbacks store
 * results in fields that the next OnGUI pass draws. NeedWait hides every window while a request
 * runs, and continuations hand log text and follow-up work (push channel setup, gift push) to
 * Update through pendingLogMessage and flags.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;

namespace Parse {
	/// <summary>
	/// This class represents a basic settings of Parse integration with Muneris.
	/// 		Include user profile, in-game friend, trooper, and send message
	/// </summary>
	public class ParseController : MonoBehaviour {

		/// <summary>
		/// Set in Awake; the static Log and other callers reach the live component through it, so
		/// Log needs Awake to have run.
		/// </summary>
		public static ParseController Instance;

		/// <summary>
		/// GUI reference to display the event logging
		/// </summary>
		public GUIText waitLabel;
		/// <summary>
		/// Shows the latest message handed to Log; only Update writes it.
		/// </summary>
		public GUIText logMessage;

		/// <summary>
		/// A state to make the application wait / resume a response from Parse
		/// </summary>
		private bool needWait = false;
		/// <summary>
		/// Latest text from Log. Update swaps it to null each frame, so only the newest message set
		/// between two frames reaches logMessage.
		/// </summary>
		private string pendingLogMessage;
		public bool NeedWait {
			get { return needWait; }
			set {
				// Update shows or hides the wait label from this flag on the main thread.
				needWait = value;
			}
		}

		/// <summary>
		/// A GUI flag to decide whether to show a new user creation
		/// </summary>
		private bool isNewUser = false;
		/// <summary>
		/// A GUI flag to decide whether to show a friend list
		/// </summary>
		private bool isShowFriends = false;
		/// <summary>
		/// Set when a gift save finishes; Update then starts SendRestGift and clears it.
		/// </summary>
		private bool isNeedSendGiftPush = false;
		/// <summary>
		/// Keeps CheckGift from starting a second gift query while one is pending; cleared in the
		/// query continuation.
		/// </summary>
		private bool isCheckingNewMessage = false;
		/// <summary>
		/// Set after a profile is loaded or created; Update consumes it and calls SetupPushChannel
		/// with userParseObjectID.
		/// </summary>
		private bool isNeedSetupChannel = false;

		/// <summary>
		/// name of the document created in Parse
		/// </summary>
		private ParseObject userProfile;
		/// <summary>
		/// Object ID of the UserProfile row, also stored in PlayerPrefs under ParseID and used as
		/// the push channel name.
		/// </summary>
		private string userParseObjectID;

		/// <summary>
		/// A temporary variables for user input
		/// </summary>
		private string gui_friendID = "";
		private string gui_userName = "";
		private string gui_level = "";
		private string gui_troopID = "";
		private string gui_troopExp = "";
		private string gui_userID_retrieve = "";

		/// <summary>
		/// temporary variable to store friend object
		/// </summary>
		private List<ParseObject> friendObjectList;
		/// <summary>
		/// Filled by RetrieveTroopsInfo and drawn by GUITroopWindow.
		/// </summary>
		private List<TroopInfo> retrievedTroopInfoList;
		/// <summary>
		/// Filled by InitRetrieveUserProfiles from several continuations, hence the lock around
		/// each Add.
		/// </summary>
		private List<UserProfileInfo> retrievedUserInfoList;
		/// <summary>
		/// Both the number of random profiles picked and the user count at or below which all
		/// profiles are fetched instead.
		/// </summary>
		public readonly int RANDOM_USER_COUNT = 5;
		/// <summary>
		/// Gift rows addressed to this user's TinyID, replaced whole by each CheckGift.
		/// </summary>
		private List<ParseObject> giftObjectList;

		private Vector2 friendListScrollPos = Vector2.zero;
		private Vector2 troopListScrollPos = Vector2.zero;
		private Vector2 profileListScrollPos = Vector2.zero;
		/// <summary>
		/// Set by SendGift and read by SendRestGift for the push alert and target channel.
		/// </summary>
		private Gift currentGift;

		private void Awake () {
			Instance = this;
		}
	
		void Start () {
			gui_userName = string.Empty;
			gui_level = string.Empty;
			gui_friendID = string.Empty;
			gui_troopID = gui_troopExp = gui_userID_retrieve = string.Empty;
			retrievedTroopInfoList = new List<TroopInfo>();
			retrievedUserInfoList = new List<UserProfileInfo>();
			giftObjectList = new List<ParseObject>();

			troopListScrollPos = profileListScrollPos = friendListScrollPos = Vector2.zero;
			// The create form stays shown until a saved profile is fetched.
			isNewUser = true;

			// A stored ParseID means a profile was created earlier. isNewUser only turns false if
			// the fetch succeeds, so a failed fetch leaves the create form.
			if(PlayerPrefs.HasKey("ParseID")){
				gui_userName = PlayerPrefs.GetString("UserName");
				userParseObjectID = PlayerPrefs.GetString("ParseID");

				NeedWait = true;
				ParseController.Log("Retrieving Profile");
				var query = ParseObject.GetQuery("UserProfile");
				query.GetAsync(userParseObjectID).ContinueWith(t => {
					if(t.IsFaulted || t.IsCanceled){
						NeedWait = false;
						ParseController.Log("Retrieve Profile Failed");
						return;
					}
					userProfile = t.Result;
					gui_level = userProfile.Get<int>("Level").ToString();
					NeedWait = false;
					ParseController.Log("Retrieved Profile");
					isNewUser = false;
				});
				// These run right after the fetch starts, without waiting for it, so channel setup
				// and gift checking happen even when the fetch fails.
				isNeedSetupChannel = true;
				CheckGift();
			}
		}

		void Update(){
			waitLabel.enabled = needWait;
			// Interlocked.Exchange reads and clears the pending text in one step, so a message set
			// by a continuation between a read and a clear is not lost.
			string pendingMessage = System.Threading.Interlocked.Exchange(ref pendingLogMessage, null);
			if(pendingMessage != null){
				logMessage.text = pendingMessage;
			}
			// The push coroutine is started here in the frame loop rather than inside the save
			// continuation that set the flag.
			if(isNeedSendGiftPush){
				StartCoroutine("SendRestGift");
				isNeedSendGiftPush = false;
			}
			if(isNeedSetupChannel){
				// The flag is cleared before the call, so an exception in SetupPushChannel does
				// not repeat the call every frame.
				isNeedSetupChannel = false;
				SetupPushChannel(userParseObjectID);
			}
		}

		void OnApplicationPause(bool paused){
			if(!paused){
				// Re-checks gifts whenever the app resumes, since gifts may have been sent while
				// it was paused.
				CheckGift();
			}
		}

		/// <summary>
		/// Placed some GUIs for demostration
		/// </summary>
		void OnGUI(){
			// All four windows disappear while a request is pending, which also blocks new button
			// presses.
			if(needWait){
				return;
			}

			// Windows sit side by side. Three are 20% wide starting at 0%, 22% and 44% of the
			// screen width, and the retrieve window is 34% wide from 66%. All are 90% tall.
			GUI.Window(0, new Rect(0, 0, Screen.width * 0.2f, Screen.height * 0.9f), GUIUserProfileWindow, "User Profile");
			GUI.Window(1, new Rect(Screen.width * 0.22f, 0, Screen.width * 0.2f, Screen.height * 0.9f), GUIFriendWindow, "Friend");
			GUI.Window(2, new Rect(Screen.width * 0.44f, 0, Screen.width * 0.2f, Screen.height * 0.9f), GUITroopWindow, "Troops");
			GUI.Window(3, new Rect(Screen.width * 0.66f, 0, Screen.width * 0.34f, Screen.height * 0.9f), GUIRetrieveWindow, "Retrieves");
		}

		/// <summary>
		/// GUI for create/update user profile
		/// </summary>
		/// <param name="id">Identifier.</param>
		void GUIUserProfileWindow(int id){
			GUILayout.Label("Create User");
			GUILayout.Label("User Name: ");
			if(isNewUser){
				gui_userName = GUILayout.TextField(gui_userName);
			}else{
				GUILayout.Label(gui_userName);
			}
			// Creation first asks MunerisController for a new user ID; CreateNewParseUser receives
			// it and writes the Parse profile.
			if(isNewUser && GUILayout.Button("Create", GUILayout.Height(40))){
				if(gui_userName == string.Empty){
					Debug.LogError("No User Name!");
					return;
				}
				NeedWait = true;
				MunerisController.CreateNewUser(new tinyIDCallback(CreateNewParseUser));
			}
			GUILayout.Label("TinyID: " + MunerisController.Instance.TinyID);
			if(!isNewUser){
				GUILayout.Label("----");
				GUILayout.Label("Level");
				gui_level = GUILayout.TextField(gui_level);
				int i = -1;
				if(GUILayout.Button("Update Level", GUILayout.Height(40))){
					// Non-numeric input is ignored. A parsed value is written back, so text such
					// as 007 is shown as 7.
					if(int.TryParse(gui_level, out i)){
						gui_level = i.ToString();
						UpdateUserLevel(i);
					}
				}
				GUILayout.Label("----");
				GUILayout.Space(20);
				// Forgets the local user by clearing the stored name and ID keys and resetting
				// MunerisController; the UserProfile row in Parse is left as is.
				if(GUILayout.Button("!!!Remove Current User!!!")){
					isNewUser = true;
					gui_userName = string.Empty;
					gui_level = string.Empty;
					PlayerPrefs.SetString("UserName",string.Empty);
					PlayerPrefs.DeleteKey("ParseID");
					PlayerPrefs.SetString("TinyId",string.Empty);
					userProfile = null;
					MunerisController.Reset();
				}
				GUILayout.Label("Gift");
				if(GUILayout.Button("Check Gift")){
					CheckGift();
				}
				// Each gift advances one step per click. Unread gifts show UNREAD, read but
				// unclaimed ones show CLAIM, and claimed ones show nothing. UpdateGift saves the
				// change and re-runs CheckGift to refresh this list.
				foreach(ParseObject o in giftObjectList){
					if(!o.Get<bool>("Read")){
						if(GUILayout.Button("UNREAD")){
							o["Read"] = true;
							UpdateGift(o);
						}
					}else if(!o.Get<bool>("Claimed")){
						if(GUILayout.Button("CLAIM")){
							o["Claimed"] = true;
							UpdateGift(o);
						}
					}
				}
			}
		}

		/// <summary>
		/// GUI for friend adding/displaying
		/// </summary>
		/// <param name="id">Identifier.</param>
		void GUIFriendWindow(int id){
			// Friend features need a loaded profile.
			if(isNewUser){
				return;
			}
			GUILayout.Label("Enter Friend ID");
			gui_friendID = GUILayout.TextField(gui_friendID);
			// Both buttons verify the ID with MunerisController. They differ only in the callback,
			// which either reports the result or adds the friend.
			if(GUILayout.Button("Verify friend id", GUILayout.Height(40)) && gui_friendID != string.Empty){
				NeedWait = true;
				MunerisController.VerifyFriendID(gui_friendID, new tinyIDCallback(VerfyFriend));
			}
			GUILayout.Space(10);
			if(GUILayout.Button("Add friend", GUILayout.Height(40)) && gui_friendID != string.Empty){
				NeedWait = true;
				MunerisController.VerifyFriendID(gui_friendID, new tinyIDCallback(AddFriend));
			}
			// Each press toggles the list; turning it on reloads friendObjectList from Parse.
			if(GUILayout.Button("Show friends", GUILayout.Height(40))){
				isShowFriends = !isShowFriends;
				if(isShowFriends){
					InitFriendList();
				}
			}
			// friendObjectList stays null until the first load finishes, so nothing is drawn until
			// then.
			if(isShowFriends && friendObjectList != null){
				friendListScrollPos = GUILayout.BeginScrollView(friendListScrollPos, false, true);
				foreach(ParseObject o in friendObjectList){
					GUILayout.BeginHorizontal(GUILayout.Height(30));
					GUILayout.Label("id: " + o.Get<string>("ID") + "\nname: " + o.Get<string>("Name"));
					if(GUILayout.Button("X", GUILayout.Width(30))){
						DeleteFriend(o.Get<string>("ID"));
					}
					GUILayout.EndHorizontal();
					if(GUILayout.Button("Send Gift")){
						// The friend's objectId is passed as the push channel, the same value each
						// device registers for itself in SetupPushChannel.
						SendGift(MunerisController.Instance.TinyID, gui_userName, o.Get<string>("ID"), o.ObjectId);
					}
				}
				GUILayout.EndScrollView();
			}
		}

		/// <summary>
		/// GUI for Troop adding/displaying
		/// </summary>
		/// <param name="id">Identifier.</param>
		void GUITroopWindow(int id){
			if(isNewUser){
				return;
			}

			GUILayout.Label("Unit ID:");
			gui_troopID = GUILayout.TextField(gui_troopID);
			GUILayout.Label("Exp");
			gui_troopExp = GUILayout.TextField(gui_troopExp);
			int i = -1;
			// Add Troop needs a non-empty unit ID and an integer Exp; otherwise the press does
			// nothing.
			if(GUILayout.Button("Add Troop", GUILayout.Height(40)) && gui_troopID != string.Empty && int.TryParse(gui_troopExp, out i)){
				AddTroop(gui_troopID, i);
			}

			GUILayout.Label("User ID");
			gui_userID_retrieve = GUILayout.TextField(gui_userID_retrieve);
			if(GUILayout.Button("Retrieve Troop", GUILayout.Height(40))){
				NeedWait = true;
				// The typed ID is verified first. RetrieveTroopsInfo runs with the result and
				// clears the wait flag itself.
				MunerisController.VerifyFriendID(gui_userID_retrieve, new tinyIDCallback(RetrieveTroopsInfo));
			}
			GUILayout.Label("Retrieved Troop");
			troopListScrollPos = GUILayout.BeginScrollView(troopListScrollPos, false, true);
			// These text fields only display values; edits to them are not stored.
			foreach(TroopInfo t in retrievedTroopInfoList){
				GUILayout.Label("Unit ID:");
				GUILayout.TextField(t.UnitID);
				GUILayout.Label("Exp");
				GUILayout.TextField(t.Exp.ToString());
				
			}
			GUILayout.EndScrollView();
		}

		/// <summary>
		/// GUI for retrieving random user profiles
		/// </summary>
		/// <param name="id">Identifier.</param>
		void GUIRetrieveWindow(int id){
			if(GUILayout.Button("Retrieve Random\n User", GUILayout.Height(40))){
				RetrieveRandomUserBasicProfile();
			}
			if(GUILayout.Button("Retrieve Random\n User + Friend", GUILayout.Height(40))){
				RetrieveFriendNRandomUserListBasicProfile();
			}
			if(!needWait){
				profileListScrollPos = GUILayout.BeginScrollView(profileListScrollPos, false, true);
				foreach(UserProfileInfo u in retrievedUserInfoList){
					GUILayout.Label("User: " + u.parseObject.Get<string>("ID"));
					foreach(ParseObject f in u.friends){
						GUILayout.Label("   Friend: " + f.Get<string>("Name"));
					}
				}
				GUILayout.EndScrollView();
			}
		}
		#region Public Methods

		public static void Log(string message){
			// Only stores the text. Update copies it to logMessage on the next frame, so
			// continuations can call this without touching the GUIText.
			Instance.pendingLogMessage = message;
		}

		/// <summary>
		/// callback from successfully created the User in Muneris. Then it creates the User profile in Parse
		/// </summary>
		/// <param name="success">If set to <c>true</c> success.</param>
		/// <param name="id">Identifier.</param>
		public void CreateNewParseUser(bool success, string id = ""){
			// Cleared first, so a failed MunerisController call leaves the create form usable.
			NeedWait = false;
			if(!success){
				return;
			}
			ParseObject newParseUser = new ParseObject("UserProfile");
			newParseUser["Name"] = gui_userName;
			newParseUser["ID"] = id;
			newParseUser["ProfilePic"] = "profile1";
			newParseUser["Level"] = 0;
			newParseUser["Version"] = "1.0.0";
			PlayerPrefs.SetString("UserName",gui_userName);
			// The form switches to the profile view before the save finishes, but the windows stay
			// hidden by NeedWait until the save continuation clears it.
			Instance.isNewUser = false;
			NeedWait = true;
			// After the save, the objectId assigned by Parse is stored in PlayerPrefs, which Start
			// checks on the next launch, and channel setup is requested for it.
			newParseUser.SaveAsync().ContinueWith(t => {
				userProfile = newParseUser;
				NeedWait = false;
				userParseObjectID = newParseUser.ObjectId;
				PlayerPrefs.SetString("ParseID",userParseObjectID);
				Debug.Log("devtest: User Created " + newParseUser.ObjectId);
				Log("User Created " + newParseUser.ObjectId);
				isNeedSetupChannel = true;
			});
		}

		/// <summary>
		/// Verfies if the input friend id matches an exisitng user in Muneris
		/// </summary>
		/// <param name="success">If set to <c>true</c> success.</param>
		/// <param name="id">Identifier.</param>
		public void VerfyFriend(bool success, string id = ""){
			NeedWait = false;
			if(success){
				Log("Found Tiny ID " + id);
			}else{
				Log("No Tiny ID " + id);
			}
		}

		/// <summary>
		/// Verfies that (1) the friend id exist in Muneris (2) the friend id have not already been added
		/// 		Then added the friend list
		/// </summary>
		/// <param name="success">If set to <c>true</c> success.</param>
		/// <param name="id">Identifier.</param>
		public void AddFriend(bool success, string id = ""){
			NeedWait = false;
			if(!success){
				Log("No Tiny ID " + id);
				return;
			}
			List<object> friendList;
			// Without a FriendList yet, a new one-entry list is created. The own-ID check comes
			// first, so a user cannot list themselves.
			if(!userProfile.ContainsKey("FriendList")){
				if(id == MunerisController.Instance.TinyID){
					Log("This " + id + " is you");
					return;
				}
				friendList = new List<object>();
				friendList.Add(id);
				SyncFriendList(friendList);
				return;
			}
			friendList = userProfile.Get<List<object>>("FriendList");
			// Duplicate IDs are rejected, so the list holds each friend once.
			if(friendList.Contains(id)){
				Log("Friend " + id + " already in friend list");
				return;
			}
			if(id == MunerisController.Instance.TinyID){
				Log("This " + id + " is you");
				return;
			}
			// The list read from the profile is changed in place and then written back by
			// SyncFriendList.
			friendList.Add(id);
			SyncFriendList(friendList);
		}

		/// <summary>
		/// Update the User Level
		/// </summary>
		/// <param name="level">Level.</param>
		public void UpdateUserLevel(int level){
			// Changes the field locally and saves the whole profile. The continuation runs once
			// the save task completes, succeeded or not, and clears the wait flag.
			userProfile["Level"] = level;
			NeedWait = true;
			userProfile.SaveAsync().ContinueWith(t =>{
				Debug.Log("devtest: Updated Level " + userProfile["Level"]);
				Log("Updated Level " + userProfile["Level"]);
				NeedWait = false;
			});
		}

		#endregion

		#region Friend List Methods

		/// <summary>
		/// Replaces the profile's FriendList field with the given list and saves. Only DeleteFriend
		/// passes true, so a removal refreshes the shown friends and an add does not.
		/// </summary>
		void SyncFriendList(List<object> friendList, bool isNeedUpdateFriendList = false){
			userProfile["FriendList"] = friendList;
			NeedWait = true;
			userProfile.SaveAsync().ContinueWith(t =>{
				NeedWait = false;
				Log("Friend Added");
				if(isNeedUpdateFriendList){
					InitFriendList();
				}
			});
		}

		void InitFriendList(){
			// With no FriendList key there is nothing to query, so an empty list is shown.
			if(!userProfile.ContainsKey("FriendList")){
				friendObjectList = new List<ParseObject>();
				return;
			}
			List<object> friendIDList = userProfile.Get<List<object>>("FriendList");
			NeedWait = true;
			Log("Updating Friend List");
			// Matches every UserProfile whose ID is one of the stored friend IDs.
			var profileQuery = ParseObject.GetQuery("UserProfile").WhereContainedIn("ID", friendIDList);
			profileQuery.FindAsync().ContinueWith(t => {
				Log("Updated Friend List");
				friendObjectList = new List<ParseObject>(profileQuery.FindAsync().Result);
				NeedWait = false;
			});
		}

		private void DeleteFriend(string friendID){
			List<object> friendIDList = userProfile.Get<List<object>>("FriendList");
			// Saves only when the ID was in the list; removing an absent ID does nothing.
			if(friendIDList.Remove(friendID)){
				SyncFriendList(friendIDList, true);
			}
		}
		#endregion


		#region Trooper Methods
		private void AddTroop(string unitID, int exp){
			var relation = userProfile.GetRelation<ParseObject>("Troops");
			var newTroop = new ParseObject("Troop"){
				{"UnitID", unitID},
				{"Exp", exp}
			};
			NeedWait = true;
			Log("Checking Troop");
			// A profile without a Troops key has no related troops yet, so the new troop is saved
			// without the lookups.
			if(!userProfile.ContainsKey("Troops")){
				SaveTroop(relation, newTroop);
				return;
			}
			// Looks for a related troop with the same unit ID; a match gets its Exp overwritten
			// instead of a new row being made.
			relation.Query.WhereEqualTo("UnitID", unitID).FindAsync().ContinueWith(d => {
				var troopInfo = new List<ParseObject>(relation.Query.WhereEqualTo("UnitID", unitID).FindAsync().Result);
				if(troopInfo.Count == 0){
					relation.Query.CountAsync().ContinueWith(t => {
						// At most three troops per profile. If three or more are already related,
						// the new one is refused. Example: with A, B and C stored, adding D counts
						// 3, so D is not saved.
						if(relation.Query.CountAsync().Result >= 3){
							NeedWait = false;
							Log("Troop exceeds Maximum");
							return;
						}
						SaveTroop(relation, newTroop);
					});
				}else{
					// Each matching row is saved separately, and each save clears the wait flag
					// when it completes.
					foreach(ParseObject o in troopInfo){
						o["Exp"] = exp;
						UpdateTroop(o);
					}
				}
			});
		}

		private void SaveTroop(ParseRelation<ParseObject> relation, ParseObject troop){
			Log("Saving Troop");
			// Order matters. The troop is saved first so it exists in Parse before it is added to
			// the relation, and the later profile save stores the relation change.
			troop.SaveAsync().ContinueWith (s => {
				Log("Adding Troop to Relation");
				relation.Add(troop);
				userProfile.SaveAsync().ContinueWith(l =>{
					NeedWait = false;
					Log("Added Troop");
				});
			});
		}

		private void UpdateTroop(ParseObject troop){
			Log("Updating Troop");
			troop.SaveAsync().ContinueWith (s => {
				Log("Updated Troop to Relation");
				NeedWait = false;
			});
		}
		#endregion

		#region Retrieve User Methods
		private void RetrieveRandomUserBasicProfile(){
			InitRetrieveUserProfiles(false);
		}

		private void RetrieveFriendNRandomUserListBasicProfile(){
			InitRetrieveUserProfiles(true);
		}

		private void RetrieveTroopsInfo(bool success, string id = ""){
			if(!success){
				NeedWait = false;
				Log("No such user");
				return;
			}
			// Finds the first profile with the given ID, then lists the troops in its Troops
			// relation.
			var profileQuery = ParseObject.GetQuery("UserProfile").WhereEqualTo("ID", id);
			Log("Retrieving Troops Info");
			profileQuery.FirstAsync().ContinueWith(t => {
				Log("Retrieved Troop Info");
				var troopRelation = profileQuery.FirstAsync().Result.GetRelation<ParseObject>("Troops");
				troopRelation.Query.FindAsync().ContinueWith(s => {
					// The list is replaced, not appended to, and the scroll position is reset, so
					// a new lookup starts at the top.
					retrievedTroopInfoList = new List<TroopInfo>();
					troopListScrollPos = Vector2.zero;
					foreach(ParseObject o in troopRelation.Query.FindAsync().Result){
						retrievedTroopInfoList.Add(new TroopInfo(o.Get<string>("UnitID"), o.Get<int>("Exp")));
					}
				});
				// This runs once the profile lookup finishes, before the troop query returns, so
				// the troop list can fill in after the windows reappear.
				NeedWait = false;

			});
		}

		/// <summary>
		/// Gets the random index of retrieving user
		/// </summary>
		/// <returns>random user index stack</returns>
		/// <param name="recordCount">total number of record in parse</param> 
		/// <param name="ranRecordCount">number of record we want to display</param>
		private Stack<int> GetRandomUserIndexStack(int recordCount, int ranRecordCount){
			// Splits the record range into ranRecordCount slices of width rangeGap and draws one
			// index per slice, each above the previous one, so the indices are distinct and
			// increasing. Example: 12 records and 5 picks give rangeGap 2.4. The first draw is
			// from [0, 2.4), the second from [previous lower bound, 4.8), and so on up to 12.
			float rangeGap = ((float)recordCount / (float)ranRecordCount);
			float lowerRange = 0;
			float upperRange = rangeGap;
			int previousRan = -1;
			Stack<int> users = new Stack<int>();
			for(int i = 0; i < ranRecordCount; i++){
				float ran;
				// A new generator seeded from the current tick count is made for every draw.
				var rndR = new System.Random((int)System.DateTime.Now.Ticks); 
				ran = (float)rndR.NextDouble() * (upperRange - lowerRange) + lowerRange;
				// When the draw floors to the previous index, the index is bumped by one and
				// becomes the next lower bound; otherwise the next draw starts from the raw value.
				// Example: previous index 3 and draw 3.6 give index 4 and next lower bound 4.
				if(previousRan >= 0 && previousRan == Mathf.FloorToInt(ran)){
					previousRan += 1;
					lowerRange = previousRan;
				}else{
					previousRan = Mathf.FloorToInt(ran);
					lowerRange = ran;
				}
				// Indices are pushed in increasing order, so Pop returns the largest first.
				users.Push(previousRan);
				upperRange = upperRange + rangeGap;
			}
			return users;
		}

		/// <summary>
		/// Retrieve the random user data and put it in retrievedUserInfoList
		/// </summary>
		/// <param name="needFriedns">If set to <c>true</c> need friedns.</param>
		private void InitRetrieveUserProfiles(bool needFriedns){
			//Set up profile query and friend query
			var profileQuery = ParseObject.GetQuery("UserProfile");
			NeedWait = true;
			Log("Counting Users");
			profileQuery.CountAsync().ContinueWith(t => {
				int userCount = profileQuery.CountAsync().Result;
				//If dataCount is smaller than the request amount, just get all user profiles
				if(userCount <= RANDOM_USER_COUNT){
					Log("Retrieving All User");
					retrievedUserInfoList = new List<UserProfileInfo>();
					profileQuery.FindAsync().ContinueWith(s =>{
						foreach(ParseObject o in profileQuery.FindAsync().Result){
							UserProfileInfo retrievedUser = new UserProfileInfo(o);
							// With friends requested, a profile is only added after its friend
							// query finishes. Profiles without a FriendList are added at once with
							// no friends fetched.
							if(needFriedns && retrievedUser.parseObject.ContainsKey("FriendList")){
								var friendQuery = ParseObject.GetQuery("UserProfile").WhereContainedIn("ID", retrievedUser.parseObject.Get<List<object>>("FriendList"));
								friendQuery.FindAsync().ContinueWith(d =>{
									retrievedUser.friends = new List<ParseObject>(friendQuery.FindAsync().Result);
									// The lock serialises Add and the count check across
									// continuations that can finish in any order.
									lock(retrievedUserInfoList){
										retrievedUserInfoList.Add(retrievedUser);
										// Completion is counted by list size. The wait flag clears
										// when every counted profile has been added, whether
										// directly or after its friend query.
										if(retrievedUserInfoList.Count == userCount){
											Log("Retrieved Users");
											NeedWait = false;
										}
									}
								});
							}else{
								lock(retrievedUserInfoList){
									retrievedUserInfoList.Add(retrievedUser);
									if(retrievedUserInfoList.Count == userCount){
										Log("Retrieved Users");
										NeedWait = false;
									}
								}
							}
						}
						Debug.Log("Complete");
					});
					return;
				}
				Log("Retrieving Random User");
				//Get randomized user stack
				Stack<int> profileIndexStack = GetRandomUserIndexStack(userCount, RANDOM_USER_COUNT);
				retrievedUserInfoList = new List<UserProfileInfo>();
				//Get user info / friend info with random user index
				while(profileIndexStack.Count != 0){
					// nextUser is declared inside the loop, so each continuation captures its own
					// index.
					int nextUser = profileIndexStack.Pop();
					profileQuery.Skip(nextUser).FirstAsync().ContinueWith(s => {
						UserProfileInfo retrievedUser = new UserProfileInfo(profileQuery.Skip(nextUser).FirstAsync().Result);
						if(needFriedns && retrievedUser.parseObject.ContainsKey("FriendList")){
							var friendQuery = ParseObject.GetQuery("UserProfile").WhereContainedIn("ID", retrievedUser.parseObject.Get<List<object>>("FriendList"));
							friendQuery.FindAsync().ContinueWith(d =>{
								retrievedUser.friends = new List<ParseObject>(friendQuery.FindAsync().Result);
								lock(retrievedUserInfoList){
									retrievedUserInfoList.Add(retrievedUser);
									// Completion here compares with RANDOM_USER_COUNT, the number
									// of indices drawn.
									if(retrievedUserInfoList.Count == RANDOM_USER_COUNT){
										Debug.Log("devtest: complete retrieve user");
										NeedWait = false;
										Log("Retrieved Users");
									}
								}
							});
						}else{
							lock(retrievedUserInfoList){
								retrievedUserInfoList.Add(retrievedUser);
								if(retrievedUserInfoList.Count == RANDOM_USER_COUNT){
									Debug.Log("devtest: complete retrieve user");
									NeedWait = false;
									Log("Retrieved Users");
								}
							}
						}
					});
				}
			});
		}
		#endregion

		#region Gift Methods
		IEnumerator SendRestGift(){
			SimpleJSON.JSONNode jj = new SimpleJSON.JSONNode();
			jj = SimpleJSON.JSONNode.Parse("{}");
			// Builds a body with data.alert and a one-entry channels array holding the receiver's
			// profile objectId, so the push targets that profile's channel.
			jj["data"]["alert"] = currentGift.senderName + " send a gift to you ";
			jj["channels"][0] = currentGift.receiverObjectID;
			Debug.Log(jj.ToString(""));
			
			WWWForm pushForm = new WWWForm();
			// Parse REST push request. The application ID and REST key headers go with it, and
			// passing post data makes WWW send a POST.
			pushForm.headers["X-Parse-Application-Id"] = "YOUR_PARSE_APPLICATION_ID";
			pushForm.headers["X-Parse-REST-API-Key"] = "YOUR_PARSE_REST_API_KEY";
			pushForm.headers["Content-Type"] = "application/json";
			WWW pushRequest = new WWW("https://api.parse.com/1/push", System.Text.Encoding.Default.GetBytes(jj.ToString("")), pushForm.headers);
			// Waits for the request. The response text and error are only logged, not shown in the
			// GUI.
			yield return pushRequest;
			Debug.Log(pushRequest.text + " " + pushRequest.error);
			Debug.Log("Finish");
			yield return null;
		}

		/// <summary>
		/// Setup channel for Push Notification
		/// </summary>
		/// <param name="parseID">Parse Document (UserProfile) ObjectID.</param>
		private void SetupPushChannel(string parseID){
			Debug.Log("devtest unity: Setup Push Channel");
			// The native call is skipped in the editor. On device, the static SetupChannel gets
			// the current activity and the profile objectId, the same value SendRestGift uses as a
			// channel.
			if(!Application.isEditor){

				var androidPushClass = new AndroidJavaClass("com.pelmevel.unityandroidparse.ParsePushApplication");
				if (androidPushClass != null){
					androidPushClass.CallStatic("SetupChannel", Muneris.ReferenceManager.INSTANCE.CurrentActivity, parseID);
				}else{
					Debug.Log("androidPushClass not found");
				}
				Debug.Log ("devtest: Init push");
			}
			
			
		}
		
		private void SendGift(string userTinyId, string userName, string friendTinyID, string friendObjectID){
			var giftQuery = ParseObject.GetQuery("Gift");
			// GiftID is the number of Gift rows when the count returns, so the first gift gets 0
			// and the next 1.
			giftQuery.CountAsync().ContinueWith(t => {
				Debug.Log(giftQuery.CountAsync());
				var giftObject = new ParseObject("Gift"){
					{"GiftID", giftQuery.CountAsync().Result},
					{"SenderID", userTinyId},
					{"RecieverID", friendTinyID},
					{"TroopsID", "G01"},
					{"Level", 10},
					{"Claimed", false},
					{"Read", false}
				};
				giftObject.SaveAsync().ContinueWith(tt => {
					Debug.Log("Sent Gift");
					// Update sees this flag and sends the push for currentGift.
					isNeedSendGiftPush = true;
				});
			});
			// currentGift is set at once, before the count query returns, so it is ready when the
			// push is sent.
			currentGift = new Gift(userName, friendObjectID);
		}

		/// <summary>
		/// Checks new messages (Gift) every 3 seconds
		/// </summary>
		/// <returns>The gift.</returns>
		private IEnumerator FrequentCheckGift(){
			while(true){
				CheckGift();
				yield return new WaitForSeconds(3f);
			}
		}

		/// <summary>
		/// Just check any gift
		/// </summary>
		private void CheckGift(){
			//if user is not created. Done need to proceed
			if(MunerisController.Instance.TinyID == string.Empty){
				return;
			}
			if(isCheckingNewMessage){
				return;
			}
			// The flag is set before the query starts and cleared in its continuation, so calls
			// from Start, resume, the button or UpdateGift are dropped while one is running.
			isCheckingNewMessage = true;
			var query = ParseObject.GetQuery("Gift");
			// Fetches only gifts whose RecieverID equals this user's TinyID. The continuation
			// replaces giftObjectList, which the profile window draws.
			var task = query.WhereEqualTo("RecieverID", MunerisController.Instance.TinyID).FindAsync();
			task.ContinueWith(t => {
				isCheckingNewMessage = false;
				giftObjectList = new List<ParseObject>(task.Result);
			});
		}

		private void UpdateGift(ParseObject gift){
			// Saves the changed Read or Claimed field, then reloads the gift list so the buttons
			// show the new state.
			var task = gift.SaveAsync().ContinueWith(t =>{
				CheckGift();
			});
		}

		private void SimGift(){
			SendGift("abcd", "devtest", "M400B1", "eEIXJo5S52");
		}
		#endregion
	}
}
