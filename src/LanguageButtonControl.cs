using UnityEngine;
using System;

/// <summary>
/// Language buttons. The button index equals the GameLanguage value.
/// </summary>
public class LanguageButtonControl : MonoBehaviour 
{
    [SerializeField]
    private UIButtonEventDispatcher[] langButtonDispatchers;
	
	[SerializeField]
	private UISprite leftCurrentLangCircle;
	
	[SerializeField]
	private UISprite rightCurrentLangCircle;

    
    [SerializeField]
    private UILabel lblCurrentLang;
    
    // 4 langauge may not be the limit, in case
    // Always add into the layout to be OK
    
    // The index of the language.
    // When do the confirm with these button,
    // set this field as the one you clicked, than go to the Popup callback
    // and do the change of language
    private int selectLangIndex;
    
    private void Start()
    {
        foreach(UIButtonEventDispatcher btnDispatcher in langButtonDispatchers)
        {
            // This subscribes every button, and the loop below subscribes the shown ones again, so
            // one click can fire the handler twice.
            btnDispatcher.ClickHandler += HandleLanguageButtonClick;
        }
		
		//set up
		for(int i = 0; i < langButtonDispatchers.Length; ++i)
		{
			if(i < Localization.instance.languages.Length)
			{
				langButtonDispatchers[i].ClickHandler += HandleLanguageButtonClick;
				
				UILabel label = langButtonDispatchers[i].GetComponentInChildren<UILabel>();
				if(label != null)
				{
					// Each button is labelled with the txt_Eng entry taken from language i.
					label.text = Localization.instance.Get("txt_Eng", i);
				}
            
				if(Manager.UserProfileManager.CurrentLanguage == (GameLanguage)i)
				{
					UISprite highlight = langButtonDispatchers[i].GetComponentInChildren<UISprite>();
					if(highlight != null)
					{
						highlight.spriteName = "btn_common_a_small_blue";
					}
				}
			}
			else
			{
				// Buttons beyond the available languages are hidden.
				langButtonDispatchers[i].gameObject.SetActive(false);
			}
		}
    }

    private void HandleLanguageButtonClick(GameObject sender)
    {       
		// find the right one
		for(int i = 0; i < langButtonDispatchers.Length; ++i)
		{
			if(sender == langButtonDispatchers[i].gameObject)
			{
				// Choosing the current language does nothing.
				if(Manager.UserProfileManager.CurrentLanguage != (GameLanguage)i)
				{
					selectLangIndex = i;
					OnSelectedLanguage(selectLangIndex);
					break;
				}
			}
		}
    }
	
	private void OnSelectedLanguage(int langIndex)
	{       
        Manager.UserProfileManager.CurrentLanguage = (GameLanguage)langIndex;
        // Localization selects the language by the enum name, so the enum names must match the
        // language names.
        Localization.instance.currentLanguage = Enum.GetName(typeof(GameLanguage), Manager.UserProfileManager.CurrentLanguage);
        // Update all
		Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.Option);
	}
	
	private void MsgPopupHandler(PopupResponse response)
	{
		switch(response)
		{
			case PopupResponse.Confirm:
				OnSelectedLanguage(selectLangIndex);
				break;
			case PopupResponse.Cancel:
			case PopupResponse.Close:
				break;
		}
	}
}
