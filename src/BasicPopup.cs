using UnityEngine;
using System;
using System.Collections;
using System.Globalization;

/// <summary> 
/// Basic popup class (it extended from MonoBehaviour). Basic popup use a position value to 
/// Play a pop up animation from that position to its final destination. 
/// 
/// You can globally set all of its popup within the same view from SetupPopUp() or its children (E.g. LevelUpPopup.cs), 
/// and you able to pass a popup and response hanlder to show a popup, also response id for when user send actions. 
/// 
/// To add a new popup, please take a look at the demo popup scenes and its prefabs in the folder. 
/// </summary>
public class BasicPopup : MonoBehaviour
{
	#region CONST
	/// <summary>
	/// Basic popup setup attribute. (When call the SetupPopup method from child class, 
	//  adding these key so that you can action and set the common item) 
	/// </summary>
	public const string ATTKEY_POPUP_TYPE									= "PopupType";							// Popup type
	public const string ATTKEY_POPUP_SHOW_TICKET							= "PopupShowTicket";					// Popup show ticket
	public const string ATTKEY_POPUP_HANDLER								= "PopupHandler";						// Popup response handler	

	public const string ATTKEY_POPUP_POS									= "PopupPosition";						// Popup Basic Position
	public const string ATTKEY_POPUP_ICON									= "PopupIcon";							// Popup Basic Icon, not normal use
	public const string ATTKEY_POPUP_ICON_POS								= "PopupIconPosition";					// Popup Basic Icon Position	

	public const string ATTKEY_POPUP_TITLE									= "Title";								// Popup Basic Title
	public const string ATTKEY_POPUP_SUBTITLE								= "SubTitle";							// Popup Basic SubTitle
	public const string ATTKEY_POPUP_TITLE_POS								= "TitlePosition";						// Popup Basic Title Position
	public const string ATTKEY_POPUP_TITLE_SCALE							= "TitleScale";							// Popup Basic Title Scale
	public const string ATTKEY_POPUP_TITLE_VISIBLE							= "TitleVisible";						// Popup Basic Title Visible

	public const string ATTKEY_POPUP_MSG									= "Message";							// Popup Basic Message
	public const string ATTKEY_POPUP_MSG_VISIBLE							= "MessageVisible";						// Popup Basic Message Visible
	public const string ATTKEY_POPUP_MSG_POS								= "MessagePosition";					// Popup Basic Message Position
	public const string ATTKEY_POPUP_MSG_SCALE								= "MessageScale";						// Popup Basic Message Scale	
	public const string ATTKEY_POPUP_MSG_WIDTH								= "MessageLineWidth";					// Popup Basic Message Line Width
	public const string ATTKEY_POPUP_MSG_PIVOT								= "MessagePivot";						// Popup Basic Message Pivot

	public const string ATTKEY_POPUP_YES_BTN_LABEL							= "ConfirmButtonLabel";					// Popup Basic Yes Button Label
	public const string ATTKEY_POPUP_YES_BTN_VISIBLE						= "ConfirmButtonVisible";				// Popup Basic Yes Button Visible
	public const string ATTKEY_POPUP_YES_BTN_POS							= "ConfirmButtonPosition";				// Popup Basic Yes Button Position

	public const string ATTKEY_POPUP_NO_BTN_LABLE							= "CancelButtonLabel";					// Popup Basic No Button Label
	public const string ATTKEY_POPUP_NO_BTN_VISIBLE							= "CancelButtonVisible";				// Popup Basic No Button Visible
	public const string ATTKEY_POPUP_NO_BTN_POS								= "CancelButtonPosition";				// Popup Basic No Button Position

	public const string ATTKEY_POPUP_CLOSE_BTN_VISIBLE						= "CloseButtonVisible";					// Popup Basic Close Button Visible
	public const string ATTKEY_POPUP_CLOSE_BTN_POS							= "CloseButtonPosition";				// Popup Basic Close Button Position
	#endregion

	#region PATTERN
	/// <summary>
	/// Receives the outcome of the popup: Confirm, Cancel or Close on a click, then FinishShow and
	/// FinishHide as the animations complete.
	/// </summary>
	public delegate void PopupHandler(PopupResponse response);
	#endregion

