/*
 * Displays one row of a friend list, filled by Setup from a friend ParseObject and a rank. On
 * enable, the row connects its send-gift and delete buttons to SendGift and RemoveFriend. The row
 * for the local social profile is tinted and has its buttons hidden. Every other row reads the
 * last gift sent to that friend from Manager.Parse.ParseGift. When lblRemainTime is assigned,
 * Update re-reads that record every frame and disables the send button for 21600 seconds after the
 * last gift, showing the time left. Setup also renames the GameObject to "level_ID" so rows can be
 * ordered by name.
 */
using System;
using UnityEngine;
using Parse;

public class FriendListItem : MonoBehaviour
{
    [SerializeField]
    private UILabel lblFrdName;

    [SerializeField]
    private UILabel lblFrdProgress;

    [SerializeField]
    private UILabel lblRank;

    [SerializeField]
    protected UILabel lblRemainTime;

    [SerializeField]
    private UISprite bg;

    [SerializeField]
    private UISprite frdIcon;

    [SerializeField]
    private UISprite rankBG;

    [SerializeField]
    private UISprite sentGiftIcon;

    [SerializeField]
    private Transform sendGiftButton;

    [SerializeField]
    private Transform deleteFriendButton;

    /// <summary>
    /// Assigned only by Setup. Refresh, SendGift and RemoveFriend read it, so Setup must have run
    /// first.
    /// </summary>
    protected ParseObject friendObj;
    public ParseObject FriendObj { get { return friendObj; } }
    ParseObject giftRecObj;

    /// <summary>
    /// Stays at default(DateTime) until a sent record is found. That makes the remaining time
    /// negative, so the send button stays enabled.
    /// </summary>
    DateTime lastSentGiftTime;

    /// <summary>
    /// onPress is assigned with "=", so enabling again replaces the handler rather than adding a
    /// second one.
    /// </summary>
    public void OnEnable()
    {
        if (sendGiftButton != null)
        {
            ClickObjectEventListener listener = ClickObjectEventListener.Get<FriendListItem>(
                                                                        sendGiftButton.gameObject, this);
            listener.onPress = SendGift;
        }
    
        if (deleteFriendButton != null)
        {
            ClickObjectEventListener listener = ClickObjectEventListener.Get<FriendListItem>(
                                                            deleteFriendButton.gameObject, this);
            listener.onPress = RemoveFriend;                
        }
    }

    /// <summary>
    /// Moves only the icon, name and background widgets by stepValue; the other labels and sprites
    /// keep their depth.
    /// </summary>
    public void StepZOrder(int stepValue)
    {
        if (frdIcon)
        {
            frdIcon.depth += stepValue;
        }

        if (lblFrdName)
        {
            lblFrdName.depth += stepValue;
        }

        if (bg)
        {
            bg.depth += stepValue;
        }
    }

    /// <summary>
    /// Fills the row's labels, icon, name, tint, buttons and rank badge from friendObject. rank is
    /// only displayed and used to pick the badge icon.
    /// </summary>
    public virtual void Setup(ParseObject friendObject, int rank)
    {
        friendObj = friendObject;
        lblFrdName.text = friendObj.Get<string>("Name");

        if (lblFrdProgress)
        {
            lblFrdProgress.text = "Lv : " + friendObj.Get<int>("Level");
        }

        if (friendObj.ContainsKey("ProfilePic"))
        {
            frdIcon.spriteName = friendObj.Get<string>("ProfilePic");
            frdIcon.enabled = true;

        }
        else
        {
            frdIcon.enabled = false;
        }

        // For friend list item support ordering
        gameObject.name = friendObj.Get<int>("Level").ToString();

        string id = friendObj.Get<string>("ID");
        // For example, Level 12 and ID "abc" give the name "12_abc".
        gameObject.name += "_" + id;

        if (lblRank != null)
        {
            lblRank.text = rank.Ordinal();
        }

        // Compares against Manager.Parse.SoicalProfile to detect the local player's own row. Only
        // other rows load a gift cooldown; the own row gets a yellow tint of (1, 226/255, 99/255)
        // and no send or delete buttons.
        if (friendObj != Manager.Parse.SoicalProfile)
        {
            if (bg)
            {
                bg.color = Color.white;
            }

            Refresh();
        }
        else
        {
            // For social user
            if (bg)
            {
                bg.color = new Color(1, 226 / 255f, 99 / 255f);
            }

            if (sendGiftButton)
            {
                sendGiftButton.gameObject.SetActive(false);
            }

            if (deleteFriendButton)
            {
                deleteFriendButton.gameObject.SetActive(false);
            }
        }
        
        // Ranks 1 to 3 get their own badges. Any other value, including 0, uses "icon_rank_d".
        if (rankBG != null)
        {
            if (rank == 1)
            {
                rankBG.spriteName = "icon_rank_a";
            }
            else if (rank == 2)
            {
                rankBG.spriteName = "icon_rank_b";
            }
            else if (rank == 3)
            {
                rankBG.spriteName = "icon_rank_c";
            }
            else
            {
                rankBG.spriteName = "icon_rank_d";
            }
        }
    }

