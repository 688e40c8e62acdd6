/*
 * Fills a revive popup from an attribute hash with button labels, a coin count, a potion count, a
 * subtitle and a row of item icons built from a comma-separated list of sprite names. Each key is
 * optional and changes only the widgets it names. The close button is always hidden, and isReady
 * is set once setup ends.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// Revive continue popup.
/// </summary>
public class RevivePopup : BasicPopup
{
	#region property
	
	[SerializeField]
	private UILabel coinNum;
	[SerializeField]
	private UILabel gemNum;
	[SerializeField]
	private Transform itemPanel;
	[SerializeField]
	private UISprite iconPrefab;
	[SerializeField]
    private UILabel subTitle;
	
	private Definition def;
	private Configuration config;
	#endregion
	#region method
    private int iconScale = 56;
	public override void SetupUI (Hashtable pAttributeHash)
	{
		base.SetupUI (pAttributeHash);
	    UILabel confirmBtnLabel = confirmBtnGO.GetComponentInChildren<UILabel>() as UILabel;
	    UILabel cancelBtnLabel = cancelBtnGO.GetComponentInChildren<UILabel>() as UILabel;

        // When a confirm label is given, the cancel button is shown with a single space as its
        // label; the no-label check below can then replace that with real text.
        if (pAttributeHash.ContainsKey(ATTKEY_POPUP_YES_BTN_LABEL))
        {
            confirmBtnLabel.text = (string)pAttributeHash[ATTKEY_POPUP_YES_BTN_LABEL];
            cancelBtnGO.gameObject.SetActive(true);
            cancelBtnLabel.text = " ";
        }
        closeBtnGO.gameObject.SetActive(false);

        if (pAttributeHash.ContainsKey(ATTKEY_POPUP_NO_BTN_LABLE))
        {
            cancelBtnGO.gameObject.SetActive(true);
            cancelBtnLabel.text = (string)pAttributeHash[ATTKEY_POPUP_NO_BTN_LABLE];
        } 

        if (pAttributeHash.ContainsKey("PickedCoinNum"))
        {
            coinNum.text = " x " + (string)pAttributeHash["PickedCoinNum"];
        } 

        if (pAttributeHash.ContainsKey(ATTKEY_POPUP_SUBTITLE)) {
            subTitle.text = (string)pAttributeHash[ATTKEY_POPUP_SUBTITLE];
        }
        if (pAttributeHash.ContainsKey("revivePotionQty"))
        {
            // The value is concatenated without a string cast, so a number stored under this key
            // also works.
            gemNum.text = " x " + pAttributeHash["revivePotionQty"];    
        }       


        if (pAttributeHash.ContainsKey("PickedItemIcons"))
        {
            string[] item = ((string)pAttributeHash["PickedItemIcons"]).Split(',');
            // Icons are 64 units apart and centred on zero, so three names give x -64, 0 and 64.
            int iconX = -32 * (item.Length - 1);
            for (int i = 0 ; i < item.Length ; ++i)
            {
                UISprite icon = (UISprite)Instantiate(iconPrefab);
                icon.spriteName = item[i];
                icon.MakePixelPerfect();

                Transform iconTransform = icon.transform;
                iconTransform.parent = itemPanel;
                // Width is forced to iconScale and height keeps the pixel-perfect aspect ratio, so
                // a 112 by 84 sprite becomes 56 by 42.
                iconTransform.localScale = new Vector3(iconScale, iconTransform.localScale.y * (iconScale / iconTransform.localScale.x), 1f);
                iconTransform.localPosition = new Vector3((float)iconX, 0, 1);
                iconX += 64;
            }
        }
		isReady = true;
	}
    #endregion
} // End of RevivePopup