	#region MEMBER
	/// <summary>
	/// Basic popup overall attribute
	/// </summary>
	[SerializeField] protected PopupType 			popupType											= PopupType.Info;		// Popup type	
	/// <summary>
	/// Identifies this popup to PopupManager. Every path that hides the popup passes this value
	/// back to PopupManager.HidePopup.
	/// </summary>
	public    int					 			showTicket											= 0;							// Show ticket
	public    PopupHandler		 			responseHandler										= null;							// Reference to response handler of popup launcher	

	protected bool							skipAnimation										= false;						// Skip animation when show or hide
	/// <summary>
	/// Clicks and the back key count only while isReady and isShowing are both true. Show clears
	/// isReady so that input is ignored while the popup animates in.
	/// </summary>
	protected bool 							isReady 											= false;						// Is ready?	
	protected bool							isShowing											= false;						// Is showing?
	#endregion

	#region UI MEMBER
	// Tweener object 
	[SerializeField] protected GameObject 				popupTweenerObject;

	// Screen plane
	[SerializeField] protected UISprite					screenPlane;									// Popup screen plane

	// Icon OBJECT
	[SerializeField] protected UISprite		   	   		icon;											// Popup icon

	// Generic Button object
	[SerializeField] protected GameObject				titleObject;									// Popup title
	[SerializeField] protected GameObject				messageObject;									// Popup message
	[SerializeField] protected GameObject				confirmBtnGO;									// Confirm button
	[SerializeField] protected GameObject				cancelBtnGO;									// Cancel button
	[SerializeField] protected GameObject				closeBtnGO;										// Close button
	#endregion
	
	#region GET & SET
	/// <summary>
	/// Gets or sets a value indicating whether the popup skip animation.
	/// </summary>
	/// <value>
	/// <c>true</c> if popup skip animation; otherwise, <c>false</c>.
	/// </value>
	public bool SkipAnimation
	{
		get { return skipAnimation; }
		set { skipAnimation = value; }
	}
	
	/// <summary>
	/// Gets or sets a value indicating whether the popup is ready.
	/// </summary>
	/// <value>
	/// <c>true</c> if popup is ready; otherwise, <c>false</c>.
	/// </value>
	public bool IsReady
	{
		get { return isReady; }
		set { isReady = value; }
	}
	
	/// <summary>
	/// Gets the type of the popup.
	/// </summary>
	/// <returns>The popup type.</returns>
	public virtual PopupType GetPopupType ()
	{
		return popupType;
	}
	#endregion

	#region MONOBEHAVIOUR
	/// <summary>
	/// Raises the enable event.
	/// </summary>
	protected virtual void OnEnable ()
	{
		// Framework Widget 
		if (confirmBtnGO)
		{
			// The handlers are added every time the object is enabled, and OnDisable never removes
			// them. If the object is enabled more than once, each click invokes the handler once
			// per enable.
			UIEventListener.Get(confirmBtnGO).onClick += OnClickConfirm;	
		}
		if (cancelBtnGO)
		{
			UIEventListener.Get(cancelBtnGO).onClick += OnClickCancel;	
		}
		if (closeBtnGO)
		{
			UIEventListener.Get(closeBtnGO).onClick += OnClickClose;	
		}
	}

	/// <summary>
	/// Raises the disable event.
	/// </summary>
	protected virtual void OnDisable ()
	{
	}
	#endregion

	#region METHODS
	/// <summary>
	/// Raises the popup setup event. This method will recieve an dictionary value for setup the popup item and its position. 
	/// Take a look the method this class to understand how to setupthe popup item.
	/// </summary>
	/// <param name="pAttributeHash">P attribute hash.</param>
	public virtual void SetupPopUp (Hashtable pAttributeHash) 
	{
		// A null hash leaves the popup unconfigured, and isReady stays false.
		if (pAttributeHash != null)
		{
			// Save responsehandler, so when confrim or cancel button click, it will call back this function first
			// and then call the response hanlder	
			if (pAttributeHash.ContainsKey(ATTKEY_POPUP_HANDLER))
			{
				responseHandler = (PopupHandler) pAttributeHash[ATTKEY_POPUP_HANDLER];
			}			
			// The show ticket must be present in the hash as a boxed int. If it is missing, the
			// unboxing cast throws before SetupUI runs.
			showTicket = (int) pAttributeHash[ATTKEY_POPUP_SHOW_TICKET];
			SetupUI(pAttributeHash);
			isReady = true;
		}			
	}
	
