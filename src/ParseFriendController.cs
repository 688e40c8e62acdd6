/*
 * Keeps the player's friend list in the "FriendList" field of ParseController's social profile. It
 * also samples other players, uploads the player's troops and loads a friend's troops before
 * starting a game. Finally, it ranks the player among friends by level. Parse tasks finish in
 * continuations, and their results reach Unity's frame loop through flags that Update polls:
 * finishRefreshFriList fires refreshFriendCallback, and pendingSync with finishSync starts a troop
 * upload. ParseController.Instance.NeedWait is raised for blocking calls and lowered when the
 * network step ends. Adding a friend runs VerifyFriendID, then AddFriendCallback, then
 * SyncFriendList, and optionally RefreshFriendList, which also loads gift history through
 * ParseGiftController.
 */
using UnityEngine;
using System;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections;
using Parse;
using Muneris.Unity;
using Muneris;
using SimpleJSON;
using System.Linq;
using static ConfigGroup;

public class ParseFriendController : MonoBehaviour 
{
	public const float SELECT_FRIEND_INTERVAL = 43200;
	public const int RANDOM_USER_COUNT = 3;
	public const int REQUEST_RANDOM_USER_COUNT = 5;
	public const int MAX_RANDOM_USER_COUNT = 10;
	public const int MAX_FRIEND_NUMBER = 20;
	
	/// <summary>
	/// Assigned in Awake, so it points at the most recently awakened instance.
	/// </summary>
	public static ParseFriendController Instance;
	
	/// <summary>
	/// Friends' UserProfile objects ordered by Level, highest first. Stays null until a refresh
	/// completes, and GetSelfRanking checks for that.
	/// </summary>
	private List<ParseObject> friendObjectList;
	public List<ParseObject> FriendObjectList { get {return friendObjectList;} }
	
	/// <summary>
	/// Replaced with a new list on every InitRetrieveUserProfiles call, then filled from task
	/// continuations.
	/// </summary>
	private List<UserProfileInfo> retrievedUserInfoList;
	public List<UserProfileInfo> RetrievedUserInfoList { get { return retrievedUserInfoList; } }
	
	/// <summary>
	/// Set by RetrieveFrdTroopsInfo, which pads it to at least three entries.
	/// </summary>
	private List<TroopInfo> frdTroopInfo;
	public List<TroopInfo> FrdTroopInfo { get { return frdTroopInfo; } }
	
	private void Awake()
	{
		Instance = this;
	}
	
	#region FriendList
	/// <summary>
	/// Counts UserProfile rows whose ID equals friendID and polls the task once per frame instead
	/// of blocking. A positive count means the ID exists.
	/// </summary>
	public IEnumerator VerifyFriendID (string friendID, bool isAsync)
	{
		bool success = false;
		ParseController.Instance.NeedWait = !isAsync;
		var query = ParseObject.GetQuery("UserProfile").WhereEqualTo("ID", friendID);
		var countTask = query.CountAsync();
		
		while(!countTask.IsCompleted)
			yield return null;
		
		// A faulted or cancelled count is treated as zero, so a network error reports the ID as
		// not found rather than throwing on Result.
		var resultCount = (countTask.IsFaulted || countTask.IsCanceled) ? 0 : countTask.Result;
		ParseController.Instance.NeedWait = false;
		
		if(resultCount > 0)
		{
			Debug.Log("friendID[" + friendID +"] added");
			success = true;
		}
		
		// Only a blocking add (isAsync false) asks for the friend list to be refreshed after
		// saving.
		AddFriendCallback(success, isAsync, !isAsync, friendID);
		
	}
	
	public void AddFriend(string friendID, bool isAsync)
	{
		ParseController.Log("Verify Friend ID");
		StartCoroutine(VerifyFriendID(friendID, isAsync));
	}
	
	/// <summary>
	/// Writes the whole list into the profile and saves it. Callers pass the profile's own list
	/// after mutating it, or a new one-element list.
	/// </summary>
	void SyncFriendList(List<object> friendList, bool isAsync, bool isNeedRefreshFriendList = false)
	{
		Debug.Log ("SyncFriendList");
		ParseController.Instance.SoicalProfile["FriendList"] = friendList;
		ParseController.Instance.NeedWait = !isAsync;
		ParseController.Instance.SoicalProfile.SaveAsync( ).ContinueWith(t =>
		{
			// Cleared whether or not the save succeeded, because the continuation never checks the
			// task.
			ParseController.Instance.NeedWait = false;
			Debug.Log("Friend Added " + DateTime.UtcNow);
			if(isNeedRefreshFriendList)
			{
				RefreshFriendList();
			}
			
			
		} );
		
	}
	
