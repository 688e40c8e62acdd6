/*
 * Popup that offers to unlock a dungeon for a resource price. A confirm click is accepted only
 * while the confirm button is active with an enabled collider and the popup is ready and showing.
 * It then runs the purchase, reports Confirm to the response handler and asks the popup manager to
 * hide this popup by its show ticket.
 */
using ex2D.Detail;
using UnityEngine;

public class DungeonPopup : BasicPopup
{
    private const string KEY_BUY_UNIT       = "buyUnit";
    private const string KEY_UPGRADE_PRICE  = "unlockPrice";

    [SerializeField]
    private TweenScale animationObject;

    [SerializeField]
    private UISprite dungeonIcon;     
    [SerializeField]
    private UISprite unitIcon;

    [SerializeField]
    private UILabel nameLabel;
    [SerializeField]
    private UILabel descriptionLabel;
    [SerializeField]
    private UILabel priceLabel;
    [SerializeField]
    private UILabel messageLabel;
    
    [SerializeField]
    private UIEnhancedImageButton buyButton;

    [SerializeField]
    private UILabel buyButtonLabel;

    private Definition def;
    private Configuration config;

    private int unlockPrice;

    private bool isLocked;

    //The resource to buy the upgrade
    private BuyUnit buyUnit = BuyUnit.Gems;

    private UserProfileManager userProfileMgr;

    public override PopupType GetPopupType()
    {
        return PopupType.Dungeon;
    }
    
    /// <summary>
    /// NGUI onClick callback for the confirm button
    /// </summary>
    /// <param name="go"></param>
    public override void OnClickConfirm(GameObject go)
    {
        // Clicks that arrive while the button is hidden or its collider is off are ignored, so a
        // stray callback cannot start a purchase.
        if (!confirmBtnGO.activeInHierarchy || !confirmBtnGO.collider.enabled)
            return;
        
        if (isReady && isShowing)
        {
            UnlockDungeon();
            
            if (responseHandler != null)
                responseHandler(PopupResponse.Confirm);
            
            Manager.PopupManager.HidePopup(showTicket);
        }
    }
    
    /// <summary>
    /// Unlock dungeon by paying the unlock price with the set resource.
    /// </summary>
    public void UnlockDungeon()
    {
        if (isLocked)
            return;
        
        // Purchase returns a status code. A negative status is answered by calling Purchase again
        // with the negated price, so a failed 250 is followed by a call with -250.
        int status = Manager.UpgradeManager.Purchase(buyUnit, unlockPrice);
        
        if (status < 0)
        {
            Manager.UpgradeManager.Purchase(buyUnit, -unlockPrice);
        }
    }
    
}