	/// <summary>
	/// Setups the user interface by using the hashtable attribute. This method aim to use few
	/// line can globally set the ui of each popup. Check all ATTKEY_POPUP
	/// Take a look the prefabs for all its ui name. 
	/// </summary>
	/// <param name="pAttributeHash">P attribute hash.</param>
	public virtual void SetupUI (Hashtable pAttributeHash)
	{	
		// basic position
		if (pAttributeHash.ContainsKey(ATTKEY_POPUP_POS))
		{	
			// Every position attribute is an "x,y" string parsed with float.Parse. Any other number
			// of parts is silently ignored. z is always forced to -1.
			string[] val = ((string) pAttributeHash[ATTKEY_POPUP_POS]).Split(new char[]{','});
			if (val.Length == 2)
			{
				popupTweenerObject.transform.localPosition = new Vector3(float.Parse(val[0], CultureInfo.InvariantCulture), float.Parse(val[1], CultureInfo.InvariantCulture), -1);
			}
		}				
		
		// popup basic icon
		if (icon)
		{
			if (pAttributeHash.ContainsKey(ATTKEY_POPUP_ICON))
			{	
				icon.spriteName = (string) pAttributeHash[ATTKEY_POPUP_ICON];
				icon.MakePixelPerfect();
				
				if (pAttributeHash.ContainsKey(ATTKEY_POPUP_ICON_POS))
				{	
					string[] val = ((string) pAttributeHash[ATTKEY_POPUP_ICON_POS]).Split(new char[]{','});
					if (val.Length == 2)
					{
						icon.cachedTransform.localPosition = new Vector3(float.Parse(val[0], CultureInfo.InvariantCulture), float.Parse(val[1], CultureInfo.InvariantCulture), -1);
					}
				}
			}	
			else
			{
				// With no icon key the icon is hidden. Setting a position without also setting the
				// icon has no effect.
				icon.enabled = false;
			}
		}		
		
		// popup basic title label
		if (titleObject)
		{
			UILabel titleLbl = titleObject.GetComponent<UILabel>();
			if (titleLbl)
			{
				if (pAttributeHash.ContainsKey(ATTKEY_POPUP_TITLE_VISIBLE))	// title label visible value?
				{
					// The visible flags are strings such as "true" or "false". Passing a boxed
					// bool makes this cast throw.
					titleLbl.enabled = bool.Parse((string) pAttributeHash[ATTKEY_POPUP_TITLE_VISIBLE]);
				}
				else
				{
					titleLbl.enabled = true;
				}
			
				// Position and scale for the title are applied only when a title text is also
				// given.
				if (titleLbl.enabled && pAttributeHash.ContainsKey(ATTKEY_POPUP_TITLE))	// title label text?
				{
					titleLbl.text = (string) pAttributeHash[ATTKEY_POPUP_TITLE];
					
					if (pAttributeHash.ContainsKey(ATTKEY_POPUP_TITLE_POS))				// title label position?
					{
						string[] val = ((string) pAttributeHash[ATTKEY_POPUP_TITLE_POS]).Split(new char[]{','});
						if (val.Length == 2)
						{
							titleLbl.cachedTransform.localPosition = new Vector3(float.Parse(val[0], CultureInfo.InvariantCulture), float.Parse(val[1], CultureInfo.InvariantCulture), -1);
						}
					}
					
					if (pAttributeHash.ContainsKey(ATTKEY_POPUP_TITLE_SCALE))			// title label size
					{
						// Only the first number of the "a,b" scale string is used, as the font
						// size. The string must still have two parts or nothing is applied.
						string[] val = ((string) pAttributeHash[ATTKEY_POPUP_TITLE_SCALE]).Split(new char[]{','});
						if (val.Length == 2)
						{
							titleLbl.fontSize = int.Parse(val[0]);
						}
					}
				}
			}
		}
		
		// popup basic message label
		if (messageObject)
		{
			
			UILabel msgLbl = messageObject.GetComponent<UILabel>();
			if (msgLbl)
			{
				if (pAttributeHash.ContainsKey(ATTKEY_POPUP_MSG_VISIBLE))	// message label visible?
				{
					msgLbl.enabled = bool.Parse((string) pAttributeHash[ATTKEY_POPUP_MSG_VISIBLE]);
				}
				else
				{
					msgLbl.enabled = true;
				}
			
				if (msgLbl.enabled && pAttributeHash.ContainsKey(ATTKEY_POPUP_MSG))	// message label text?
				{
					msgLbl.text = (string) pAttributeHash[ATTKEY_POPUP_MSG];
					
					if (pAttributeHash.ContainsKey(ATTKEY_POPUP_MSG_POS))			// message label position?
					{
						string[] val = ((string) pAttributeHash[ATTKEY_POPUP_MSG_POS]).Split(new char[]{','});
						if (val.Length == 2)
						{
							msgLbl.cachedTransform.localPosition = new Vector3(float.Parse(val[0], CultureInfo.InvariantCulture), float.Parse(val[1], CultureInfo.InvariantCulture), -1);
						}
					}
					
					if (pAttributeHash.ContainsKey(ATTKEY_POPUP_MSG_SCALE))			// message label size
					{
						string[] val = ((string) pAttributeHash[ATTKEY_POPUP_MSG_SCALE]).Split(new char[]{','});
						if (val.Length==2)
						{
							msgLbl.fontSize = int.Parse(val[0]);
						}
					}
					
					if (pAttributeHash.ContainsKey(ATTKEY_POPUP_MSG_WIDTH))			// message label width
					{	
						int maxWidth = int.Parse((string) pAttributeHash[ATTKEY_POPUP_MSG_WIDTH]);						
						msgLbl.width = maxWidth;
					}
					
					if (pAttributeHash.ContainsKey(ATTKEY_POPUP_MSG_PIVOT))			// message label pivot
					{
						// Parsed case-insensitively, so "center" and "Center" both name the same
						// pivot. An unknown name throws.
						UIWidget.Pivot pivot = (UIWidget.Pivot) Enum.Parse(typeof(UIWidget.Pivot), (string) pAttributeHash[ATTKEY_POPUP_MSG_PIVOT], true);
						msgLbl.pivot = pivot;
					}
				}
			}
		}
		
		// popup basic cancel button
		if (cancelBtnGO)
		{
			if (pAttributeHash.ContainsKey(ATTKEY_POPUP_NO_BTN_VISIBLE))	// cancel button visible?
			{
				bool visible = bool.Parse((string) pAttributeHash[ATTKEY_POPUP_NO_BTN_VISIBLE]);
				cancelBtnGO.SetActive(visible);
				// Hiding the cancel button recentres the confirm button on x = 0. This assumes
				// confirmBtnGO is assigned, and a position given for the confirm button later in
				// this method still overrides it.
				if (!visible)
				{
					confirmBtnGO.transform.localPosition = new Vector3(0, confirmBtnGO.transform.localPosition.y, confirmBtnGO.transform.localPosition.z);		
				}
			}
			else
			{
				cancelBtnGO.SetActive(true);
			}
			
			if (cancelBtnGO.gameObject.activeInHierarchy)
			{
				UILabel noLbl = cancelBtnGO.GetComponentInChildren<UILabel>();
				if (noLbl)
				{
					if (pAttributeHash.ContainsKey(ATTKEY_POPUP_NO_BTN_LABLE))	// cancel button label?
					{ 	
						// The label text is used both as the localize key and as the shown text,
						// so the value given here should be a localization key.
						noLbl.GetComponent<UIEnhancedLocalize>().textKey = (string)pAttributeHash[ATTKEY_POPUP_NO_BTN_LABLE];
						noLbl.text = (string) pAttributeHash[ATTKEY_POPUP_NO_BTN_LABLE];
					}
					else
					{
						// With no label given, the text falls back to the localized default "No".
						// The same applies to "Yes" for the confirm button below.
						noLbl.text = Localization.instance.Get("txt_No");
					}
					
					if (pAttributeHash.ContainsKey(ATTKEY_POPUP_NO_BTN_POS))	// cancel button position?
					{
						string[] val = ((string) pAttributeHash[ATTKEY_POPUP_NO_BTN_POS]).Split(new char[]{','});
						if (val.Length == 2)
						{
							cancelBtnGO.transform.localPosition = new Vector3(float.Parse(val[0], CultureInfo.InvariantCulture), float.Parse(val[1], CultureInfo.InvariantCulture), -1);
						}
					}
				}
			}
		}
		
		// popup basic confirm button
		if (confirmBtnGO)
		{
			if (pAttributeHash.ContainsKey(ATTKEY_POPUP_YES_BTN_VISIBLE))	// confirm button visible?
			{
				bool visible = bool.Parse((string) pAttributeHash[ATTKEY_POPUP_YES_BTN_VISIBLE]);
				confirmBtnGO.SetActive(visible);
			}
			else
			{
				confirmBtnGO.SetActive(true);
			}
			
			if (confirmBtnGO.gameObject.activeInHierarchy)
			{
				UILabel yesLbl = confirmBtnGO.GetComponentInChildren<UILabel>();
				if (yesLbl)
				{
					if (pAttributeHash.ContainsKey(ATTKEY_POPUP_YES_BTN_LABEL))	// confirm button label?
					{
						yesLbl.GetComponent<UIEnhancedLocalize>().textKey = (string)pAttributeHash[ATTKEY_POPUP_YES_BTN_LABEL];
						yesLbl.text = (string) pAttributeHash[ATTKEY_POPUP_YES_BTN_LABEL];
					}
					else
					{
						yesLbl.text = Localization.instance.Get("txt_Yes");
					}
					
					if (pAttributeHash.ContainsKey(ATTKEY_POPUP_YES_BTN_POS))	// confirm button position?
					{
						string[] val = ((string) pAttributeHash[ATTKEY_POPUP_YES_BTN_POS]).Split(new char[]{','});
						if (val.Length == 2)
						{
							confirmBtnGO.transform.localPosition = new Vector3(float.Parse(val[0], CultureInfo.InvariantCulture), float.Parse(val[1], CultureInfo.InvariantCulture), -1);
						}
					}
				}
			}
		}
		
		// popup basic close button
		if (closeBtnGO)
		{
			if (pAttributeHash.ContainsKey(ATTKEY_POPUP_CLOSE_BTN_VISIBLE))		// close button visible?
			{
				bool visible = bool.Parse((string) pAttributeHash[ATTKEY_POPUP_CLOSE_BTN_VISIBLE]);
				closeBtnGO.SetActive(visible);
			}
			else
			{
				closeBtnGO.SetActive(true);
			}
			
			if (closeBtnGO.gameObject.activeInHierarchy && 
				pAttributeHash.ContainsKey(ATTKEY_POPUP_CLOSE_BTN_POS))			// close button?
			{
				string[] val = ((string) pAttributeHash[ATTKEY_POPUP_CLOSE_BTN_POS]).Split(new char[]{','});
				if (val.Length == 2)
				{
					closeBtnGO.transform.localPosition = new Vector3(float.Parse(val[0], CultureInfo.InvariantCulture), float.Parse(val[1], CultureInfo.InvariantCulture), -1);
				}
			}
		}
	}