	//call when all data ready
	public delegate void RefreshListDelegate();
	public RefreshListDelegate refreshFriendCallback;
	/// <summary>
	/// Set from task continuations and consumed by Update, so refreshFriendCallback runs in the
	/// frame loop.
	/// </summary>
	private bool finishRefreshFriList = false;
	
	public void RefreshFriendList(bool isAsyn = false)
	{  
		// With no profile or no FriendList, the friend list becomes empty and the flag is still
		// raised, so the callback fires as after a real refresh.
		if ( ParseController.Instance.SoicalProfile == null || !ParseController.Instance.SoicalProfile.ContainsKey("FriendList"))
		{
			friendObjectList = new List<ParseObject>();
			finishRefreshFriList = true;
			ParseController.Instance.NeedWait = false;
			return;
		}
		var friendList = ParseController.Instance.SoicalProfile.Get<List<object>>("FriendList");
		
		ParseController.Log("RefreshFriendList");
		Debug.Log ("RefreshFriendList");
		ParseController.Instance.NeedWait = !isAsyn;
		Debug.Log("Updating Friend List");
		// The descending Level order is what GetSelfRanking relies on when it inserts the player.
		var friendProfileQuery = ParseObject.GetQuery("UserProfile")
			.OrderByDescending("Level")
				.WhereContainedIn<object>("ID", friendList);
		
		var friendTask = friendProfileQuery.FindAsync().ContinueWith(t =>
		{
			Debug.Log("Updated Friend List");
			friendObjectList = new List<ParseObject>(friendProfileQuery.FindAsync().Result); 
			ParseController.Instance.NeedWait = false;
			Debug.Log(friendObjectList.Count);
			var myTinyId = ParseController.Instance.SoicalProfile.Get<string>("ID");
			// Loads this player's recent sent-gift records. The outer task completes only after
			// that lookup does.
			var receiveTask = ParseGiftController.Instance.GetSentGiftRec(myTinyId , isAsyn);
			return Task.WhenAll(new List<Task>(){receiveTask}); 
		}).Unwrap();
		
		// Runs whether the chain succeeded or faulted, so the callback is always eventually
		// signalled once a refresh starts.
		friendTask.ContinueWith(t=>
		                        {
		                        	finishRefreshFriList = true;
		                        });
		
	}
	
	public void Update()
	{
		if(finishRefreshFriList && refreshFriendCallback != null)
		{
			refreshFriendCallback();
			finishRefreshFriList = false;
		}
		// finishSync starts true and goes false during an upload, so a new upload waits until the
		// previous one has saved the profile.
		if(pendingSync && finishSync)
		{
			StartSyncTroops();
		}
	}
	
	
	
	/// <summary>
	/// Removes the ID and, only if it was present, saves with blocking and then refreshes. Throws
	/// if the profile has no FriendList.
	/// </summary>
	public void DeleteFriend(string friendID)
	{
		ParseController.Log("DeleteFriend");
		var friendList = ParseController.Instance.SoicalProfile.Get<List<object>>("FriendList");
		if(friendList.Remove(friendID))
		{
			SyncFriendList(friendList, false, true);
		}
	}
	#endregion
	
	
	#region GetRandomUser
	public void RetrieveRandomUserBasicProfile(bool isAsync)
	{
		InitRetrieveUserProfiles (false, isAsync);
	}
	
