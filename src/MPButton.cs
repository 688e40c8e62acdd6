/*
 * Drives the MP gauge. Each frame it scales the bar and prints the static MPGenerator.PlayerMP,
 * and it fades a ready glow in or out as MP crosses the generator's RequireMP. Start must run
 * before Update: it finds the MPGenerator on the GameCore object, subscribes to that generator's
 * level-up event and to this button's click dispatcher, and caches the glow's tween. A click asks
 * the generator to upgrade only when AllowPass is set and the profile is in PVE mode, and a
 * successful upgrade raises mpLevelUpHandler.
 */
using System.Collections;
using UnityEngine;
using HutongGames.PlayMaker;

[RequireComponent(typeof(UIButtonEventDispatcher))]
[RequireComponent(typeof(BoxCollider))]
public class MPButton : MonoBehaviour {
	[SerializeField] private UISprite mpBar;
	[SerializeField] private UISprite[] blueBar;
	[SerializeField] private UISprite readyGlow;
	
	private TweenAlpha readyGlowTweenAlpha;
	/// <summary>
	/// True while the ready glow is showing, so Update restarts the tween only on the frame MP
	/// crosses RequireMP and not on every frame.
	/// </summary>
	private bool isEnoughToUpgrade;
	[SerializeField] private UILabel mpText;
	[SerializeField] private UILabel mpLvText;
	
	private MPGenerator mpGenerator;
	private UISprite background;
	
	/// <summary>
	/// Only index 3, holding 1, is read in this class; it multiplies the MP fraction in Update and
	/// UpdateLevelUpIndicator.
	/// </summary>
	private int[] mpBarMaxSize = new int[] {89, 134, 179, 1};
	public event GameDelegate.VoidDelegate mpLevelUpHandler;
	
	/// <summary>
	/// Starts false, so clicks do nothing until another object sets AllowPass.
	/// </summary>
	private bool allowPass = false;
	public bool AllowPass {
		get { return allowPass; }
		set { allowPass = value; }
	}
	
	[SerializeField] private Transform mpLevelIndicator;
	private float mpLevelIndicatorStartX;
	
	// Use this for initialization
	public void Start () {
		mpGenerator = GameObject.Find("GameCore").GetComponent<MPGenerator>();
		mpGenerator.mpLevelUpHandler += HandleMpLevelUp;

		UIButtonEventDispatcher buttonDispatcher = this.GetComponent<UIButtonEventDispatcher>();
		buttonDispatcher.ClickHandler += OnReleaseMPButton;

		//Confirm game mode: only the normal game keeps the profile's MP level
		if (Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVE) {
			UpdateMPColor(Manager.UserProfileManager.GetSelectedProfile().MPLevel - 1 );
			// Replaces the label that UpdateMPColor just wrote with the generator's own level,
			// shown one-based.
			mpLvText.text = "Lv " + (mpGenerator.CurrentMPLevel + 1);
		}
		else {
			UpdateMPColor(0);
			mpLvText.text = "Lv " + 1;
		}
		
		readyGlowTweenAlpha = readyGlow.GetComponent<TweenAlpha>();
		
		this.mpLevelIndicatorStartX = this.mpLevelIndicator.localPosition.x;
		this.UpdateLevelUpIndicator();
	}
	
	void Update () {
		
		
		// The scale falls as MP rises. With PlayerMP at 30 of a Capacity of 100 it is 1 - 1 * 0.3
		// = 0.7, and it never drops below 0.01, so a full gauge leaves a sliver rather than a zero
		// scale.
		float newValue = Mathf.Max(0.01f, 1f - mpBarMaxSize[3] * (float)(MPGenerator.PlayerMP / mpGenerator.Capacity));
		mpBar.transform.localScale = new Vector3(mpBar.transform.localScale.x, newValue, mpBar.transform.localScale.z);
		
		mpText.text = Mathf.Floor(MPGenerator.PlayerMP).ToString("0.");
		
		// The max-level test keeps the glow from starting once no further upgrade is possible.
		if (MPGenerator.PlayerMP >= mpGenerator.RequireMP && !mpGenerator.IsMaxMPLevel() && !isEnoughToUpgrade) {
			StartLevelUpAnimation(true);
		} else if (MPGenerator.PlayerMP < mpGenerator.RequireMP && isEnoughToUpgrade) {
			StartLevelUpAnimation(false);
		}
	}
	