	/// <summary>
	/// Show popup, set the members and tweener here.
	/// </summary>
	public virtual void Show ()
	{
		// Showing requires a UIPanel on this object. If there is none, GetComponent returns null
		// and this line throws.
		GetComponent<UIPanel>().enabled = true;
		
		if (screenPlane)
		{
			screenPlane.enabled = true;
			screenPlane.gameObject.SetActive(true);
		}
		isShowing = true;
		// The popup does not accept input until FinishShow sets isReady again after the show
		// animation.
		isReady = false;
		
		if (popupTweenerObject)
		{
			UITweener tw = GetShowAnimation(popupTweenerObject);
			tw.eventReceiver = this.gameObject;
			// The tweener calls OnShowAnimationEnd by name on this object, so renaming that method
			// silently breaks the callback.
			tw.callWhenFinished = "OnShowAnimationEnd";
			tw.ResetToBeginning();
			tw.enabled = true;
		}
		else
		{
			// With no tweener object the popup has no animation, and completion is reported
			// straight away in the same call.
			OnShowAnimationEnd();
		}
		
	}
	
	/// <summary>
	/// Hide popup, set the members and tweeners here.
	/// </summary>
	public virtual void Hide ()
	{
		// Close the screenplane
		if (screenPlane)
		{
			// Only the renderer of the screen plane is turned off here. Its GameObject is
			// deactivated later, in FinishHide.
			screenPlane.enabled = false;
		}
		isReady = false;
		
		if (popupTweenerObject)
		{
			UITweener tw = GetHideAnimation(popupTweenerObject);
			tw.eventReceiver = this.gameObject;
			tw.callWhenFinished = "OnHideAnimationEnd";
			tw.ResetToBeginning();
			tw.enabled = true;
		}
		else
		{
			OnHideAnimationEnd();
		}
	}
	
