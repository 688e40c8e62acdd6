/*
 * Summon button driven by press and release. A press while the cooldown cover is empty lifts the
 * frame, icon and glow by IconPopOffsetY. The release lowers them, ends the glow and asks the
 * assigned SummonControl to summon, raising summonHandler with the spawned object. SetupButton
 * loads the icon, cooldown and MP cost from a unit definition, while DisableButton and
 * UpdateCoolDownLayer drive the cover whose fill gates presses. LockButton deactivates the object,
 * whereas EmptyButton leaves it active but inert.
 */
using UnityEngine;
using HutongGames.PlayMaker;

public class SummonButton : MonoBehaviour {

	public int buttonIndex;
	
	public event GameDelegate.GameObjectDelegate summonHandler;
	
	public event GameDelegate.IntegerDelegate summonReadyHandler;
	
	
	public int summonIndex = -1;
	public int coolDownTimerIndex;
	
	/// <summary>
	/// Public copy of maxCDTime made by SetupButton. UpdateCoolDownLayer divides by this field, so
	/// changing it rescales the cover without changing MaxCDTime.
	/// </summary>
	public float coolDownTime;
	
	protected string buttonOnImageName = string.Empty;
	protected string buttonOffImageName = string.Empty;
	
	[SerializeField] protected UILabel mpLabel;
	[SerializeField] protected UISprite summonIcon;
	[SerializeField] protected UISprite buttonFrame;
	
	[SerializeField] protected UISprite debuffIcon;
	[SerializeField] protected TweenAlpha debuffTweenAlpha;
	
	[SerializeField] protected UISprite glowBG;
	[SerializeField] protected TweenAlpha glowTweenAlpha;
	[SerializeField] protected UISprite coolDownLayer;

	[SerializeField] protected float IconPopOffsetY = 100;
	
	
	protected float maxCDTime;
	
	protected string originalText;
	
	public float MaxCDTime {
		get { return maxCDTime; }
	}
	
	public int SummonIndex {
		get {return summonIndex;}
		set {summonIndex = value;}
	}
	
	private bool disabled;
	public bool Disabled {
		get { return disabled; }
		set { disabled = value; }
	}
	
	public HutongGames.PlayMaker.Actions.SummonControl summonControl;
	
	public virtual void Awake() {
		coolDownLayer.fillAmount = 0f;
	}

	public virtual void DisableButton (bool disable){
		// Disabled is only recorded. OnPress tests the cover fill instead, so the fill of 1 set
		// here is what blocks a lift.
		disabled = disable;
		
		if(disable) {
			summonIcon.color = new Color(0.7f,0.7f,0.7f);
			coolDownLayer.fillAmount = 1.0f;
		}else
		{
			summonIcon.color = new Color(1f, 1f, 1f, 1f);
			this.coolDownLayer.fillAmount = 0f;
			// Enabling clears the cover at once and raises summonReadyHandler with the summon
			// index.
			if(summonReadyHandler != null) {
				summonReadyHandler(this.summonIndex);
			}
		}
	}
	
	public void PlayReadyEffect(bool trigger)
	{
		glowBG.enabled = trigger;
		
		if (glowTweenAlpha == null) {
			return;
		}
		
		glowTweenAlpha.ResetToBeginning();
		
		if (trigger) {
			glowTweenAlpha.from = 0f;
			glowTweenAlpha.to = 1f;
		}
		else {
			glowTweenAlpha.from = 1f;
			glowTweenAlpha.to = 0f;
		}
		
		glowTweenAlpha.enabled = true;
	}
	
	public void EndReadyEffect()
	{
		if (glowTweenAlpha != null) {
			glowTweenAlpha.enabled = false;
		}
		glowBG.enabled = false;
	}
	
	public void PlayDebuffEffect(bool trigger) {
		debuffIcon.enabled = trigger;
		
		debuffTweenAlpha.ResetToBeginning();
		debuffTweenAlpha.enabled = trigger;
	}

	public virtual void LockButton() {
		summonIndex = -1;
		HideIcon();
		mpLabel.enabled = false;
		
		this.gameObject.SetActive(false);
	}
	
	public virtual void EmptyButton() {
		summonIndex = -1;		
		HideIcon();
		// Unlike LockButton, this leaves the object active; isEmpty turns OnPress and SummonUnit
		// into no-ops until SetupButton clears it.
		isEmpty = true;
	}
	
