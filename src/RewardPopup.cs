/*
 * Builds a reward popup from an attribute hash: an optional background sprite, a bottom message,
 * and a main image with an optional scale and position given as "x,y" strings. It also builds a
 * row of reward items from a semicolon-separated list of "icon,qty" pairs. Each item is cloned
 * from itemPrefab into itemPanel and spread across a 350-unit width. Widgets left unassigned in
 * the editor are skipped by the null checks.
 */
using UnityEngine;
using System.Collections;
using System.Globalization;

/// <summary>
/// Reward popup.
/// </summary>
public class RewardPopup : BasicPopup
{
	public const string KEY_REWARDED_ITEM = "RewardedItem";
	public const int INDEX_REWARD_ICON = 0;
	public const int INDEX_REWARD_QTY = 1;	
	
	#region property
	
	[SerializeField]
	protected UISprite popupBG;
	[SerializeField]
	protected UISprite image;
	[SerializeField]
	protected UISprite imageBG;
    [SerializeField]
    private UILabel bottomMessage;
	[SerializeField]
	private Transform itemPanel;
	[SerializeField]
	private GameObject itemPrefab;
	
	private Definition def;
	private Configuration config;
    private int ITEM_PANEL_WIDTH = 350;
	#endregion
	#region method
	
	///<inheritdoc />
	override public PopupType GetPopupType () {
		return popupType;
	}
	
	///<inheritdoc />
	override public void SetupUI (Hashtable pAttributeHash)
	{
		base.SetupUI (pAttributeHash);

		if (popupBG && pAttributeHash.ContainsKey("PopupBG"))
			popupBG.spriteName = (string)pAttributeHash["PopupBG"];

        if (bottomMessage && pAttributeHash.ContainsKey("BottomMessage"))
			bottomMessage.text = (string)pAttributeHash["BottomMessage"];

		if (image && pAttributeHash.ContainsKey("Image")) {
			image.spriteName = (string)pAttributeHash["Image"];
			image.MakePixelPerfect();
			image.enabled = true;

			if (imageBG)
				imageBG.enabled = true;

			if(pAttributeHash.ContainsKey("ImageScale")) {
				string[] position = ((string)pAttributeHash["ImageScale"]).Split(',');
				if(position.Length == 2) {
					// Numbers are parsed with the invariant culture, so a dot is the decimal
					// separator whatever the device locale; a value without exactly one comma is
					// ignored.
					image.cachedTransform.localScale = new Vector3(float.Parse(position[0], CultureInfo.InvariantCulture), float.Parse(position[1], CultureInfo.InvariantCulture), 1);
				}
			}
			if(pAttributeHash.ContainsKey("ImagePosition")) {
				string[] position = ((string)pAttributeHash["ImagePosition"]).Split(',');
				if(position.Length == 2) {
					// The image sits at z -3 and its background at z -2, on the same x and y, so
					// the two stay aligned.
					image.cachedTransform.localPosition = new Vector3(float.Parse(position[0], CultureInfo.InvariantCulture), float.Parse(position[1], CultureInfo.InvariantCulture), -3);
					if(imageBG)
						imageBG.cachedTransform.localPosition = new Vector3(float.Parse(position[0], CultureInfo.InvariantCulture), float.Parse(position[1], CultureInfo.InvariantCulture), -2);
				}
			}
		}

		if (pAttributeHash.ContainsKey(KEY_REWARDED_ITEM)) {
			string[] item = ((string)pAttributeHash[KEY_REWARDED_ITEM]).Split(';');
            // The segment after the final semicolon is never read, so the list is expected to end
            // with ';'; "a,1;b,2;" splits into three parts and yields two items.
            for (int i = 0; i < item.Length - 1; i++)
            {
                string[] curData = item[i].Split(',');
                // Entries that are not exactly an icon and a quantity are skipped, but i still
                // advances, so their slot stays empty.
                if (curData.Length == 2)
                {
                    GameObject itemObject = (GameObject)Instantiate(itemPrefab);
                    UISprite rewardImage = Radical.Find<UISprite>(itemObject.gameObject, "Icon");
                    rewardImage.spriteName = curData[INDEX_REWARD_ICON];

                    UILabel rewardNum = itemObject.GetComponentInChildren<UILabel>();
                    rewardNum.text = "x " + curData[INDEX_REWARD_QTY];

                    itemObject.transform.parent = itemPanel;
                    itemObject.transform.localScale = Vector3.one;
                    Vector3 itemLocalPos = Vector3.zero;
                    if (item.Length > 2)
                    {
                        // Spacing is integer division over the width, starting at -175.
                        // "a,1;b,2;c,3;" has four parts, so 350 / 2 = 175 and the items land at x
                        // -175, 0 and 175; a single item sits at 0.
                        itemLocalPos.x = i * (ITEM_PANEL_WIDTH / (item.Length - 2)) - ITEM_PANEL_WIDTH / 2;
                    }
                    else
                    {
                        itemLocalPos.x = 0;
                    }
                    itemObject.transform.localPosition = itemLocalPos;

                }
            }
			
		}
		
		isReady = true;
	}

	#endregion
} // End of RewardPopup