	/// <summary>
	/// Raises the show animation end event. When tweening animation is done, this method will call back. 
	/// </summary>
	public virtual void OnShowAnimationEnd ()
	{		
		Manager.PopupManager.OnPopupShowFinished(this);		
	}
	
	/// <summary>
	/// Raises the hide animation end event. When tweening animation is done, this method will call back.
	/// </summary>
	public virtual void OnHideAnimationEnd ()
	{
		Manager.PopupManager.OnPopupHideFinished(this);	
	}
	
	/// <summary>
	/// Finish popup showby setting its data, if there're still something need to do, you can overrideit. 
	/// </summary>
	public virtual void FinishShow ()
	{	
		if (screenPlane)
		{
			screenPlane.enabled = true;
		}
		isReady = true;
		
		if (responseHandler != null)
		{
			responseHandler(PopupResponse.FinishShow);
		}
	}
	
	/// <summary>
	/// Finish popup hide by setting its data, if there're still something need to do, you can overrideit. 
	/// </summary>
	public virtual void FinishHide ()
	{	
		if (GetComponent<UIPanel>()!=null)
		{
			GetComponent<UIPanel>().enabled = false;
		}
		
		if (screenPlane)
		{
			screenPlane.gameObject.SetActive(false);
		}
		isShowing = false;
		
		if (responseHandler != null)
		{
			responseHandler(PopupResponse.FinishHide);
		}		
		
		// The popup is destroyed after the hide completes, so it can be shown only once. Each show
		// needs a new instance.
		Destroy (gameObject);
	}
	
