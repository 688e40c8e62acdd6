using System;
using UnityEngine;
using Parse;

/// <summary>
/// the gift list item is used to display the content of the gift.
/// e.g. your friend John sends you some treasure
/// </summary>
public class GiftListItem : MonoBehaviour
{
    [SerializeField]
    private UISprite overLay;

    [SerializeField]
    private UILabel lblGiftName;

    [SerializeField]
    private UILabel lblFrdName;

    [SerializeField]
    private UILabel lblReceiveTime;

    [SerializeField]
    private UISprite iconGift;

    [SerializeField]
    private UISprite iconState;

    /// <summary>
    /// setup the gift list item with the gift.
    /// it will look up the name and icon of the gift with the definition key.
    /// </summary>
    /// <param name="giftObject">ParseObject which contains the gift information.</param>
    public void SetupCell(ParseObject giftObject)
    {
        Localization local = Localization.instance;
        string key = giftObject.Get<string>("GiftKey");
        int qty = giftObject.Get<int>("GiftQuantity");
        // The gift key picks both the configuration and the definition inside it.
        Configuration config = ConfigGroup.GetConfigByKey(key);
        Definition def = config.GetDefinitionByInternalKey(key);

        if (def.AttributeMap.ContainsKey("name"))
        {
            lblGiftName.text = local.Get(def.GetAttributeValue("name"));
        }
        else
        {
            lblGiftName.text = string.Empty;
        }

        if (def.AttributeMap.ContainsKey("icon"))
        {
            iconGift.spriteName = def.GetAttributeValue("icon");
        }

        ParseObject senderObj = giftObject.Get<ParseObject>("Sender");
        lblFrdName.text = string.Format(Localization.instance.Get("txt_GiftBoxSentBy"),senderObj.Get<string>("Name"));

        DateTime receivedTime = giftObject.CreatedAt.HasValue ?
                                    giftObject.CreatedAt.Value.ToLocalTime() : DateTime.Now;

        // Elapsed time since receipt, despite the name timeRemain.
        TimeSpan timeRemain = ParseController.ServerTime - receivedTime; 
        lblReceiveTime.text = FormatReceiveTime(timeRemain);

        bool claimed = giftObject.Get<bool>("Claimed");
        // A gift counts as accepted if it was already claimed, or is still unclaimed within 7200
        // seconds (2 hours) of being received; otherwise it is shown as expired.
        if ((claimed == false && ParseController.ServerTime < receivedTime.AddSeconds(7200)) || claimed == true)
        {
            // The Read flag makes the item grant happen only the first time the gift is displayed.
            if (false == giftObject.Get<bool>("Read"))
            {
                // add the gift quantity of the item, capped at 99
                UserProfile userProfile = Manager.UserProfileManager.GetSelectedProfile();
                if (userProfile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem).ContainsKey(key))
                {
                    // The quantity is capped at 99; an item the profile does not already hold is
                    // not added.
                    userProfile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem)[key].Qty = 
                        Math.Min(99, userProfile.GetItemInfo(UserProfile.ItemDictIndex.InGameItem)[key].Qty + qty);
                }
                
            }

            iconState.spriteName = "stamp_accepted";
            overLay.enabled = false;

            // Set Claimed to true , so we can know some are expire 
            giftObject["Claimed"] = true;
        }
        else
        {
            iconState.spriteName = "stamp_expired";
            overLay.enabled = true;
        }

        // Set read flag after we are finish
        giftObject["Read"] = true;
    }

    private string FormatReceiveTime(TimeSpan time)
    {
        Localization local = Localization.instance;

        // Anything older than 3 days is shown as 3 days.
        if (time.TotalDays > 3)
        {
            return string.Format(local.Get("txt_GiftBoxTime"), 3); // X days ago
        }
        else if ((int)time.TotalDays > 0)
        {
            return string.Format(local.Get("txt_GiftBoxTime"), (int)time.TotalDays); // X days ago
        }

        // Under a day shows hours and minutes, e.g. 5h 20m gives hours 5, minutes 20.
        return string.Format(local.Get("txt_HourMinsAgo"), (int)time.TotalHours, time.Minutes); // X hour Y mins ago
    }
}
