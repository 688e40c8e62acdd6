/*
 * Sign-in popup for the Google Play games service. SetupUI labels the login button Logout or Login
 * and shows the achievements button only while the user is authenticated. The Google Plus click
 * toggles the sign-in state, refreshes the same two widgets and then closes the popup.
 */
using System.Collections;
using UnityEngine;

public class GooglePopup : BasicPopup 
{
	#region Annotation1 - Local Variable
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

	[SerializeField]
	protected GameObject achButton;

	[SerializeField]
	protected GameObject googlePlusButton;
	
	[SerializeField]
	protected UILabel loginText;

	public Transform CustomePrefParent
	{
		get
		{
			return customePrefParent;
		}
	}

	public GameObject ConfirmBtn
	{
		get
		{
			return confirmBtnGO;
		}
	}

	#endregion
	
	public override void SetupUI(Hashtable pAttributeHash)
	{	
		base.SetupUI (pAttributeHash);

		if(GameCenterManager.Instance.IsUserAuthenticated())
		{
			loginText.text = Localization.instance.Get("txt_Logout");
			achButton.SetActive(true);
		}
		else
		{
			loginText.text = Localization.instance.Get("txt_Login");
			achButton.SetActive(false);
		}
	}
	
	public void GooglePlusClicked()
	{
		Debug.Log("OnClickGooglePlus,  login status : " + GameCenterManager.Instance.IsUserAuthenticated());
		
		// The sign-out path casts Social.Active to the Play Games platform, so it needs that
		// platform to be the active social implementation.
		if(GameCenterManager.Instance.IsUserAuthenticated())
		{
			((GooglePlayGames.PlayGamesPlatform)Social.Active).SignOut();
			
			// Authentication is read again after SignOut, and the widgets change only if sign-out
			// has already taken effect.
			if(!GameCenterManager.Instance.IsUserAuthenticated())
			{
				loginText.text = Localization.instance.Get("txt_Login");
				achButton.SetActive(false);
			}
		}
		else
		{
			// Sign-in is started through the services manager, and the label flips to Logout only
			// if authentication is already true when the call returns.
			GameServicesManager.Instance.Initialize();
			
			if(GameCenterManager.Instance.IsUserAuthenticated())
			{
				loginText.text = Localization.instance.Get("txt_Logout");
				achButton.SetActive(true);
			}
		}
		
		OnClickClose(closeBtnGO);
	}
	
	public void AchBtnClicked()
	{
		if(GameCenterManager.Instance.IsUserAuthenticated())
			GameServicesManager.Instance.ShowNativeAchievements();
	}
}