	public virtual void SetupButton (Definition unitDef)
	{
		Debug.Log("SummonButton - SetupButton" + unitDef.Key);
		if (unitDef.GetAttributeValue("icon") != null) {
			buttonOnImageName = unitDef.GetAttributeValue("icon");
			buttonOffImageName = unitDef.GetAttributeValue("icon")+"_off";
			
			if(Manager.UserProfileManager.LayoutSetting == UILayout.Tablet01) {
				// The Tablet01 layout uses sprite names with a t_ prefix.
				buttonOnImageName = "t_" + unitDef.GetAttributeValue("icon");
				buttonOffImageName = "t_" + unitDef.GetAttributeValue("icon")+"_off";
			}
			
			summonIcon.spriteName = buttonOnImageName;
		}
		
		if(unitDef.GetAttributeValue("coolDownTime") != null){
			// Parsed with invariant culture so a decimal point reads the same on every locale.
			maxCDTime = float.Parse((string)unitDef.AttributeMap["coolDownTime"], System.Globalization.CultureInfo.InvariantCulture);
		}else{
			maxCDTime = 0f;
		}
		coolDownTime = this.maxCDTime;
		// The label shows the requireMP attribute text as given, without parsing.
		mpLabel.text = unitDef.GetAttributeValue("requireMP");
		summonIcon.enabled = true;
		mpLabel.enabled = true;
		isEmpty = false;

	}
	
	private bool isEmpty = false;

	protected void HideIcon() {
		summonIcon.enabled = false;
		mpLabel.enabled = false;
	}
	
	public void UpdateCoolDownLayer (float timerValue)
	{
		// A timer of 4 with a cooldown of 8 fills half the cover, and OnPress refuses any press
		// while the fill is above 0.
		coolDownLayer.fillAmount = ((float)timerValue)/coolDownTime;
	}
	
	/// <summary>
	/// True between an accepted press and its release or onStartDrag. It pairs each raise with one
	/// lowering, so the parts return to where they began.
	/// </summary>
	private bool isPop = false;
	
	/// <summary>
	/// Lowers the lifted parts and clears isPop without summoning, so a release after this call
	/// finds isPop false and summons nothing.
	/// </summary>
	private void onStartDrag(){
		if(!isPop) {
			return;
		}
		
		isPop = false;
		// Tablet layout never lifted the parts, so there is nothing to lower.
		if(Manager.UserProfileManager.LayoutSetting == UILayout.Tablet01) {
			return;
		}
		
		Vector3 tempVec = buttonFrame.cachedTransform.localPosition;
		tempVec.y -= IconPopOffsetY;
		buttonFrame.cachedTransform.localPosition = tempVec;
		
		tempVec = summonIcon.cachedTransform.localPosition;
		tempVec.y -= IconPopOffsetY;
		summonIcon.cachedTransform.localPosition = tempVec;
		
		tempVec = glowBG.cachedTransform.localPosition;
		tempVec.y -= IconPopOffsetY;
		glowBG.cachedTransform.localPosition = tempVec;
	} 

	void OnPress(bool isPressed) {
		if(isEmpty) {
			return;
		}

		if(isPressed) {
			// A press during cooldown, or a second press while the parts are lifted, is ignored,
			// which also means its release won't summon.
			if(isPop || coolDownLayer.fillAmount > 0) {
				return;
			}
			
			isPop = true;
			// On Tablet01 isPop is still tracked, but nothing moves.
			if(Manager.UserProfileManager.LayoutSetting != UILayout.Tablet01) {
				Vector3 tempVec = buttonFrame.cachedTransform.localPosition;
				tempVec.y += IconPopOffsetY;
				buttonFrame.cachedTransform.localPosition = tempVec;
				
				tempVec = summonIcon.cachedTransform.localPosition;
				tempVec.y += IconPopOffsetY;
				summonIcon.cachedTransform.localPosition = tempVec;
				
				tempVec = glowBG.cachedTransform.localPosition;
				tempVec.y += IconPopOffsetY;
				glowBG.cachedTransform.localPosition = tempVec;
			}
		}else {
			if(!isPop) {
				return;
			}
			isPop = false;
			
			if(Manager.UserProfileManager.LayoutSetting != UILayout.Tablet01) {
				Vector3 tempVec = buttonFrame.cachedTransform.localPosition;
				tempVec.y -= IconPopOffsetY;
				buttonFrame.cachedTransform.localPosition = tempVec;
				
				tempVec = summonIcon.cachedTransform.localPosition;
				tempVec.y -= IconPopOffsetY;
				summonIcon.cachedTransform.localPosition = tempVec;
				
				tempVec = glowBG.cachedTransform.localPosition;
				tempVec.y -= IconPopOffsetY;
				glowBG.cachedTransform.localPosition = tempVec;
			}
			
			EndReadyEffect();
			// Summoning happens on release, after the glow has ended.
			SummonUnit();
		}
	}
	
	public GameObject SummonUnit() {
		if (this.enabled && !isEmpty && summonControl != null) {
			GameObject go = summonControl.PressedSummonButton(summonIndex, coolDownTimerIndex);
			
			// summonHandler fires only when the control returned an object. The method returns
			// null when this component is disabled, the button is empty or no SummonControl is
			// assigned.
			if(go != null && summonHandler!=null){
				summonHandler(go);
			}
			
			return go;
		}
		return null;
	}
}
