using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;


public class DialogPopup : BasicPopup
{
	#region CONST
	/// <summary>
	/// Dialog popup setup attribute. (When call the SetupPopup method from child class, 
	/// adding these key so that you can action and set the common item) 
	/// </summary>
	public const string ATTKEY_POPUP_MSG_LIST				= "MessageList";				// Popup Dialog Message List
	public const string ATTKEY_POPUP_MSG_VO_LIST			= "MessageVOList";				// Popup Dialog Message Voice Over List
	public const string ATTKEY_POPUP_ARROW_POINT			= "ArrowPoint";					// Popup Dialog Arrow Point
	public const string ATTKEY_POPUP_ARROW_DIRECTION		= "ArrowDirection";				// Popup Dialog Arrow Direction
	public const string ATTKEY_POPUP_BOSS_DIALOG			= "BossDialog";					// Popup Dialog Boss Dialog
	private const string RESOURCE_STAGE_VO_DIR				= "Sound/VO/Story/";			// Voice over SFX directory
	#endregion
	
	#region MEMBER
	/// <summary>
	/// The message hash.
	/// </summary>
	private Hashtable		messageHash;
	private Hashtable		messageVOHash;
	/// <summary>
	/// Message indices are one-based. They run from 1 up to the number of entries in messageHash,
	/// whose keys are index strings such as "1" and "2".
	/// </summary>
	private uint			currentMsgIndex		= 0;
	/// <summary>
	/// This index selects the voice-over clip. It is formatted as three digits, so 7 becomes "007".
	/// </summary>
	private uint			currentSFXIndex		= 0;
	
	/// <summary>
	/// The typewriter effect of the message.
	/// </summary>
	[SerializeField]
	private TypewriterEffectAdv typeEffect;
	
	[SerializeField]
	private UISprite 		arrowPoint;

	[SerializeField]
	private UISprite 		baseSprite;		
	
	/// <summary>
	/// The pause button.
	/// </summary>
	[SerializeField]
	private GameObject 		pauseBut;
	private AudioSource 	playingSfx;
	
	private static Dictionary<string, int> mt;
	#endregion
	
	#region MONOBEHAVIOUR
	public override PopupType GetPopupType ()
	{
		return PopupType.Dialog;
	}
	#endregion
	
	#region UPDATE
	/// <summary>
	/// An empty override, which turns off the Escape handling inherited from BasicPopup for
	/// dialogs.
	/// </summary>
	protected override void Update ( )
	{
	}
	#endregion

	#region METHODS
	/// <summary>
	/// Setups the data for the popup.
	/// </summary>
	/// <param name='pAttributeHash'>
	/// P attribute hash.
	/// </param>
	public override void SetupUI (Hashtable pAttributeHash)
	{
		// basic position
		if (pAttributeHash.ContainsKey(ATTKEY_POPUP_POS))
		{	
			string[] val = ((string) pAttributeHash[ATTKEY_POPUP_POS]).Split(new char[]{','});
			if (val.Length == 2)
			{
				popupTweenerObject.transform.localPosition = new Vector3(float.Parse(val[0], CultureInfo.InvariantCulture), float.Parse(val[1], CultureInfo.InvariantCulture), -1);
			}
		}				
		
		
		// This override does not call base.SetupUI, so the title, buttons and message keys of the
		// base class are not applied here.
		if (pAttributeHash.ContainsKey(ATTKEY_POPUP_BOSS_DIALOG))
		{
			UILabel titleLbl = messageObject.GetComponent<UILabel>();
			titleLbl.color = Color.white;
			if (arrowPoint && baseSprite)
			{
				arrowPoint.spriteName = "gra_bubbleBOSS_arrow";
				baseSprite.spriteName = "gra_bubbleBOSS_base";
			}
		}
		
		if (arrowPoint &&
		    pAttributeHash.ContainsKey(ATTKEY_POPUP_ARROW_POINT))
		{
			
			// The value "DISABLE" hides the arrow. Any other value is read as an "x,y" or "x,y,z"
			// position.
			if (((string)pAttributeHash[ATTKEY_POPUP_ARROW_POINT])=="DISABLE")
				arrowPoint.enabled = false;
			else
			{
				arrowPoint.enabled = true;
				arrowPoint.transform.localPosition = SrtingToVector3((string)pAttributeHash[ATTKEY_POPUP_ARROW_POINT],',');
				if (pAttributeHash.ContainsKey(ATTKEY_POPUP_ARROW_DIRECTION))
					arrowPoint.cachedTransform.eulerAngles = SrtingToVector3((string)pAttributeHash[ATTKEY_POPUP_ARROW_DIRECTION],',');
			}
		}
		
		// popup basic icon
		if (icon	&& pAttributeHash.ContainsKey(ATTKEY_POPUP_ICON))
		{	
			icon.spriteName = (string) pAttributeHash[ATTKEY_POPUP_ICON];
			icon.MakePixelPerfect();
			icon.enabled = true;
		}		
		
		if (pAttributeHash.ContainsKey(ATTKEY_POPUP_MSG_LIST))
		{
			messageHash = (Hashtable) pAttributeHash[ATTKEY_POPUP_MSG_LIST];
			Debug.Log("messageHash init" + messageHash.Count);
			messageVOHash = null;
			if (pAttributeHash.ContainsKey(ATTKEY_POPUP_MSG_VO_LIST))
			{
				messageVOHash = (Hashtable) pAttributeHash[ATTKEY_POPUP_MSG_VO_LIST];
				Debug.Log("messageVOHash init" + messageVOHash.Count);
			}
			
			currentMsgIndex = 1;
			// The "dialogID" entry is read only when a message list is present. It must then be a
			// string of digits, or the parse throws.
			currentSFXIndex = uint.Parse((string) pAttributeHash["dialogID"]);
			
		}		
		typeEffect = messageObject.gameObject.GetComponent<TypewriterEffectAdv>();
		if (typeEffect == null)
		{
			typeEffect = messageObject.gameObject.AddComponent<TypewriterEffectAdv>();
		}		
		// The typewriter starts disabled. OnClickConfirm treats an enabled typewriter as meaning
		// that typing is still in progress.
		typeEffect.enabled = false;
		
	}
	