	private void InitRetrieveUserProfiles(bool needFriends, bool isAsync)
	{
		var ID = ParseController.Instance.SoicalProfile.Get<string>("ID");
		var friendList = ParseController.Instance.SoicalProfile.ContainsKey("FriendList") ? ParseController.Instance.SoicalProfile.Get<List<object>>("FriendList") : new List<object>();
		
		// Candidates exclude the player and everyone already in the friend list.
		var profileQuery = ParseObject.GetQuery("UserProfile").WhereNotEqualTo("ID", ID).WhereNotContainedIn<object>("ID", friendList);
		
		ParseController.Instance.NeedWait = !isAsync;
		
		ParseController.Log("Counting Users");
		profileQuery.CountAsync().ContinueWith(t => 
		    {
			int userCount = profileQuery.CountAsync().Result;
			// With at most MAX_RANDOM_USER_COUNT candidates (10), all are fetched. Otherwise
			// exactly 10 are sampled by skip offset.
			if(userCount <= MAX_RANDOM_USER_COUNT)
			{
				ParseController.Log("Retrieving All User");
				retrievedUserInfoList = new List<UserProfileInfo>();
				// With zero users, the completion check inside the loop never runs, so the wait
				// flag is cleared here.
				if(userCount == 0)
					ParseController.Instance.NeedWait = false;
				profileQuery.FindAsync().ContinueWith(s=>
				                                      {
					foreach(var go in profileQuery.FindAsync().Result)
					{
						var retrievedUser = new UserProfileInfo(go);
						
						// With needFriends, each user's friends' profiles are loaded before the
						// user is added to the list.
						if(needFriends && retrievedUser.parseObject.ContainsKey("FriendList"))
						{
							var friendListQuery = ParseObject.GetQuery("UserProfile")
									.WhereContainedIn<object>("ID", retrievedUser.parseObject.Get<List<object>>("FriendList"));
							
							friendListQuery.FindAsync().ContinueWith(d=>
							                                         {
								retrievedUser.friends = new List<ParseObject>(friendListQuery.FindAsync().Result);
								
								retrievedUserInfoList.Add(retrievedUser);
								if( retrievedUserInfoList.Count == userCount )
								{
									ParseController.Log ("Retrieved Users");
								}
							});
						}
						else
						{
							retrievedUserInfoList.Add(retrievedUser);
							if( retrievedUserInfoList.Count == userCount )
							{
								Debug.Log ("Complete Retrieved Users");
								ParseController.Instance.NeedWait = false;
							}
						}
					}
					
				} );
			}//end if (retrieve all user)
			else
			{
				ParseController.Log("Retrieving Random User");
				// Offsets come out increasing, one per slice of the candidate range. Each is
				// fetched as a separate Skip(n).FirstAsync query.
				Stack<int> userIndexStk = GetRandomIndexStack(userCount, MAX_RANDOM_USER_COUNT);
				retrievedUserInfoList = new List<UserProfileInfo>();
				while(userIndexStk.Count != 0)
				{					
					var nextUser = userIndexStk.Pop ();
					profileQuery.Skip(nextUser).FirstAsync().ContinueWith(s=>
					                                                      {
						var retrievedUser = new UserProfileInfo(profileQuery.Skip(nextUser).FirstAsync().Result);
						
						if(needFriends && retrievedUser.parseObject.ContainsKey("FriendList"))
						{
							var friendListQuery = ParseObject.GetQuery("UserProfile")
									.WhereContainedIn<object>("ID", retrievedUser.parseObject.Get<List<object>>("FriendList"));
							
							friendListQuery.FindAsync().ContinueWith(d=>
							                                         {
								retrievedUser.friends = new List<ParseObject>(friendListQuery.FindAsync().Result);
								
								// Continuations for different offsets can run concurrently, so
								// additions and the count check are serialized on the list.
								lock(retrievedUserInfoList)
								{
									retrievedUserInfoList.Add(retrievedUser);
									if( retrievedUserInfoList.Count == MAX_RANDOM_USER_COUNT )
									{
										Debug.Log ("complete retrieve user");
										ParseController.Instance.NeedWait = false;
										ParseController.Log ("Retrieved Users");
									}
								}
							});
						}
						else
						{
							lock(retrievedUserInfoList)
							{
								retrievedUserInfoList.Add(retrievedUser);
								if( retrievedUserInfoList.Count == MAX_RANDOM_USER_COUNT )
								{
									Debug.Log ("complete retrieve user");
									ParseController.Instance.NeedWait = false;
									ParseController.Log ("Retrieved Users");
								}
							}
						}
					} );
				}//end while
			}//end else (retrieve random user)
		} );
	}
	#endregion
	
	#region sync troops
	/// <summary>
	/// Ignores a request identical to the pending one: each incoming unit must match a distinct
	/// pending unit by Key and Exp, and the counts must be equal. For example, pending [A/5, B/3]
	/// with incoming [B/3, A/5] returns early, while incoming [A/6, B/3] replaces the pending data.
	/// </summary>
	public void SyncTroops(List<UnitData> unitData)
	{
		if(pendUnitData != null)
		{
			List<UnitData> ctlist = new List<UnitData>(pendUnitData);
			foreach(UnitData data in unitData)
			{
				foreach(UnitData pending in ctlist)
				{
					if(pending.Key == data.Key && pending.Exp == data.Exp)
					{
						ctlist.Remove(pending);
						break;
					}
				}
			}
			if(ctlist.Count == 0 && unitData.Count == pendUnitData.Count)
				return;
		}
		pendUnitData = unitData;
		pendingSync = true;
	}