    /// <summary>
    /// Reads the sent-gift record for this friend's ID and uses its CreatedAt in local time, or
    /// DateTime.Now if CreatedAt is not set. If no record exists, the earlier value is kept.
    /// </summary>
    private void Refresh()
    {
        string id = friendObj.Get<string>("ID");
        if (Manager.Parse.ParseGift.SentGiftRecDict.ContainsKey(id))
        {
            ParseObject sentRecord = Manager.Parse.ParseGift.SentGiftRecDict[id];
            lastSentGiftTime = sentRecord.CreatedAt.HasValue ?
                sentRecord.CreatedAt.Value.ToLocalTime() : DateTime.Now;
        }
    }

    private TimeSpan SentGiftRemainTime()
    {
        // 21600 seconds is six hours. For example, a gift sent at 10:00 with a server time of
        // 13:30 leaves 2h30m.
        return lastSentGiftTime.AddSeconds(21600) - ParseController.ServerTime;
    }

    public virtual void Update()
    {
        if (lblRemainTime != null)
        {
            Refresh();
        
            if (SentGiftRemainTime().TotalSeconds > 0)
            {
                sendGiftButton.collider.enabled = false;
                sentGiftIcon.spriteName = "btn_send_heart_gray";
                lblRemainTime.enabled = true;
                // Only the Minutes and Seconds parts are shown, without padding, so 2h05m07s left
                // displays as "5:7".
                lblRemainTime.text = SentGiftRemainTime().Minutes + ":" + SentGiftRemainTime().Seconds;
            }
            else
            {
                sendGiftButton.collider.enabled = true;
                lblRemainTime.enabled = false;
                sentGiftIcon.spriteName = "btn_send_heart";
            }
        }
    }

    // Send Gift
    public void SendGift(Component com, bool state)
    {
        // Acts only when state is false; a true state returns at once.
        if (state)
        {
            return;
        }

        Debug.Log("Gift button clicked");  

        // Sends the player's own TinyID and social name together with the friend's ID and
        // ObjectId. Update calls Refresh every frame, so the cooldown appears once the new record
        // is in SentGiftRecDict.
        StartCoroutine(Manager.Parse.ParseGift.SendGift(MunerisController.Instance.TinyID,
            Manager.UserProfileManager.SocialUsername, 
             friendObj.Get<string>("ID"), friendObj.ObjectId));

        Refresh();
    }
 
    // Delete Friend
    public void RemoveFriend(Component com, bool state)
    {
        if (state)
        {
            return;
        }

        string frdTinyID = friendObj.Get<string>("ID");

        // Removes the friend both through ParseFriend and from the local profile, keyed by the
        // friend's ID. This row itself is not removed or hidden here.
        Manager.Parse.ParseFriend.DeleteFriend(frdTinyID);
        Manager.UserProfileManager.GetSelectedProfile().RemoveSocialFriend(frdTinyID);
    }
}