	public override void FinishShow ()
	{
		base.FinishShow();
		
		// Load the current message
		LoadMessage(currentMsgIndex);
	}
	
	public override void Hide ()
	{
		if (playingSfx != null)
		{
			playingSfx.Stop();
		}
		
		base.Hide();
	}
	
	public bool LoadNextMessage ()
	{	
		// Returns false at the last message. The caller then treats the dialog as finished.
		if (currentMsgIndex < messageHash.Count)
		{
			currentMsgIndex++;
			LoadMessage(currentMsgIndex);
			return true;
		} 

		return false;
	}
	
	public bool LoadPrevMessage ()
	{	
		if (currentMsgIndex > 1)
		{
			currentMsgIndex--;
			LoadMessage(currentMsgIndex);
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Loads the message by index.
	/// </summary>
	/// <param name='index'>
	/// Index.
	/// </param>
	public void LoadMessage (uint index)
	{			
		if (messageObject)
		{
			UILabel titleLbl = messageObject.GetComponent<UILabel>();
			if (titleLbl.enabled && 
			    messageHash.ContainsKey(index.ToString()))	// character correspond text
			{
				// The stored value is a localization key. Escaped "\\n" sequences in the localized
				// text become real line breaks.
				typeEffect.StartTyping(titleLbl, Localization.instance.Get((string) messageHash[index.ToString()]).Replace("\\n", "\n"));
			}
		}
		
		// Play the voice over
		// The clip listed for this message in MessageVOList; without one, the dialog's own clip.
		uint sfxIndex = currentSFXIndex;
		if (messageVOHash != null && messageVOHash.ContainsKey(index.ToString()))
		{
			sfxIndex = uint.Parse((string) messageVOHash[index.ToString()]);
		}
		Debug.Log("messageVOHash play : msg" + sfxIndex.ToString("000"));
		string resourcePath = null;
		try
		{	
			if (playingSfx != null)
			{
				playingSfx.Stop();
			}	
			
			switch(Localization.instance.startingLanguage)
			{
			case "English":
				resourcePath = "Sound/VO/Story/english/EN_msg" + sfxIndex.ToString("000");
				break;
			case "Japanese":
				resourcePath = "Sound/VO/Story/japanese/JP_msg" + sfxIndex.ToString("000");
				break;
			case "zh_Hant":
				resourcePath = "Sound/VO/Story/cantonese/CAN_msg" + sfxIndex.ToString("000");
				break;
			case "Korean":
				resourcePath = "Sound/VO/Story/korean/KR_msg" + sfxIndex.ToString("000");
				break;
			// Languages not listed here get no voice-over. The text is still shown.
			default:
				break;
			}
			
			if (resourcePath != null)
			{
				// A missing clip makes Resources.Load return null. That null is still passed to
				// Manager.Audio.Play.
				AudioClip ac = (AudioClip) Resources.Load(resourcePath);
				playingSfx = Manager.Audio.Play(ac);	
			}
		}
		catch (System.Exception ex)
		{
			Debug.LogError("** EXCEPTION " + resourcePath + "\n" + ex.Message);
			Debug.Log("Fail to play SFX");
		}
	}
			
	/// <summary>
	/// Raises the click confirm event.
	/// </summary>
	public override void OnClickConfirm (GameObject go)
	{
		if (!confirmBtnGO.activeInHierarchy || !confirmBtnGO.collider.enabled)
		{
			return;
		}
		
		// continue typeing
		if (isReady && isShowing) 
		{
			// The first press on confirm completes the line that is still typing. A later press
			// moves on, and at the last message it confirms and hides.
			if (typeEffect.enabled)
			{
				typeEffect.ShowAll();
			}
			else if (!LoadNextMessage())
			{
				if (responseHandler != null)
				{
					responseHandler(PopupResponse.Confirm);
				}
				Manager.PopupManager.HidePopup(showTicket);
			}
		}
	}
	
	/// <summary>
	/// **Disable back key to close the story popup**
	/// </summary>
	public override bool HandleBackButtonDown ()
	{
		// Always returns false, so the back button never closes a story dialog.
		return false;
	}
	
	/// <summary>
	/// Two parts give z = 0, and three parts set z as well. Any other count returns Vector3.zero.
	/// For example, "10,20" gives (10, 20, 0).
	/// </summary>
	private Vector3 SrtingToVector3(string src ,char sepChar)
	{
		string[] val= src.Split(new char[]{sepChar});
		Vector3 dstVec =Vector3.zero;
		if (val.Length == 2)
		{
			dstVec.x = float.Parse(val[0], CultureInfo.InvariantCulture);
			dstVec.y = float.Parse(val[1], CultureInfo.InvariantCulture);
			dstVec.z = 0;
		}
		if (val.Length == 3)
		{
			dstVec.x = float.Parse(val[0], CultureInfo.InvariantCulture);
			dstVec.y = float.Parse(val[1], CultureInfo.InvariantCulture);
			dstVec.z = float.Parse(val[2], CultureInfo.InvariantCulture);
		}
		return dstVec;
	}
	#endregion
}