	/// <summary>
	/// Raised by SyncTroops and consumed by Update, which starts StartSyncTroops.
	/// </summary>
	private bool pendingSync = false;
	private List<UnitData> pendUnitData;
	private List<UnitData> syncedUnitData;
	/// <summary>
	/// Runs three chained stages. It asks to delete every Troop in the profile's "Troops" relation,
	/// saves one new Troop per pending unit, and saves the profile to persist the relation. Then
	/// finishSync lets Update start any upload queued meanwhile.
	/// </summary>
	public void StartSyncTroops()
	{
		pendingSync = false;
		finishSync = false;
		syncedUnitData = new List<UnitData>();
		var relation = Manager.Parse.SoicalProfile.GetRelation<ParseObject>("Troops");
		relation.Query.FindAsync().ContinueWith(d=> 
		                                        {
		    foreach(var result in d.Result)
		    {
		        var toDelete = result;
		        var delTask = toDelete.DeleteAsync().ContinueWith(_=>{return toDelete.DeleteAsync();}).Unwrap();
		    }
		    return relation.Query.FindAsync();
		}).Unwrap()
                .ContinueWith(a=>
		              {
			    Debug.Log("Saving Troop");
            	var tasks = new List<Task>();
			    foreach(var u in pendUnitData)
			    {
			    var newTroop = new ParseObject("Troop");
			    newTroop.Add("UnitID", u.Key);
			    newTroop.Add("Exp", u.Exp);
			    newTroop.Add("UserParseID", ParseController.Instance.SoicalProfile.ObjectId);
			    // A troop is added to the relation only after its save completes, so it has an
			    // object ID by then.
			    tasks.Add(newTroop.SaveAsync().ContinueWith(s=>relation.Add(newTroop)));
			    }
			return Task.WhenAll(tasks);
		}).Unwrap()
		.ContinueWith(t=>
		              {   
			ParseController.Instance.SoicalProfile.SaveAsync().ContinueWith(d=>
			                                                                {
				Debug.Log("Finish add troops");
				finishSync = true;
			});
		});
	}
	
	#endregion
	
	/// <summary>
	/// Splits [0, recordCount) into ranRecordCount slices of width recordCount/ranRecordCount. It
	/// draws each value between the previous draw and the end of the next slice, so results never
	/// decrease. For example, 25 and 10 give scope 2.5: the first draw lies in [0, 2.5), say 1.7 →
	/// 1, and the second in [1.7, 5.0). The stack returns the largest offset first.
	/// </summary>
	public Stack<int> GetRandomIndexStack(int recordCount, int ranRecordCount)
	{
		float scope = (float)recordCount/(float)ranRecordCount;
		float minRan = 0;
		float maxRan = scope;
		int lastRan = -1;
		Stack<int> stk = new Stack<int>();
		for(int i =0; i < ranRecordCount; i++)
		{
			float ran;
			System.Random rand = new System.Random((int)DateTime.Now.Ticks);
			
			ran = (float)rand.NextDouble() * (maxRan - minRan) + minRan;
			// If a draw floors to the previous index, the next integer is used instead, keeping
			// indices distinct.
			if(lastRan >=0 && lastRan == Mathf.FloorToInt(ran) )
			{
				lastRan++;
				minRan = lastRan;
			}
			else
			{
				lastRan = Mathf.FloorToInt(ran);
				minRan = ran;
			}

			stk.Push(lastRan);
			maxRan += scope;
		}	
		return stk;
	}
	
