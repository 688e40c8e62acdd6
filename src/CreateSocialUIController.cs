/*
 * Runs a sign-up screen that takes a player name and an optional invitation code and asks
 * Manager.Parse to create the user. Results come back through two callbacks that are attached in
 * OnEnable and detached in OnDisable. InvitationCallBack records whether the code was accepted.
 * CreateUserCallBack then shows either a plain success popup or a reward popup, crediting gift
 * items to the selected profile first. The reward branch is taken only if InvitationCallBack(true)
 * has already run when CreateUserCallBack arrives. Both success popups send their responses to
 * OnClickCreateAccPopup, which changes scene only after the popup was confirmed and has finished
 * hiding.
 */
using UnityEngine;
using System.Collections;
using Parse;
public class CreateSocialUIController : MonoBehaviour
{   
    [SerializeField]
    private UILabel lblPlayerName;

    [SerializeField]
    private UILabel lblInviteCode;

    /// <summary>
    /// Set on the account popup's Confirm and read on its FinishHide, so the scene change waits
    /// until the popup has gone. It is never reset to false in this class.
    /// </summary>
    bool pendingToNextScene = false;
    /// <summary>
    /// Set by OnClickInvitationWarning on Confirm. Once true it stays true for the life of this
    /// component.
    /// </summary>
    bool isSkipInvite = false;

    /// <summary>
    /// Use to indicate whether this player is new or old.
    /// Old player doesn't receive gift, so no need to
    /// show gift popup.
    /// </summary>
    bool invitationCodeValid = false;

    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {
        // Runs every frame so a multi-line entry becomes one line before it is sent; for example
        // "Ann\nLee" becomes "Ann Lee".
        if (lblPlayerName.text.Contains("\n"))
        {
            lblPlayerName.text = lblPlayerName.text.Replace("\n", " ");
        }
    }

    public void OnEnable()
    {
        // Subscribing here and unsubscribing in OnDisable keeps one handler per enable, and a
        // disabled screen receives no callbacks.
        Manager.Parse.createNewUserCallback += CreateUserCallBack;
        Manager.Parse.invitationCallback += InvitationCallBack;
    }

    public void OnDisable()
    {
        Manager.Parse.createNewUserCallback -= CreateUserCallBack;
        Manager.Parse.invitationCallback -= InvitationCallBack;
    }

    public void NextButtonClick()
    {
        Localization local = Localization.instance;
        // An empty label shows the localized placeholder, so a trimmed name equal to that
        // placeholder counts as no name. That case shows the red failure popup instead of creating
        // a user.
        if (string.IsNullOrEmpty(lblPlayerName.text) || lblPlayerName.text.Trim() == local.Get("txt_EnterName"))
        {
            Hashtable messageSetting = new Hashtable();
            messageSetting.Add("Title", local.Get("txt_FailTitle"));
            messageSetting.Add("Message", local.Get("txt_UserNameIncorrect"));
            messageSetting.Add("CloseButtonVisible", "false"); 
            messageSetting.Add("CancelButtonVisible", "false");            
            messageSetting.Add("Image", "icon_notice");
            messageSetting.Add("PopupBG", "bg_popup_red");
            Manager.PopupManager.ShowPopup(PopupType.Message, null, messageSetting);
        }
        else
        {
            string invitationCode = lblInviteCode.text;
            // The same placeholder test applies to the code. An empty code or the placeholder text
            // sends a name-only request; any other text is passed as an invitation code. Trimming
            // is used only for the comparison, and the untrimmed text is what gets sent.
            if (string.IsNullOrEmpty(invitationCode) || lblInviteCode.text.Trim() == 
                local.Get("txt_EnterInvitationCode"))
            { // Not use invitation code
                Manager.Parse.CreateUser(lblPlayerName.text);
            }
            else
            { // When invitation code available do the following
                Manager.Parse.CreateUser(lblPlayerName.text, lblInviteCode.text);
            }
        }
    }

