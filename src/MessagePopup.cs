/*
 * Fills a message popup from a Hashtable of string attributes after the base setup: a background
 * sprite, an optional image with its scale, position, background and caption, and an optional
 * banner with text. Each attribute applies only when its key is present and its widget is
 * assigned, so absent keys leave the prefab's state as it is. Position and scale values are "x,y"
 * strings parsed with the invariant culture; a wrong number of parts is skipped, while non-numeric
 * parts make float.Parse throw.
 */
using System;
using System.Collections;
using System.Globalization;
using UnityEngine;

/// <summary>
/// MessageContent View
/// </summary>
public class MessagePopup : BasicPopup
{
    public const string ATTKEY_POPUP_BG = "PopupBG";
    public const string ATTKEY_POPUP_IMAGE = "Image";
    public const string ATTKEY_POPUP_IMAGE_SCALE = "ImageScale";
    public const string ATTKEY_POPUP_IMAGE_POS = "ImagePosition";
    public const string ATTKEY_POPUP_IMAGEBG_POS = "ImageBGPosition";
    public const string ATTKEY_POPUP_IMAGE_TEXT = "ImageText";
    public const string ATTKEY_POPUP_IMAGE_TEXT_POS = "ImageTextPosition";
    public const string ATTKEY_POPUP_BANNER_VISIBLE = "BannerVisible";
    public const string ATTKEY_POPUP_BANNER = "Banner";
    public const string ATTKEY_POPUP_BANNER_TEXT = "BannerText";

    [SerializeField]
    protected UISprite popupBG;
    [SerializeField]
    protected UISprite image;
    [SerializeField]
    protected UISprite imageBG;
    [SerializeField]
    protected UILabel imageText;
    [SerializeField]
    protected UISprite banner;
    [SerializeField]
    protected UILabel bannerText;
    [SerializeField]
    protected Transform customePrefParent;
    public Transform CustomePrefParent
    {
        get { return customePrefParent; }
    }
    public GameObject ConfirmBtn
    {
        get { return confirmBtnGO; }
    }
    public override void SetupUI(Hashtable pAttributeHash)
    {
        base.SetupUI(pAttributeHash);
        if (popupBG && pAttributeHash.ContainsKey(ATTKEY_POPUP_BG))
        {
            popupBG.spriteName = (string)pAttributeHash[ATTKEY_POPUP_BG];
        }

        if (image)
        {
            if (pAttributeHash.ContainsKey(ATTKEY_POPUP_IMAGE))
            {
                image.spriteName = (string)pAttributeHash[ATTKEY_POPUP_IMAGE];
                // Pixel-perfect sizing happens before ImageScale is read, so an explicit scale is
                // set after it.
                image.MakePixelPerfect();
                image.enabled = true;
                if (imageBG) imageBG.enabled = true;

                if (pAttributeHash.ContainsKey(ATTKEY_POPUP_IMAGE_SCALE))
                {
                    // For example "0.5,2" becomes localScale (0.5, 2, 1), and z stays 1.
                    string[] sp = ((string)pAttributeHash[ATTKEY_POPUP_IMAGE_SCALE]).Split(',');
                    if (sp.Length == 2)
                    {
                        image.cachedTransform.localScale = new Vector3(float.Parse(sp[0], CultureInfo.InvariantCulture), float.Parse(sp[1], CultureInfo.InvariantCulture), 1f);
                    }
                }
                if (pAttributeHash.ContainsKey(ATTKEY_POPUP_IMAGE_POS))
                {
                    string[] sp = ((string)pAttributeHash[ATTKEY_POPUP_IMAGE_POS]).Split(',');
                    if (sp.Length == 2)
                    {
                        // The image and its background share x and y but take z -3 and -2, which
                        // keeps a fixed depth order between them.
                        image.cachedTransform.localPosition = new Vector3(float.Parse(sp[0], CultureInfo.InvariantCulture), float.Parse(sp[1], CultureInfo.InvariantCulture), -3f);
                        if (imageBG) imageBG.cachedTransform.localPosition = new Vector3(float.Parse(sp[0], CultureInfo.InvariantCulture), float.Parse(sp[1], CultureInfo.InvariantCulture), -2f);
                    }
                }
            }

            // This runs after ImagePosition, so it overrides the background position copied from
            // the image, and it works even when no Image key is given.
            if (imageBG && pAttributeHash.ContainsKey(ATTKEY_POPUP_IMAGEBG_POS))
            {
                string[] sp = ((string)pAttributeHash[ATTKEY_POPUP_IMAGEBG_POS]).Split(',');
                if (sp.Length == 2)
                {
                    imageBG.cachedTransform.localPosition = new Vector3(float.Parse(sp[0], CultureInfo.InvariantCulture), float.Parse(sp[1], CultureInfo.InvariantCulture), -2f);
                }
            }

            // Caption settings sit inside the image check, so they are ignored when no image
            // widget is assigned.
            if (imageText)
            {
                if (pAttributeHash.ContainsKey(ATTKEY_POPUP_IMAGE_TEXT))
                {
                    imageText.text = (string)pAttributeHash[ATTKEY_POPUP_IMAGE_TEXT];
                    imageText.enabled = true;
                }
                if (pAttributeHash.ContainsKey(ATTKEY_POPUP_IMAGE_TEXT_POS))
                {
                    string[] sp = ((string)pAttributeHash[ATTKEY_POPUP_IMAGE_TEXT_POS]).Split(',');
                    if (sp.Length == 2)
                    {
                        imageText.cachedTransform.localPosition = new Vector3(float.Parse(sp[0], CultureInfo.InvariantCulture), float.Parse(sp[1], CultureInfo.InvariantCulture), -3f);
                    }
                }
            }
        }

        if (banner)
        {
            // BannerVisible must be a string that bool.Parse accepts, such as "true" or "False";
            // anything else throws. A missing key or a false value hides both the banner and its
            // text.
            if (pAttributeHash.ContainsKey(ATTKEY_POPUP_BANNER_VISIBLE) && bool.Parse((string)pAttributeHash[ATTKEY_POPUP_BANNER_VISIBLE]))
            {
                // When the banner is visible, its sprite and its text are each enabled only if
                // their own key is present.
                if (pAttributeHash.ContainsKey(ATTKEY_POPUP_BANNER))
                {
                    banner.spriteName = (string)pAttributeHash[ATTKEY_POPUP_BANNER];
                    banner.MakePixelPerfect();
                    banner.enabled = true;
                }
                if (pAttributeHash.ContainsKey(ATTKEY_POPUP_BANNER_TEXT))
                {
                    bannerText.text = (string)pAttributeHash[ATTKEY_POPUP_BANNER_TEXT];
                    bannerText.enabled = true;
                }

            }
            else
            {
                banner.enabled = false;
                bannerText.enabled = false;
            }
        }
    }
}
