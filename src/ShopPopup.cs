/*
 * Fills a shop popup with package tiles, using the gem package list when the popup type is Shop
 * and the coin list otherwise. Each tile is cloned from shopPackage and set up with its definition
 * key and its index. Tiles are laid out in rows of three. The free-offer button is shown and wired
 * only for the gem shop when offers are available. Escape closes the popup on each frame it is
 * pressed.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Shop popup.
/// </summary>
public class ShopPopup : BasicPopup
{
	#region property
	[SerializeField]
	private GameObject freeCoinsBtnGO;
	[SerializeField]
	private Transform package;
	[SerializeField]
	private ShopPackage shopPackage;
	[SerializeField]
	private AudioClip audioClip;
	[SerializeField]
	private GameObject bg;
	private AudioSource playingClip;
	
	private Definition def;
	#endregion
	#region method
	void Update() {
		if(InputControl.TryKeyDown(KeyCode.Escape)) {
			OnClickClose(this.gameObject);
		}
	}
	
	/// <inheritdoc />
	public override void SetupUI (Hashtable pAttributeHash)
	{
		base.SetupUI (pAttributeHash);

		ShopPackage sPackage;
		List<string> packageList = new List<string>(); 
		ArrayList aryList;
		
		float packWidth;

		if (popupType == PopupType.Shop) {
			aryList = ConfigGroup.PackageConfig.GetGemPackageList();
			packWidth = 215F;
		}
        else
        {
            aryList = ConfigGroup.PackageConfig.GetCoinPackageList();
            packWidth = 270F;
        }

        // Only each definition's key is collected, and that key is later passed on to its tile.
        foreach (object pkgObj in aryList)
		{		
			Definition def = (Definition)pkgObj;
			
			packageList.Add(def.Key);
		}
		
		int count = 0;
		foreach (string pkgItem in packageList) {
			 
			sPackage = (ShopPackage)Instantiate(shopPackage); 
			Transform objTransform = (sPackage as ShopPackage).gameObject.transform;
			objTransform.parent = package;
			objTransform.localScale = Vector3.one;
			
			// The position starts from Vector3.one, so z stays 1. The first three tiles sit at y 0
			// and later ones at y -170, with x cycling by count % 3; at gem width 215, tile 4
			// lands at x 215, y -170.
			Vector3 localPos = Vector3.one;
			if(count < 3) {
				localPos.x = packWidth * (count % 3);
				localPos.y = 0;
			} else {
				localPos.x = packWidth * (count % 3);
				localPos.y = -170;
				
			}
			objTransform.localPosition = localPos;
			(sPackage as ShopPackage).SetupPackage( pkgItem, count );
			count++;
		}





        if (!Manager.M3Wrapper.HasOffers() || popupType != PopupType.Shop )
        {
            freeCoinsBtnGO.SetActive(false);
            freeCoinsBtnGO.collider.enabled = false;
        }
        else
        {
            UIButtonEventDispatcher btnEvent = freeCoinsBtnGO.GetComponent<UIButtonEventDispatcher>();
            if (btnEvent != null)
            {
                btnEvent.ClickHandler += FreeGemPressed;
            }
        }
		
	}

    /// <summary>
    /// Freegem Engagement
    /// </summary>
    /// <param name="sender"></param>
    public void FreeGemPressed(GameObject sender)
    {
        Debug.Log("on FreeGemPressed!!!");
        Manager.M3Wrapper.ShowOffers();
    }


	#endregion
} // End of ShopPopup