	/// <summary>
	/// Raises the click confirm event. Response the popup manager confrim id and packed its 
	/// response handler to notice it the user response.  
	/// </summary>
	public virtual void OnClickConfirm (GameObject go) 
	{	
		// Unlike the cancel and close handlers, this check does not test for null, so confirmBtnGO
		// must be assigned.
		if (!confirmBtnGO.activeInHierarchy || !confirmBtnGO.collider.enabled)
		{
			return;
		}
			
		if (isReady && isShowing) 
		{			
			if (responseHandler != null)
			{
				// The handler is notified before the hide is requested, so it still sees the popup
				// in its showing state.
				responseHandler(PopupResponse.Confirm);
			}			
			Manager.PopupManager.HidePopup(showTicket);
		}
	}
	
	/// <summary>
	/// Raises the click cancel event. Response the popup manager confrim id and packed its 
	/// response handler to notice it the user response.
	/// </summary>
	public virtual void OnClickCancel (GameObject go) 
	{	
		if (cancelBtnGO == null || !cancelBtnGO.activeInHierarchy || !cancelBtnGO.collider.enabled)
		{
			return;
		}
			
		if (isReady && isShowing) 
		{			
			if (responseHandler != null)
			{
				responseHandler(PopupResponse.Cancel);
			}			
			Manager.PopupManager.HidePopup(showTicket);
		}
	}
	
