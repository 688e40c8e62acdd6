/*
 * Manages gifts as Parse "Gift" objects. It loads the gifts the player sent during the last
 * SENT_GIFT_INTERVAL seconds, keyed by receiver, and creates new gifts that trigger a push
 * notification. It also polls for unread gifts addressed to the player's TinyID. SendGift's save
 * continuation records the gift and sets isNeedSendGiftPush. Update turns that flag into the
 * SendRestGift coroutine, which reads the shared currentGift.
 */
using UnityEngine;
using System;
using System.Text;
using System.Threading.Tasks;
using System.Collections.Generic;
using System.Collections;
using Parse;
using Muneris.Unity;
using Muneris;
using SimpleJSON;
using System.Linq;

/// <summary>
/// Holds the data for one push notification: the sender's display name and the receiver's object
/// ID, which is used as the push channel.
/// </summary>
public struct Gift
{
	public string senderName;
	public string receiverObjectID;
	
	public Gift(string _senderName, string _receiverObjectID)
	{
		senderName = _senderName;
		receiverObjectID = _receiverObjectID;
	}
}

public class ParseGiftController : MonoBehaviour 
{
	public const float CHECK_GIFT_INTERVAL = 20f;
	/// <summary>
	/// 21600 seconds is 6 hours, the window of sent gifts that GetSentGiftRec loads.
	/// </summary>
	public const float SENT_GIFT_INTERVAL = 21600;
	public const float CLAIM_GIFT_INTERVAL = 7200f;
	public const float GIFT_BOX_DISPLAY_LIMIT = 20;
	
	public static ParseGiftController Instance;
	
	private bool isNeedSendGiftPush = false;
	private bool isCheckingNewMessage = false;
	/// <summary>
	/// Written by SendGift and read later by SendRestGift, so a second gift sent before the push
	/// starts overwrites it.
	/// </summary>
	private Gift currentGift;
	private List<ParseObject> receiveGiftList;
	public List<ParseObject> ReceiveGiftList { get {return receiveGiftList;} }
	private List<ParseObject> sentGiftRecList;
	/// <summary>
	/// One entry per receiver TinyID holding the latest gift seen. Entries from earlier loads are
	/// kept, not cleared.
	/// </summary>
	private Dictionary<string, ParseObject> sentGiftRecDict;
	public Dictionary<string, ParseObject> SentGiftRecDict { get {return sentGiftRecDict;} }
	
	private void Awake()
	{
		Instance = this;
		sentGiftRecDict = new Dictionary<string, ParseObject>();
		receiveGiftList = new List<ParseObject>();
	}
	
	/// <summary>
	/// Starts at most one push per frame and clears the flag immediately.
	/// </summary>
	public void Update()
	{
		if(isNeedSendGiftPush)
		{
			StartCoroutine("SendRestGift");
			isNeedSendGiftPush = false;
		}
		
		
	}
	
	/// <summary>
	/// Builds a JSON body {"data":{"alert":…},"channels":[receiver]} and posts it to the push
	/// endpoint with WWW, then logs the response text and error.
	/// </summary>
	IEnumerator SendRestGift ()
	{
		JSONNode jj = new JSONNode();
		jj = JSONNode.Parse ("{}");
		jj ["data"] ["alert"] = string.Format(Localization.instance.Get("txt_PushNotification"), 
		                                      currentGift.senderName, 2);
		jj ["channels"] [0] = currentGift.receiverObjectID;
		
		Debug.Log(jj.ToString(string.Empty));
		
		var pushForm =  new WWWForm();
		var pushHeaders = pushForm.headers;
		pushHeaders["X-Parse-Application-Id"] = "YOUR_PARSE_APPLICATION_ID";
		pushHeaders ["X-Parse-REST-API-Key"] = "YOUR_PARSE_REST_API_KEY";
		pushHeaders["Content-Type"] = "application/json";
		var pushRequest = new WWW("https://api.parse.com/1/push", System.Text.Encoding.Default.GetBytes(jj.ToString(string.Empty)), pushHeaders);
		yield return pushRequest;
		
		Debug.Log(pushRequest.text + " " + pushRequest.error);
		
		Debug.Log("Finish");
		yield return null;
	}
	
	/// <summary>
	/// Finds this sender's gifts created after ServerTime minus 6 hours, so a gift sent seven hours
	/// ago is excluded. Each result overwrites the dictionary entry for its ReceiverID. The
	/// returned task is what RefreshFriendList waits on.
	/// </summary>
	public Task GetSentGiftRec(string userTinyId, bool isAsyn = false)
	{
		ParseController.Instance.NeedWait = !isAsyn;
		
		var giftQuery = ParseObject.GetQuery("Gift")
			.WhereEqualTo("SenderID", userTinyId)
				.WhereGreaterThan("createdAt", ParseController.ServerTime.ToUniversalTime() - TimeSpan.FromSeconds(SENT_GIFT_INTERVAL));
		
		var giftTask = giftQuery.FindAsync()
			.ContinueWith(t => 
			              {
			// Cleared before Result is read, so a failed query still releases the wait.
			ParseController.Instance.NeedWait = false;
			sentGiftRecList = new List<ParseObject>(t.Result);
			
			foreach(var obj in sentGiftRecList)
			{
				var receiverID = obj.Get<string>("ReceiverID");
				if(sentGiftRecDict.ContainsKey(receiverID))
				{
					sentGiftRecDict[receiverID] = obj;
				}
				else
				{
					sentGiftRecDict.Add(receiverID, obj);
				}
			}
			Debug.Log("Gift History rec : " + sentGiftRecList.Count);
			return giftQuery.FindAsync();
		}).Unwrap();
		return giftTask;
	}
	
