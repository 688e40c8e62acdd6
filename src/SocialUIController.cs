/*
 * Runs the friend-list screen. It shows the player's TinyID and requests the friend list on Start,
 * retrying through a popup when offline. Each refreshFriendCallback rebuilds the rows: the
 * player's own social profile is inserted among friends by level, and competition-style ranks are
 * assigned. Row objects are pooled and reused, and the extras are hidden. AddFriend checks a typed
 * ID locally before sending the request, and a failed request is reported through
 * AddFriendCallback. Both callbacks are attached in OnEnable and detached in OnDisable.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;
using Parse;

public class SocialUIController : MonoBehaviour
{
    [SerializeField]
    private UILabel lblPlayerTinyID;

    [SerializeField]
    private UILabel lblFriendTinyID;

    [SerializeField]
    private UILabel lblCurrentFrdNo;

    [SerializeField]
    private FriendListItem rawFriendListItem;

    [SerializeField]
    private UIGrid friendListItemContainer;

    /// <summary>
    /// A pool of rows that only grows; rows beyond the current list are deactivated rather than
    /// destroyed. A retry through NoInternetHandler calls Start again, which replaces it with a new
    /// empty list.
    /// </summary>
    private List<FriendListItem> frdList;

    // Use this for initialization
    void Start()
    {
        lblPlayerTinyID.text = MunerisController.Instance.TinyID;

        frdList = new List<FriendListItem>();

        // Offline, a popup is shown instead, and its Confirm response calls Start again to retry.
        if (Manager.IsConnectedToInternet())
        {
            Manager.Parse.ParseFriend.RefreshFriendList(false);
        }
        else
        {
            Manager.PopupManager.ShowPopup(NoInternetHandler, 
                    ConfigGroup.PopupConfig.GetMessageSettingHash("NoInternet"));
        }
    }

    private void NoInternetHandler(PopupResponse response)
    {
        switch (response)
        {
            case PopupResponse.Confirm:
                {
                    // Retry to get data at same scene
                    Start();
                }
                break;
        }
    }

    public void OnEnable()
    {
        Manager.Parse.ParseFriend.refreshFriendCallback += RefreshFriendList;
        Manager.Parse.ParseFriend.addFriendCallback += AddFriendCallback;
    }

    public void OnDisable()
    {
        Manager.Parse.ParseFriend.refreshFriendCallback -= RefreshFriendList;
        Manager.Parse.ParseFriend.addFriendCallback -= AddFriendCallback;
    }

    /// <summary>
    /// Compares GameObject names, which Setup sets to "level_ID", so the order is by string: "9_x"
    /// sorts after "12_y".
    /// </summary>
    private int SortByLevel(FriendListItem a, FriendListItem b)
    {
        return string.Compare(a.name, b.name);
    }

    private void RefreshFriendList()
    {
        List<ParseObject> frdObjList = Manager.Parse.ParseFriend.FriendObjectList;
        FriendListItem item = null;
        int i = 0;
        int rank = 0;
        int lastLvl = int.MaxValue;
        int counter = 1;
        int lvl = 0;

        // Removes the player's own profile first, so the count shows friends only and the insert
        // below adds it exactly once. Remove changes the list returned by FriendObjectList in
        // place.
        frdObjList.Remove(Manager.Parse.SoicalProfile);
        lblCurrentFrdNo.text = frdObjList.Count.ToString();

        // insert heros own data into the right postion
        KeyValuePair<int, int> lastStageProgress = Manager.UserProfileManager.GetSelectedProfile().GetLastLevelProgress();
        int currentWorldLevel = ConfigGroup.DungeonConfig.GetStageLevel(lastStageProgress.Key, lastStageProgress.Value);
        // Finds the first entry whose level is at most the player's current stage level. That
        // position is correct when the list is ordered by descending level. For example, friend
        // levels [15,10,5] and player level 10 give i=1, so the list becomes [15,me,10,5].
        foreach(ParseObject obj in frdObjList)
        {    
            lvl = obj.Get<int>("Level");
            if (currentWorldLevel >= lvl && !frdObjList.Contains(Manager.Parse.SoicalProfile))
            {                
                break;
            }

            i++;
        }

        // If no friend is at or below the player's level, i equals the count and the player goes
        // last.
        frdObjList.Insert(i, Manager.Parse.SoicalProfile);
        i = 0;

        foreach(ParseObject friendObj in frdObjList)
        {
            // Only know the list size, may have more cell need to create
            if (frdList.Count <= i)
            {
                // Initial new list item
                item = GameObject.Instantiate(rawFriendListItem) as FriendListItem;
                // Each new row is parented under the grid and its scale is reset to one.
                item.transform.parent = friendListItemContainer.transform;
                item.transform.localScale = Vector3.one;
                frdList.Add(item);
            }
            else
            {
                // Use existing list item
                item = frdList[i];
                item.gameObject.SetActive(true);
            }

            lvl = friendObj.Get<int>("Level");
            
            // Competition ranking: a lower level advances the rank by the number of tied rows
            // before it, and an equal or higher level increments the tie counter. For example,
            // levels [15,10,10,5] give ranks 1,2,2,4.
            if (lastLvl > lvl)
            {
                lastLvl = lvl;
                rank += counter;
                counter = 1;
            }
            else
            {
                counter++;
            }
            
            item.Setup(friendObj, rank);

            i++;
        }

        // Rows left over from a longer earlier list are hidden.
        for (int j = i; j < frdList.Count; ++j)
        {            
            frdList[j].gameObject.SetActive(false);
        }
        
        // Makes the grid lay out the changed rows again.
        friendListItemContainer.repositionNow = true;
    }

    /// <summary>
    /// The checks run in order, and a later failure overwrites the message of an earlier one. So an
    /// invalid or duplicate code replaces the "list is full" message.
    /// </summary>
    public void AddFriend()
    {
        string fltitle = null;
        string tinyID = lblFriendTinyID.text;
        List<ParseObject> frdObjList = Manager.Parse.ParseFriend.FriendObjectList;
        Localization local = Localization.instance;
        
        // The list counts as full at 21 or more entries.
        if (frdObjList.Count > 20)
        {
            fltitle = local.Get("txt_FriendListIsFull");
        }
        
        // Rejects an empty ID, the invitation-code placeholder text, and the player's own TinyID.
        if (string.IsNullOrEmpty(tinyID) || tinyID.Trim() == 
            local.Get("txt_EnterInvitationCode") || 
            tinyID == MunerisController.Instance.TinyID)
        {            
            fltitle = local.Get("txt_invalidFriendCode"); 
        }
        
        // Rejects an ID that already belongs to a friend in the list.
        foreach (ParseObject frdObj in frdObjList)
        {
            if (tinyID == frdObj.Get<string>("ID"))
            {                
                fltitle = local.Get("txt_invalidFriendCode"); 
                break;
            }
        }
        
        if (fltitle != null)
        {
            Hashtable messageSetting = new Hashtable();
            messageSetting.Add("Title", local.Get("txt_FrdListTitle"));
            messageSetting.Add("Message", fltitle);
            messageSetting.Add("CloseButtonVisible", "false");            
            messageSetting.Add("Image", "icon_notice");
            messageSetting.Add("PopupBG", "bg_popup_red");
            Manager.PopupManager.ShowPopup(PopupType.Message, null, messageSetting);
        }
        else
        {            
            // Only a failed result is handled, by AddFriendCallback; a success shows nothing from
            // this class.
            Manager.Parse.ParseFriend.AddFriend(tinyID, false);
        }
    }

    public void OnClickBackButton()
    {
        Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.MainMenu);
    }

    public void AddFriendCallback(bool success, string id = "")
    {
        // A successful add shows nothing here.
        if (!success)
        {
            Localization local = Localization.instance;
            Hashtable messageSetting = new Hashtable();
            messageSetting.Add("Title", local.Get("txt_FrdListTitle"));
            messageSetting.Add("Message", local.Get("txt_invalidFriendCode"));
            messageSetting.Add("CloseButtonVisible", "false");
            messageSetting.Add("CancelButtonVisible", "false");            
            messageSetting.Add("Image", "icon_notice");
            messageSetting.Add("PopupBG", "bg_popup_red");
            Manager.PopupManager.ShowPopup(PopupType.Message,  null, messageSetting);
        }
    }
}