	private void HandleMpLevelUp(){
		this.UpdateLevelUpIndicator();
	}
	
	private void UpdateLevelUpIndicator() {
		if(!mpGenerator.IsMaxMPLevel()) {
			// Moves the marker left of its start by RequireMP as a fraction of Capacity, so 50 of
			// 100 puts it 0.5 units left. At max level the marker is hidden, and this class never
			// shows it again.
			this.mpLevelIndicator.localPosition = new Vector3(
				this.mpLevelIndicatorStartX - (float)(this.mpBarMaxSize[3] * mpGenerator.RequireMP / mpGenerator.Capacity),
				this.mpLevelIndicator.localPosition.y,
				this.mpLevelIndicator.localPosition.z
			);
		} else {
			this.mpLevelIndicator.gameObject.SetActive(false);
		}
	}
	
	private void StartLevelUpAnimation(bool trigger) {
		// readyGlow stays enabled in both directions; the fade-out ends at alpha 0 instead of
		// disabling the sprite.
		isEnoughToUpgrade = trigger;
		readyGlow.enabled = true;
		if (trigger) {
			readyGlowTweenAlpha.from = 0f;
			readyGlowTweenAlpha.to = 1f;
			readyGlowTweenAlpha.style = UITweener.Style.Once;
			readyGlowTweenAlpha.duration = 0.5f;
			//Script Controller
			readyGlowTweenAlpha.eventReceiver = this.gameObject;
			// The tween calls this method by name on eventReceiver when the fade-in ends, so
			// renaming LoopLevelUpGlowEffect would stop the loop from starting.
			readyGlowTweenAlpha.callWhenFinished = "LoopLevelUpGlowEffect";
		} else {
			readyGlowTweenAlpha.from = 1f;
			readyGlowTweenAlpha.to = 0f;
			readyGlowTweenAlpha.duration = 0.5f;
			readyGlowTweenAlpha.style = UITweener.Style.Once;
			// Clearing the callback stops a fade-out from starting the ping-pong loop.
			readyGlowTweenAlpha.callWhenFinished = string.Empty;
		}
		// Rewinding before enabling makes each call replay from its from value, even if a tween
		// was midway.
		readyGlowTweenAlpha.ResetToBeginning();
		readyGlowTweenAlpha.enabled = true;
	}
	
	/// <summary>
	/// Once the glow has faded in, it pulses between 1 and 0 every second until
	/// StartLevelUpAnimation(false) replaces these settings.
	/// </summary>
	public void LoopLevelUpGlowEffect() {
		readyGlowTweenAlpha.from = 1f;
		readyGlowTweenAlpha.to = 0f;
		readyGlowTweenAlpha.duration = 1f;
		readyGlowTweenAlpha.style = UITweener.Style.PingPong;
		readyGlowTweenAlpha.callWhenFinished = string.Empty;
		readyGlowTweenAlpha.ResetToBeginning();
		readyGlowTweenAlpha.enabled = true;
	}

	private void UpdateSpriteAlpha(float value) {
		
	}
	
	public void UpdateMPColor(int level) {
		mpLvText.text = "Lv " + (level + 1);
	}
	
	/// <summary>
	/// Wired to the dispatcher's ClickHandler in Start. Outside PVE mode, or when
	/// UpgradeMPGenerator returns false, nothing changes.
	/// </summary>
	public void OnReleaseMPButton(GameObject sender) {
		if (!AllowPass) {
			return;
		}
		
		Debug.Log("OnClick mpBar");
		if (MPGenerator.PlayerMP >= mpGenerator.RequireMP) {
			GamePlayMode mode = Manager.UserProfileManager.GetSelectedProfile().GameMode;
			
			//Only the normal game levels up
			if (mode == GamePlayMode.PVE)
			{
				if (mpGenerator.UpgradeMPGenerator()) {
					Manager.Audio.SoundControl.PlaySFX((int)SoundControl.InGameSFX.MPLevelUp);
					StartLevelUpAnimation(false);
					
					// CurrentMPLevel is read after the upgrade, so the label shows the new level,
					// one-based.
					UpdateMPColor(mpGenerator.CurrentMPLevel);
					
					if(mpLevelUpHandler!=null){
						mpLevelUpHandler();
					}
				}
			}
		}
	}
	
	public void HandleResponseUpgradeMP(byte eventCode, Hashtable evData) {
		
	}
}
