/*
 * Shows one tutorial step as a character sprite plus a dialog box, without the show and hide
 * animations of a normal popup. LoadDialog reads the step's attributes from def. It hides the
 * message and the next button, turns the character and slides it to the left or right show point,
 * and places the dialog box. dialogBoxMoveEnd then fills in the localized message and brings back
 * the next button when the step has a label. NextPressed either closes the popup or only reports
 * Confirm, and a finished hide destroys the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;


/// <summary>
/// Popup which shows tutorial dialogs.
/// </summary>
public class TutorialPopup : BasicPopup
{
	public const int CHAR_SHOW_LPOINTX	=	-124;
	public const int CHAR_HIDE_LPOINTX	=	-650;
	public const int CHAR_SHOW_RPOINTX	=	 124;
	public const int CHAR_HIDE_RPOINTX	=	650;

	#region sfx path for tutorial
	private const string RESOURCE_STAGE_VO_DIR = "Sound/VO/tutorial/";	
	#endregion
	
	
	#region property
	
	/// <summary>
	/// The next button.
	/// </summary>
	[SerializeField]
	private UIButton nextButton;
	[SerializeField] 
	private UILabel nextButtonLabel;
	[SerializeField]
	private UISprite charSprite;
	[SerializeField]
	private TweenPosition dialogBox;
	[SerializeField]
	private TweenPosition charTween;
	
	private Definition def;
	private TutorialConfiguration config;
	private TutorialType tType;
	private ArrayList tutorialList;
	private int tutorialIndex;
	private AudioSource playingSfx;
	#endregion
	#region method
	/// <inheritdoc />
	override public PopupType GetPopupType () {
		return PopupType.Hints;
	}
	
	/// <inheritdoc />
	public override void Show () {
		// Show skips any tween and calls OnShowAnimationEnd at once; the screen plane is activated
		// but stays disabled until FinishShow turns it on.
		this.GetComponent<UIPanel>().enabled = true;
		
		screenPlane.enabled = false;
		screenPlane.gameObject.SetActive(true);
		
		isShowing = true;
		isReady = false;
		OnShowAnimationEnd();
	}
	
	/// <inheritdoc />
	public override void Hide () {
		screenPlane.enabled = false;
		isReady = false;
		// Hide also ends at once, after disabling the screen plane.
		OnHideAnimationEnd();
	}
	
	/// <inheritdoc />
	public override void FinishShow () {
		screenPlane.enabled = true;
		base.FinishShow();
	}
	
	/// <inheritdoc />
	public override void FinishHide () {
		this.GetComponent<UIPanel>().enabled = false;
		screenPlane.gameObject.SetActive(false);
		base.FinishHide();

		// The object is destroyed after every hide, so this instance is never shown again.
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// Loads the dialog.
	/// </summary>
	private void LoadDialog () {
		UILabel message = messageObject.GetComponent<UILabel>();
		nextButton.gameObject.SetActive(false);
		nextButtonLabel.text = string.Empty;
		message.enabled = false;
		
		// LoadDialog and dialogBoxMoveEnd read all of their attributes from def, so def must hold
		// the step's definition before either runs.
		if (def.AttributeMap["tutorFace"] != null) {
			charSprite.spriteName = def.GetAttributeValue("tutorFace");
			charSprite.MakePixelPerfect();
		}
		
		string charDir = string.Empty;
		if (def.AttributeMap["charDirection"] != null) {
			charDir = def.GetAttributeValue("charDirection");
		}
		
		// Any direction other than exactly "RIGHT", including a missing one, uses the left side
		// with the sprite turned 180 degrees about y.
		if (charDir == "RIGHT") {
			charSprite.transform.eulerAngles = new Vector3(0, 0, 0);
			// The slide runs only when the sprite is not already at the show point, so steps on
			// the same side leave it still; it moves from the sprite's current position and keeps
			// its y and z.
			if(charSprite.cachedTransform.localPosition.x != CHAR_SHOW_RPOINTX) {
				charTween.from = charSprite.cachedTransform.localPosition;
				charTween.to = new Vector3(CHAR_SHOW_RPOINTX, charSprite.cachedTransform.localPosition.y, charSprite.cachedTransform.localPosition.z);
				charTween.ResetToBeginning();
				charTween.enabled = true;
			}
		}
		else {
			charSprite.transform.eulerAngles = new Vector3(0, -180, 0);
			if(charSprite.cachedTransform.localPosition.x != CHAR_SHOW_LPOINTX) {
				charTween.from = charSprite.cachedTransform.localPosition;
				charTween.to = new Vector3(CHAR_SHOW_LPOINTX, charSprite.cachedTransform.localPosition.y, charSprite.cachedTransform.localPosition.z);
				charTween.ResetToBeginning();
				charTween.enabled = true;
			}				
		}

		if (def.AttributeMap["dialogPosition"] != null) {
			string[] position = def.GetAttributeValue("dialogPosition").Split(',');
			
			// Every path ends in dialogBoxMoveEnd; a position without exactly one comma leaves the
			// box where it is.
			if(position.Length == 2) {
				dialogBox.cachedTransform.localPosition = new Vector3(float.Parse(position[0], System.Globalization.CultureInfo.InvariantCulture), float.Parse(position[1], System.Globalization.CultureInfo.InvariantCulture), 0);
				dialogBoxMoveEnd();
			} else
				dialogBoxMoveEnd();
		}
		else
			dialogBoxMoveEnd();
	}

	private void dialogBoxMoveEnd()  {
		UILabel message = messageObject.GetComponent<UILabel>();
		
		// Shows tutorial message and sound
		if (def.AttributeMap["message"] != null) {
			if (def.AttributeMap["messageTag"] != null) {
                string heroKey = string.Empty;
                string selectedHero = Manager.UserProfileManager.GetSelectedProfile().SelectedHeroKey;
                // Only these three hero keys map to a name key; for any other hero, heroKey stays
                // empty when the name is looked up.
                if (selectedHero == "Hero01")
                {
                    heroKey = "txt_Hero01Name";
                }
                if (selectedHero == "Hero02")
                {
                    heroKey = "txt_Hero02Name";
                }
                if (selectedHero == "Hero03")
                {
                    heroKey = "txt_Hero03Name";
                }
                message.text = string.Format(Localization.instance.Get(def.GetAttributeValue("message")), Localization.instance.Get(heroKey));
			} else {
				message.text = Localization.instance.Get(def.GetAttributeValue("message"));
			}
			
			message.enabled = true;
		}
	
		// The next button reappears only when the step defines a label; for a step with a sound,
		// the previously playing clip is stopped here.
		if (def.AttributeMap["nextButtonLabel"] != null) {
			nextButtonLabel.text = def.GetAttributeValue("nextButtonLabel");
			
			if (def.AttributeMap["sound"] != null) {
				try {
					if (playingSfx != null) {
						playingSfx.Stop();
					}

				} catch (System.Exception ex) {
					Debug.LogError("** EXCEPTION " + ex.Message);
					Debug.Log("Fail to play SFX");
				}
			}
			
			nextButton.gameObject.SetActive(true);
		}
	}
	
	/// <summary>
	/// Waits to activate button.
	/// </summary>
	/// <returns>
	/// The to activate button.
	/// </returns>
	/// <param name='length'>
	/// Length.
	/// </param>
	private IEnumerator WaitToActivateButton (float length) {
		yield return new WaitForSeconds(length);
		nextButton.gameObject.SetActive(true);
	}
	
	/// <summary>
	/// For when next buttom is pressed.
	/// </summary>
	private void NextPressed () {
		// A step with nextSection reports Close and asks the manager to hide this popup by its
		// ticket; otherwise only Confirm is reported and the popup stays up.
		if (def.AttributeMap["nextSection"] != null) {
			if(responseHandler != null)
				responseHandler(PopupResponse.Close);
			Manager.PopupManager.HidePopup(this.showTicket);
		} else {
			if(responseHandler != null)
				responseHandler(PopupResponse.Confirm);
		}
	}
	#endregion
} // End of TutorialPopup
