/*
 * Localizes the widget it sits on when the language changes. A label gets its text from a txt_ key
 * plus a per-language font size and style, and a sprite gets a per-language atlas and image
 * through ats_ and img_ keys; either may also move to a per-language position. OnLocalize runs
 * from Start, and from OnEnable once Start has run, and it remembers the last language applied so
 * later calls for the same language do nothing.
 */
using UnityEngine;
using System;

/// <summary>
/// Localize widget should be used on labels and sprites.
/// </summary>
[AddComponentMenu("NGUI/UI/EnchancedLocalize")]
[RequireComponent(typeof(UIWidget))]
public class UIEnhancedLocalize : MonoBehaviour
{
    
    public string atlasKey;
    public string imageKey;
    public string textKey;
    public int[] lblSize;
    public bool forcePos=false;
    public Vector3[] localPos;
    public FontStyle[] fontStyle;
    public bool makePixelPerfect=true;

    private string mLanguage;
    private bool mStarted = false;


    public string AtlasKey
    {
        get { return atlasKey; }
        set
        {
            // Adds the ats_ prefix unless it is already there, so 'menu' and 'ats_menu' both store
            // 'ats_menu'; the value must not be null.
            if (value.StartsWith("ats_"))
            {
                atlasKey = value;
            }
            else
            {
                atlasKey = "ats_" + value;
            }
        }
    }

    public string ImageKey
    {
        get { return imageKey; }
        set
        {
            if (value.StartsWith("img_"))
            {
                imageKey = value;
            }
            else
            {
                imageKey="img_"+value;
            }
        }
    }

    public string TextKey
    {
        get { return textKey; }
        set
        {
            if (value.StartsWith("txt_"))
            {
                textKey = value;
            }
            else
            {
                textKey = "txt_" + value;
            }
        }
    }


    void OnLocalize(Localization loc)
    {
        if (mLanguage != loc.currentLanguage)
        {
            UIWidget wdgt = GetComponent<UIWidget>();
            UILabel lbl = wdgt as UILabel;
            UISprite sprite = wdgt as UISprite;

            if (lbl != null)
            {
                // On the first localization with no key set, the label's current text becomes the
                // key, so text entered in the editor serves as the key.
                if (string.IsNullOrEmpty(mLanguage) && string.IsNullOrEmpty(textKey))
                {
                    textKey = lbl.text;
                }
				
				string displayText = textKey;
				// Only keys with the txt_ prefix go through loc.Get; any other key is shown as
				// literal text, e.g. 'Score' appears unchanged.
				if(!string.IsNullOrEmpty(textKey)&&textKey.StartsWith("txt_")){
	                displayText = loc.Get(textKey);
				}
                lbl.text = displayText;
                AdjustLangStyle(lbl);
            }
            else if (sprite != null)
            {

                // The atlas is swapped before the sprite name is set so that the name resolves in
                // that language's atlas; without atlasKey the current atlas is kept.
                sprite.atlas = GetAltasTextrure(loc, sprite.atlas);
                string spriteName = string.IsNullOrEmpty(imageKey)?sprite.spriteName:loc.Get(imageKey);
                sprite.spriteName = spriteName;
                if (makePixelPerfect)
                {
                    sprite.MakePixelPerfect();
                }
            }

            AdjustPosition();
            mLanguage = loc.currentLanguage;
        }
    }

    private Font GetFontTextrure(Localization loc, Font originalAtlas)
    {
        try
        {
            var prefab = (Font)Resources.Load(loc.Get(originalAtlas.name));
            return prefab;

        }
        catch (Exception e)
        {
            Debug.Log("** Exception : fail to load Font, key: " + originalAtlas + ", value: " + loc.Get(originalAtlas.name) + "\n" + NGUITools.GetHierarchy(gameObject) + "\n" + e.Message);
        }
        return originalAtlas;
    }

    private UIFont GetFontTextrure(Localization loc, UIFont originalAtlas)
    {
        try
        {
            // The original font's name is itself the localization key, and its value is the
            // Resources path of a prefab that carries the UIFont.
            GameObject prefab = (GameObject)Resources.Load(loc.Get(originalAtlas.name));
            return prefab.GetComponent<UIFont>();
        }catch(Exception e){
            Debug.Log(this.name);
            Debug.Log("** Exception : fail to load Font, key: " + originalAtlas.name);
            Debug.Log( ", value: " + loc.Get(originalAtlas.name) + "\n" + NGUITools.GetHierarchy(gameObject) + ", " + e.Message);
        }
        return originalAtlas;
    }

    private UIAtlas GetAltasTextrure(Localization loc, UIAtlas originalAtlas)
    {
        try
        {
            if (!string.IsNullOrEmpty(atlasKey))
            {
                // The localized value of atlasKey is a Resources path to a prefab holding a
                // UIAtlas; if the load or the cast throws, the error is logged and the original
                // atlas is returned.
                GameObject prefab = (GameObject)Resources.Load(loc.Get(atlasKey));

                return prefab.GetComponent<UIAtlas>();
            }

        }
        catch (Exception e)
        {

            Debug.Log("** Exception : fail to load Altas, key: " + atlasKey + ", value: " + loc.Get(atlasKey) + "\n" + e.Message);
        }

        return originalAtlas;
    }


    void OnEnable()
	{
        if (mStarted && Localization.instance != null)
        {
            OnLocalize(Localization.instance);
        }
    }

    void Start()
	{ 
        // Make sure all the managers are loaded
        Manager.LoadManager(); 

		mStarted = true;
		if (Localization.instance != null) OnLocalize(Localization.instance);
	}

    void AdjustLangStyle(UILabel lbl)
    {
        // lblSize[x] applies when languages[x] is the current language, so every per-language
        // array must follow the order of Localization's languages list.
        for (int x = 0; x < lblSize.Length; x++)
        {
            if (Localization.instance.currentLanguage == Localization.instance.languages[x].name)
            {
                lbl.fontSize = lblSize[x];
            }
        }

        if (fontStyle.Length > 0)
        {
            for (int x = 0; x < fontStyle.Length; x++)
            {
                if (Localization.instance.currentLanguage == Localization.instance.languages[x].name)
                {
                    lbl.fontStyle = fontStyle[x];
                }
            }
        }
    }

    void AdjustPosition()
    {
        if (localPos.Length > 0)
        {
            for (int x = 0; x < localPos.Length; x++)
            {
                if (Localization.instance.currentLanguage == Localization.instance.languages[x].name)
                {
                    // A zero vector means no move for that language unless forcePos is set, in
                    // which case the widget moves to the local origin.
                    if (localPos[x] != Vector3.zero || forcePos)
                    {
                        this.transform.localPosition = localPos[x];
                    }
                }
            }
        }
    }
}