	/// <summary>
	/// Counts all existing gifts to use as the new GiftID, saves the gift, and on success replaces
	/// the receiver's record and requests a push. Yields once right away, without waiting for the
	/// save.
	/// </summary>
	public IEnumerator SendGift(string userTinyId, string userName, string friendTinyID, string friendObjectID)
	{
		ParseController.Instance.NeedWait = true;
		
		ParseObject gift = null;
		var giftQuery = ParseObject.GetQuery("Gift");
		
		giftQuery.CountAsync().ContinueWith(t=>
		                                    {  Debug.Log(giftQuery.CountAsync());
		                                    	gift = new ParseObject("Gift");
			gift["GiftID"] = giftQuery.CountAsync().Result; 
			gift["SenderID"] = userTinyId;
			gift["Sender"] = ParseController.Instance.SoicalProfile;
			gift["ReceiverID"] = friendTinyID;
			gift["GiftKey"] = "CI05";
			gift["GiftQuantity"] = 1;
			gift["Claimed"] = false;
			gift["Read"] = false;
			// A failed or cancelled save only logs and releases the wait; nothing is recorded and
			// no push is sent.
			var taskCheck = gift.SaveAsync().ContinueWith(tt =>{ if(tt.IsFaulted || tt.IsCanceled) { Debug.Log("Send Gift failed to " + friendTinyID); ParseController.Instance.NeedWait = false; return; }
			                                                     Debug.Log(gift.CreatedAt.Value.ToLocalTime() + "Sent Gift to " + friendTinyID); ParseController.Instance.NeedWait = false;
			                                                     // Needs sentGiftRecList to have been loaded by
			                                                     // GetSentGiftRec, or this loop throws.
			                                                     foreach(var g in sentGiftRecList)
		             												{
		             													if(g.Get<string>("ReceiverID") == friendTinyID)
		             													{
		             														sentGiftRecList.Remove(g);
		             														break;
		             													}
		             												}
			                                                     sentGiftRecList.Add(gift);
			                                                     
			                                                     var receiverID = gift.Get<string>("ReceiverID");
			                                                     if(sentGiftRecDict.ContainsKey(receiverID))
			                                                     {
			                                                     	sentGiftRecDict[receiverID] = gift;
			                                                     }
			                                                     else
			                                                     {
			                                                     	sentGiftRecDict.Add(receiverID, gift);
			                                                     }
			
			                                                     isNeedSendGiftPush = true;
			                                                    
			                                                    });
			return;
		});
		
		// Set synchronously, so it is in place before the save continuation raises the push flag.
		currentGift = new Gift(userName, friendObjectID);
		
		yield return gift;
	}
	
	/// <summary>
	/// Checks every CHECK_GIFT_INTERVAL (20) seconds until the coroutine is stopped.
	/// </summary>
	public IEnumerator FrequentCheckGift()
	{
		while (true)
		{
			CheckGift();
			yield return new WaitForSeconds(CHECK_GIFT_INTERVAL);
		}
	}
	
	public void CheckGift()
	{
		// Skips until a TinyID exists, and while an earlier check is still running.
		if(MunerisController.Instance.TinyID == string.Empty)
			return;
		if(isCheckingNewMessage)
			return;
		Debug.Log("CheckGift");
		isCheckingNewMessage = true;
		var userProfileQuery = ParseObject.GetQuery("UserProfile"); 
		
		// Matches unread gifts to this player whose SenderID is an existing UserProfile ID, newest
		// first.
		var giftQuery = ParseObject.GetQuery("Gift")
				.WhereEqualTo("ReceiverID",MunerisController.Instance.TinyID) //receiver have the same id
					.WhereEqualTo("Read",false) //not read
					.WhereMatchesKeyInQuery<ParseObject>("SenderID","ID",userProfileQuery)
					.OrderByDescending("createdAt");
		giftQuery = giftQuery.Include("UserProfile");

		var getReceiveTask = giftQuery.FindAsync();
		
		
		var doneTask = getReceiveTask.ContinueWith(t => //wait for previous task
		                                      {
			// Cleared at the start of the continuation, so a new check may begin while sender
			// fetches are still running.
			isCheckingNewMessage = false;
			receiveGiftList = new List<ParseObject>(t.Result);
			var allTask = new List<Task>();
			foreach(var gift in receiveGiftList)
			{
				Debug.Log(gift.ObjectId + ":" + gift.CreatedAt);
				var senderObj = gift.Get<ParseObject>("Sender");
				// Fetches each gift's Sender profile, and the combined task finishes when all
				// fetches do.
				var fetchTask = senderObj.FetchIfNeededAsync();
				fetchTask.ContinueWith(s=>{ var sender = s.Result; });
				allTask.Add(fetchTask);
			}
			return Task.WhenAll(allTask);
		}).Unwrap();
		
		
		
	}
	
	public void SyncAllGift()
	{
		// Starts saving every received gift, but doesn't wait: the log line runs as soon as the
		// save begins.
		ParseObject.SaveAllAsync(receiveGiftList);
		Debug.Log("12321 Sync gift done");
	}
	
	
}