    public void CreateUserCallBack(bool success, string id = "")
    {
        // A failed creation shows nothing from this handler.
        if (success)
        {
            if (invitationCodeValid == true)
            {
                // The "ItemGift" child maps each item internal key to a quantity string. For each
                // entry the loop appends "icon,qty;" to gift and adds the quantity to the
                // profile's in-game item count. For example, entries A:"2" and B:"1" with icons iA
                // and iB give "iA,2;iB,1;" and add 2 to A and 1 to B.
                Definition rewardInfo = ConfigGroup.GiftConfig.GetDefinitionByInternalKey("AddFriendGift");

                Debug.Log("Show reward " + rewardInfo.Key + 
                    " to " + Manager.UserProfileManager.GetSelectedProfile().SaveSlotKey);

                string gift = string.Empty;
                Definition childRewardDef = (Definition)rewardInfo.ChildObjectMap["ItemGift"];

                foreach (string internalKey in childRewardDef.AttributeMap.Keys)
                {
                    Definition itemInfo = ConfigGroup.ItemConfig.GetDefinitionByInternalKey(internalKey);

                    // the gift format is %icon,%qty;%icon,%qty
                    gift += itemInfo.GetAttributeValue("icon");
                    gift += "," + (string)childRewardDef.AttributeMap[internalKey] + ";";
                    Manager.UserProfileManager.GetSelectedProfile().GetItemInfo(UserProfile.ItemDictIndex.InGameItem)[internalKey].Qty += int.Parse((string)childRewardDef.AttributeMap[internalKey]);
                }
                // The profile is saved once, after every quantity in the loop has been added.
                Manager.UserProfileManager.GetSelectedProfile().SaveUserProfile();

                Localization local = Localization.instance;
                Hashtable messageSetting = new Hashtable();
                messageSetting.Add("Title", local.Get("txt_SuccessTitle"));
                messageSetting.Add("Message", local.Get("txt_InvitationSuccessMsg"));
                messageSetting.Add("CloseButtonVisible", "False"); // Never use boolean, more safety
                messageSetting.Add("CancelButtonVisible", "False");
                messageSetting.Add("Image", "icon_comfirm");
                messageSetting.Add("PopupBG", "bg_popup_green");
                // The popup receives the built icon/quantity string so it can list the rewarded
                // items.
                messageSetting.Add("RewardedItem", gift);
                Manager.PopupManager.ShowPopup(PopupType.Reward, OnClickCreateAccPopup, messageSetting);
            }
            else
            {
                Localization local = Localization.instance;
                Hashtable messageSetting = new Hashtable();
                messageSetting.Add("Title", local.Get("txt_SuccessTitle"));
                messageSetting.Add("Message", local.Get("txt_AccountCreatedMsg"));
                messageSetting.Add("CloseButtonVisible", "false");
                messageSetting.Add("CancelButtonVisible", "false");
                messageSetting.Add("Image", "icon_caution");
                messageSetting.Add("PopupBG", "bg_popup_green");
                Manager.PopupManager.ShowPopup(PopupType.Message, OnClickCreateAccPopup, messageSetting);
            }
        }
    }
    /// <summary>
    /// On failure, shows a red popup with no response handler, so the flow stops here. Success only
    /// sets the flag; nothing in this class sets it back to false.
    /// </summary>
    public void InvitationCallBack(bool success, string id = "")
    {
        if (!success)
        {
            Localization local = Localization.instance;
            Hashtable messageSetting = new Hashtable();
            messageSetting.Add("Title", local.Get("txt_FailTitle"));
            messageSetting.Add("Message", local.Get("txt_InvitationFailMsg"));
            messageSetting.Add("CloseButtonVisible", "false");
            messageSetting.Add("CancelButtonVisible", "false");
            messageSetting.Add("Image", "icon_notice");
            messageSetting.Add("PopupBG", "bg_popup_red");
            Manager.PopupManager.ShowPopup(PopupType.Message, null, messageSetting);
        }
        else
        {
            // mark this one as invitationCode valid
            invitationCodeValid = true;
        }
    }
    /// <summary>
    /// Confirm only marks the flag. The scene change happens on the later FinishHide, and a
    /// FinishHide without an earlier Confirm does nothing.
    /// </summary>
    public void OnClickCreateAccPopup(PopupResponse type)
    {
        switch (type)
        {
            case PopupResponse.Confirm:
                pendingToNextScene = true;
                break;
            case PopupResponse.FinishHide:
                {
                    Debug.Log("**** OnClickCreateAccPopup " + pendingToNextScene);
                    if (pendingToNextScene)
                    {
                        Manager.Parse.NextScene(false);
                    }
                }
                break;
        }
    }
    /// <summary>
    /// Confirm followed by FinishHide creates the user from the name alone, without a code. Cancel
    /// leaves isSkipInvite unchanged, so the later FinishHide creates nothing unless an earlier
    /// Confirm already set it.
    /// </summary>
    public void OnClickInvitationWarning(PopupResponse type)
    {
        switch (type)
        {
            case PopupResponse.Confirm:
                isSkipInvite = true;
                break;
            case PopupResponse.Cancel:
                break;
            case PopupResponse.FinishHide:
                {
                    if (isSkipInvite)
                    {
                        Manager.Parse.CreateUser(lblPlayerName.text);
                    }
                }
                break;
        }
    }
}