	/// <summary>
	/// Raises the click close event. Response the popup manager confrim id and packed its 
	/// response handler to notice it the user response.
	/// </summary>
	public virtual void OnClickClose (GameObject go) 
	{	
		if (closeBtnGO == null || !closeBtnGO.activeInHierarchy || !closeBtnGO.collider.enabled)
		{
			return;
		}
			
		if (isReady && isShowing) 
		{			
			if (responseHandler != null)
			{
				responseHandler(PopupResponse.Close);
			}
			
			Manager.PopupManager.HidePopup(showTicket);
		}
	}

	
	/// <summary>
	/// Gets the popup start animation. You can create different animation for each popup.
	/// (For C# tweening animation, please take a look the existing popup prefabs)
	/// </summary>
	/// <returns>The show animation.</returns>
	public virtual UITweener GetShowAnimation (GameObject pGameObject)
	{
		// Remove animation if has 
		if (pGameObject.GetComponent<UITweener>() != null)
		{
			// Any tweener from an earlier show or hide is removed first, so that only one tween
			// drives the popup's scale.
			Radical.RemoveComponent(pGameObject, typeof(UITweener));		
		}
		
		// The tween is added to popupTweenerObject, not to pGameObject. The removal above refers
		// to the argument, so the two objects must be the same.
		TweenScale ts = popupTweenerObject.AddComponent<TweenScale>();
		ts.enabled = false;
		ts.method = UITweener.Method.Linear;
		ts.style = UITweener.Style.Once;
		// The added key lifts the curve to 1.1 at 80% of the duration, which makes the popup
		// overshoot a little before it settles at full size. The hide curve dips to -0.1 at 20%.
		ts.animationCurve.AddKey(new Keyframe(0.8f, 1.1f));
		// The tween starts at 0.01 rather than 0, keeping the scale away from zero.
		ts.from = UnityEngine.Vector3.one * 0.01f;
		ts.to = UnityEngine.Vector3.one;
		ts.duration = 0.3f;
		return ts;
	}
	
	/// <summary>
	/// Gets the ending popup animation.
	/// </summary>
	/// <returns>The hide animation.</returns>
	public virtual UITweener GetHideAnimation (GameObject pGameObject)
	{
		// Remove animation if has 
		if (pGameObject.GetComponent<UITweener>() != null)
		{
			Radical.RemoveComponent(pGameObject, typeof(UITweener));			
		}
		
		TweenScale ts = popupTweenerObject.AddComponent<TweenScale>();
		ts.enabled = false;
		ts.method = UITweener.Method.Linear;
		ts.style = UITweener.Style.Once;
		ts.animationCurve.AddKey(new Keyframe(0.2f, -0.1f));
		ts.from = UnityEngine.Vector3.one;
		ts.to = UnityEngine.Vector3.one * 0.01f;
		ts.duration = 0.3f;
		return ts;
	}

	/// <summary>
	/// Raises the back button down event. Sends a cancel response and hides the popup;
	/// return true means the back button was handled by the popup.
	/// </summary>
	public virtual bool HandleBackButtonDown ()
	{
		if (isReady && isShowing)
		{	
			if (responseHandler != null)
			{
				responseHandler(PopupResponse.Cancel);
			}			
			Manager.PopupManager.HidePopup(showTicket);
			return true;
		}
		return false;
	}
	#endregion
	
	
	#region UPDATE
	/// <summary>
	/// Update is called once per frame.
	/// </summary>
	protected virtual void Update ()
	{		
		// Back option
		if (InputControl.TryKeyDown(KeyCode.Escape))
		{
			if (isReady && isShowing)
			{	
				// Escape acts as Close when a close button is usable, and as Cancel otherwise.
				// Each of those handlers repeats its own button check.
				if (closeBtnGO == null || !closeBtnGO.activeInHierarchy || !closeBtnGO.collider.enabled)
				{		
					OnClickCancel(base.gameObject);
				}
				else
				{
					OnClickClose(base.gameObject);
				}
			}
		}
	}
	#endregion
}