	/// <summary>
	/// Yields the pending find task each iteration until it completes, so the caller can wait on
	/// it.
	/// </summary>
	public IEnumerator<Task> RetrieveFrdTroopsInfo(ParseObject frdObject, Scene nextScene)
	{
		ParseController.Instance.NeedWait = true;
		ParseController.Log("Retrieving Troops Info");
		
		var relation = frdObject.GetRelation<ParseObject>("Troops");
		var findTask = relation.Query.FindAsync();
		
		while(!findTask.IsCompleted)
		{
			yield return findTask;
		}
		
		frdTroopInfo = new List<TroopInfo>();
		// A failed or cancelled lookup counts as a friend with no troops.
		foreach(var troop in (findTask.IsFaulted || findTask.IsCanceled) ? Enumerable.Empty<ParseObject>() : findTask.Result)
		{
			var troopInfo = new TroopInfo(troop.Get<string>("UnitID"), troop.Get<int>("Exp"));
			frdTroopInfo.Add(troopInfo);
			Debug.Log (troopInfo.UnitID + ":" + troopInfo.Exp);
		}

		Debug.Log ("selected friend has unit number: " + frdTroopInfo.Count);
		// Pads up to three troops with a fixed unit per missing slot. A friend with one troop gets
		// defaults for slots 1 and 2.
		if(frdTroopInfo.Count < 3)
		{
			for (int i = frdTroopInfo.Count; i < 3; i++)
			{
				TroopInfo troopInfo;
				switch(i){
				case 0: troopInfo = new TroopInfo("G01", 0); break;
				case 1: troopInfo = new TroopInfo("E01", 0); break;
				case 2: troopInfo = new TroopInfo("E08", 0); break;
				default:troopInfo = new TroopInfo("G01", 0); break;
				}
				frdTroopInfo.Add(troopInfo);
				Debug.Log("give default troop: " + troopInfo.UnitID + ":" + troopInfo.Exp);
			}
		}
		
		// The scene is loaded only after frdTroopInfo is complete.
		Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.PlayGame);
		ParseController.Instance.NeedWait = false;
		yield return findTask;
	}
	
	/// <summary>
	/// Starts true so the first queued troop upload can begin.
	/// </summary>
	bool finishSync = true;
	/// <summary>
	/// Inserts the player's profile into a copy of the Level-sorted friend list, then assigns
	/// competition-style ranks. Equal levels share a rank, and the next lower level skips ahead.
	/// Returns 1 when no friend list has been loaded.
	/// </summary>
	public int GetSelfRanking()
	{
		if(friendObjectList == null)
		{
			return 1;
		}
		List<ParseObject> tempFriendList = new List<ParseObject>(friendObjectList);
		int current = 0;
		int my_Ranking = 0;
		int last_Level = int.MaxValue;
		int same_Ranking = 1;
		int indexLevel = 0;
		
		var stageProg = Manager.UserProfileManager.GetSelectedProfile().GetLastLevelProgress();
		int myWorld = stageProg.Key;
		int myStage = stageProg.Value;
		var myLevel = DungeonConfig.GetStageLevel(myWorld, myStage);
		foreach(ParseObject PO in tempFriendList)
		{
			indexLevel = PO.Get<int>("Level");
			// The player goes before the first friend whose Level is at or below the player's
			// stage level.
			if(myLevel >= indexLevel && !tempFriendList.Contains(Manager.Parse.SoicalProfile))
			{
				break;
			}
			current ++;
		}
		tempFriendList.Insert(current,Manager.Parse.SoicalProfile);
		
		current = 0;
		foreach(ParseObject PO in tempFriendList)
		{
			indexLevel = PO.Get<int>("Level");
			// For levels [30, 30, player 20, 20], the walk goes as follows. The first 30 gives
			// rank 1, the second 30 raises same_Ranking to 2, and the player's drop to 20 gives 1
			// + 2 = 3.
			if(last_Level > indexLevel)
			{
				last_Level = indexLevel;
				my_Ranking += same_Ranking;
				same_Ranking = 1;
				
			}
			else
			{
				same_Ranking += 1;
			}
			if(PO == Manager.Parse.SoicalProfile)
			{
				return my_Ranking;
			}
			current ++;
		}
		
		return 1;
	}
	
	/// <summary>
	/// Invoked from AddFriendCallback only when the ID lookup fails, with false and the ID.
	/// </summary>
	public tinyIDCallback addFriendCallback;
	
	/// <summary>
	/// On success, it appends the ID to FriendList, or creates the list, and saves. Duplicates and
	/// the player's own TinyID are skipped without saving.
	/// </summary>
	public void AddFriendCallback(bool success, bool isAsync, bool isNeedRefreshFriendList, string id = "")
	{
		if(!success)
		{
			Debug.Log("AddFriend, No Tiny ID " + id);
			if(addFriendCallback != null)
				addFriendCallback(success, id);
			
			return;
		}
		
		if(!ParseController.Instance.SoicalProfile.ContainsKey("FriendList") )
		{
			if(id == MunerisController.Instance.TinyID)
			{
				Debug.Log("This " + id + " is you");
			}
			else
			{
				var friendList = new List<object>(){id};
				SyncFriendList(friendList, isAsync, isNeedRefreshFriendList);
			}
		}
		else
		{
			var friendList = ParseController.Instance.SoicalProfile.Get<List<object>>("FriendList");
			if(friendList.Contains(id))
			{
				Debug.Log("Friend " + id + " already in friend list");
			}
			else if(id == MunerisController.Instance.TinyID)
			{
				Debug.Log("This " + id + " is you");
			}
			else
			{
				friendList.Add(id);
				SyncFriendList(friendList, isAsync, isNeedRefreshFriendList);
			}
		}
	}
	
	
}
