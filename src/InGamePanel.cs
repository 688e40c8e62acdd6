/*
 * Drives the in-game HUD: stage label, hero icon, time left, summon effects and sounds, layout
 * panels and an animated banner on messageLabel. The banner is a small script: messageSequence
 * holds TWEEN_ step codes, messageTextSequence and messageSequenceScale hold text and scale keyed
 * by step, and StageLabelNextStep plays one step and restarts the position tween. That tween's
 * finish calls StageLabelNextStep again until the codes run out. Start reads the selected profile
 * and, in PVE, wires the timer, the critical-wave banner and a start voice clip.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class InGamePanel : MonoBehaviour {
	
	[SerializeField] UISprite heroIcon; 
	[SerializeField] GameObject heroLife;
	[SerializeField] GameObject enemyLife;
	[SerializeField] UISprite enemyHeroIcon;

	[SerializeField] UISprite iconPrefab;
	[SerializeField] UISprite buffItemBg;
	[SerializeField] UISprite startGameImage;

	[SerializeField] Transform buffParent;

	[SerializeField] UILabel stageLabel;
	[SerializeField] UILabel timeLeftLabel;
	[SerializeField] UILabel messageLabel;

	[SerializeField] ItemManager itemManager;
	[SerializeField] GameTimer gameTimer;
	[SerializeField] LevelManager levelManager;
	[SerializeField] WaveResolver waveResolver;

	[SerializeField] GameObject summonEffect;
	private Dictionary<string, AudioClip> summonSFX;

	[SerializeField] GameObject[] screenPanel;

	/// <summary>
	/// Normalized viewport for the tablet layout: 5% in from the left, 3.4% up from the bottom, 90%
	/// of the width and height.
	/// </summary>
	[SerializeField] Rect tabletCamRect = new Rect(0.05f,0.034f,0.9f,0.9f);

	private GameObject effectClone;
	private Localization loc;
	
	/// <summary>
	/// Which banner runs: 0 is pending start, 1 the stage intro and 2 the wave warning; 0 and 1 are
	/// halted while a story event is pending.
	/// </summary>
	private int effectID = 0;
	private int[] defaultAnimationSequence = new int[]{0,1,2,3};
	private int[] fadeAnimationSequence = new int[]{0,1,2,4,5,6};
	private int[] startgameAnimationSequence = new int[]{0,1,2,6,5,4,6};
	private List<int> messageSequence;
	private Dictionary<string, string> messageTextSequence;
	private Dictionary<string, Vector3> messageSequenceScale;
	private TweenScale msgLabelTweenScale;
	private TweenPosition msgLabelTweenPos;
	private TweenColor msgLabelTweenColor;
	private UserProfile userProfile;
	private int currentDungeon;
	private int currentStage;
	private bool bossStage;
	/// <summary>
	/// Next messageSequence index to play; its two-digit form is the key suffix, so step 4 reads
	/// label04 and scale04.
	/// </summary>
	private int messageLabelStep = 0;

	private const string KEY_MESSAGE_LABEL = "label";
	private const string KEY_MESSAGE_SCALE = "scale";
	private const float MESSAGE_INIT_SCALE = 1f;
	private const float MESSAGE_TO_SCALE = 1.5f;


	private const int TWEEN_WAIT_LEFT_SCREEN = 0;			//wait for message in left screen.
	private const int TWEEN_TRANSLATE_RIGHT = 1;			//translate message from left to right.
	private const int TWEEN_WAIT_AT_CENTER = 2;				//wait for message in middle of screen.
	private const int TWEEN_FADE_OUT = 3;					//Fade out
	private const int TWEEN_FADE_OUT_AT_CENTER = 4;			//Fade out at center
	private const int TWEEN_FADE_IN_AT_CENTER = 5;			//Fade in at center
	private const int TWEEN_TRANSLATE_RIGHT_OUT_SCREEN = 6;	//translate message from left to right and beyond the screen
	
	public GameObject EnemyLife {
		get{ return enemyLife;}
		set{ enemyLife = value;}
	}
	
	public GameObject HeroLife {
		get{ return heroLife;}
		set{ heroLife = value;}
	}
	
	public void Awake()
	{
	}

	public void Start()
	{
		loc = Localization.instance;
		userProfile = Manager.UserProfileManager.GetSelectedProfile();
		ArmyUnitConfiguration unitConfig=ConfigGroup.ArmyUnitConfig;
		string heroKey = userProfile.SelectedHeroKey;

		currentDungeon = userProfile.CurrentDungeon;
		currentStage = userProfile.CurrentStage;

		//Stage Label
		int totalStageOfDungeon = ConfigGroup.DungeonConfig.GetTotalStages(currentDungeon);

		// The last stage of a dungeon, or anything past it, counts as the boss stage; this
		// switches the intro banner to the boss text in red and the fade-out to red.
		bossStage = currentStage >= totalStageOfDungeon;
		stageLabel.text = loc.Get("txt_Stage") + currentDungeon + "-" + currentStage;




		Definition heroDefinition = unitConfig.GetDefinitionByInternalKey(heroKey);
		if(heroIcon != null)
		{
			heroIcon.spriteName = heroDefinition.GetAttributeValue("playerIcon");
			heroIcon.MakePixelPerfect();
		}
		
		this.PreloadSummonSound();				

		GamePlayMode mode=userProfile.GameMode;
		switch(mode)
		{
		case GamePlayMode.PVE:
			if(enemyLife != null)
				enemyLife.SetActive(false);
			
			if(timeLeftLabel != null)
			{
				if(gameTimer.TimeLimit > 0)
					timeLeftLabel.text = FormatTime(gameTimer.TimeLimit - gameTimer.GetTimeBaseOnSecond());
				else
				{
					timeLeftLabel.text = string.Empty;
					timeLeftLabel.transform.parent.gameObject.SetActive(false);
				}
			}
			if(waveResolver != null)
			{
				waveResolver.criticalWaveHandler += TiggerCriticalWaveEffect;
			}
			PlayStartVO();
			break;
		}


		// While the level waits to start, the start-game step list plays with no text entries, so
		// the label keeps its current text.
		if(levelManager.PendingStartGame && messageLabel != null)
		{
			effectID = 0;
			InitTweenEffect();
			messageSequence = new List<int>(startgameAnimationSequence);
			messageTextSequence = new Dictionary<string, string>();
			messageSequenceScale = new Dictionary<string, Vector3>();
			StageLabelNextStep();
		}
		Debug.Log("Finish load InGamePanel ");
	}
	
	public void Update()
	{
		if(levelManager.PlayerWinLose == PlayerWinLose.Normal && timeLeftLabel != null)
		{
			// Clamped at zero so an overrun timer shows 0:00 instead of a negative count;
			// refreshing stops once the match is won or lost.
			timeLeftLabel.text = FormatTime(System.Math.Max(0, gameTimer.TimeLimit - gameTimer.GetTimeBaseOnSecond()));
		}
	}

	/// <summary>
	/// Spawns the summon effect at the bottom centre of the unit's body collider and plays the
	/// unit's preloaded clip when one exists and is not null. z is one below the unit's z but
	/// capped at 1: a unit at z 5 gives 1, one at z 0 gives -1.
	/// </summary>
	public void AddSummonEffect( Unit unit ){

		BoxCollider collider = unit.BodyCollider;
		Vector2 point = collider.transform.position;
		Vector2 center = collider.center;
		center = new Vector2( point.x+center.x, point.y+center.y );
		Vector3 position = new Vector3(center.x,center.y-  collider.size.y/2 ,Mathf.Min(unit.UnitTransform.position.z-1f,1f));

		PoolManager.Pools["effects"].Spawn(summonEffect.transform ,position,Quaternion.identity);

		if(summonSFX.ContainsKey(unit.SummonKey) && summonSFX[unit.SummonKey]!=null){

			Manager.Audio.Play(summonSFX[unit.SummonKey]);
		}
	}

	/// <summary>
	/// Plays one randomly chosen start-of-stage voice clip for the selected hero when its
	/// definition declares StartVOCount; any exception is only logged.
	/// </summary>
	private void PlayStartVO(){

		string heroKey = Manager.UserProfileManager.GetSelectedProfile().SelectedHeroKey;
		
		Definition heroDefinition = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(heroKey);

		try{
			if(heroDefinition != null 
			&& heroDefinition.AttributeMap.ContainsKey("StartVOCount"))
			{
				int voCount = int.Parse((string)heroDefinition.AttributeMap["StartVOCount"]);
				string clipPath=null;
				// Random.Range with int bounds excludes the maximum, so a count of 3 picks
				// StartVO00, StartVO01 or StartVO02 under the hero's key folder.
				clipPath = "Sound/VO/StartStage/"+heroDefinition.Key+"/StartVO"+UnityEngine.Random.Range(0, voCount).ToString("00");

				AudioClip clip=(AudioClip)Resources.Load(clipPath);
				Manager.Audio.Play(clip);
			}
		}catch(System.Exception e)
		{
			Debug.LogWarning("PlayStartVO "+e.Message);
		}

	}

	/// <summary>
	/// Builds summonSFX, mapping each selected unit key to its summon clip so AddSummonEffect can
	/// play it without loading at summon time.
	/// </summary>
	private void PreloadSummonSound(){

		summonSFX=new Dictionary<string, AudioClip>();

		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		
		IEnumerable<UnitData> selectedUnits =profile.SelectedInGameSlot.OfType<UnitData>();
		foreach(UnitData unitData in selectedUnits)
		{
			if(unitData.Key == "Lock")
				continue;
			
			Definition unitDefinition;
			string sfxKey;
			unitDefinition = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(unitData.Key);
			sfxKey=unitData.Key;
			if(unitDefinition.AttributeMap.ContainsKey("SummonSFX"))
			{
				sfxKey=(string)unitDefinition.AttributeMap["SummonSFX"];
			}

			string clipPath=null;

			clipPath="Sound/VO/SummonSfx/"+sfxKey;
			AudioClip clip=(AudioClip)Resources.Load(clipPath);
			
			// When the same unit sits in two slots, the first load is kept, avoiding the
			// duplicate-key exception Dictionary.Add would throw.
			if(!summonSFX.ContainsKey(unitData.Key)){

				summonSFX.Add(unitData.Key,clip);
			}
		}
	}

	/// <summary>
	/// Queues the stage-intro banner. The start-game step list is appended to any running sequence
	/// or started fresh, then the stage or boss text and the Fight text are keyed to their steps
	/// and playback advances.
	/// </summary>
	private void StartInGameEffect()
	{
		if(messageLabel != null)
		{
			effectID = 1;
			int stepIndex = 0;
			if(messageSequence != null)
			{
				// Text keys are offset by stepIndex. With no earlier sequence it stays 0, so the
				// stage text sits on step 0 and Fight on step 4, the fade-in at centre. After a
				// seven-entry sequence it is 8, giving label08 and label12.
				stepIndex = messageSequence.Count + 1;
				for(int i = 0; i < startgameAnimationSequence.Length; i++)
				{
					messageSequence.Add(startgameAnimationSequence[i]);
				}
			}
			else
			{
				InitTweenEffect();
				messageSequence = new List<int>(startgameAnimationSequence);
			}
			messageTextSequence = new Dictionary<string, string>();
			messageSequenceScale = new Dictionary<string, Vector3>();
			switch(userProfile.GameMode){
			case GamePlayMode.PVE:
				if(bossStage){
					messageTextSequence.Add(KEY_MESSAGE_LABEL + stepIndex.ToString("00"), loc.Get("txt_BossStage"));
					messageLabel.color = Color.red;
				}else{
					int stageLevel = ConfigGroup.DungeonConfig.GetStageLevel(currentDungeon,currentStage);
					messageTextSequence.Add(KEY_MESSAGE_LABEL + stepIndex.ToString("00"), loc.Get("txt_Stage") + " " + stageLevel );
				}
				break;
			default:
				break;
			}
			messageTextSequence.Add(KEY_MESSAGE_LABEL + (stepIndex + 4).ToString("00"), loc.Get("txt_Fight"));
			StageLabelNextStep();
		}
		Debug.Log("Finish load InGamePanel.StartInGameEffect ");
	}
	
	/// <summary>
	/// Rewinds the banner to step 0 and prepares messageLabel. It adds any missing position, scale
	/// or colour tweener, parks scale at 1 and resets colour, and it points the position tween's
	/// finish at StageLabelNextStep, which chains the steps.
	/// </summary>
	private void InitTweenEffect()
	{
		messageLabelStep = 0;
		messageLabel.gameObject.SetActive(true);
		msgLabelTweenPos = messageLabel.gameObject.GetComponent<TweenPosition>();
		if(msgLabelTweenPos == null)
		{
			msgLabelTweenPos = messageLabel.gameObject.AddComponent<TweenPosition>();
		}
		TweenScale msgLabelTweenScale = messageLabel.gameObject.GetComponent<TweenScale>();
		if(msgLabelTweenScale == null)
		{
			msgLabelTweenScale = messageLabel.gameObject.AddComponent<TweenScale>();
		}
		msgLabelTweenScale.enabled = false;
		msgLabelTweenScale.from = Vector3.one * MESSAGE_INIT_SCALE;
		msgLabelTweenScale.to = Vector3.one * MESSAGE_INIT_SCALE;
		this.msgLabelTweenScale = msgLabelTweenScale;
		msgLabelTweenColor = messageLabel.gameObject.GetComponent<TweenColor>();
		if(msgLabelTweenColor == null)
		{
			msgLabelTweenColor = messageLabel.gameObject.AddComponent<TweenColor>();
		}
		msgLabelTweenPos.style = UITweener.Style.Once;
		msgLabelTweenPos.method = UITweener.Method.EaseIn;
		msgLabelTweenPos.eventReceiver = this.gameObject;
		msgLabelTweenPos.callWhenFinished = "StageLabelNextStep";
		messageLabel.color = Color.white;
		messageLabel.transform.localScale = Vector3.one * MESSAGE_INIT_SCALE;
	}
	
	/// <summary>
	/// Plays the wave-warning banner only for critical wave 1. effectID 2 keeps it running during a
	/// pending story event; its steps wait left, slide to centre, hold and fade out.
	/// </summary>
	private void TiggerCriticalWaveEffect(int criticalWave)
	{
		if(criticalWave == 1)
		{
			InitTweenEffect();
			effectID = 2;
			messageSequence = new List<int>(defaultAnimationSequence);
			messageTextSequence = new Dictionary<string, string>();
			messageSequenceScale = new Dictionary<string, Vector3>();
			messageTextSequence.Add(KEY_MESSAGE_LABEL + messageLabelStep.ToString("00"), loc.Get("txt_WaveWarning"));

			StageLabelNextStep();
		}
	}
	
	/// <summary>
	/// Truncates to whole seconds and formats minutes and two-digit seconds: 125.7 becomes 2:05,
	/// and 59.9 becomes 0:59.
	/// </summary>
	private string FormatTime(float second)
	{
		int minute = (int)second / 60;
		int seconds  = (int)second % 60;
		return minute.ToString("0") + ":" + seconds.ToString("00");
	}
	
	/// <summary>
	/// Called when a fade-in at centre ends; only the pending-start banner reacts. While the game
	/// is still pending, it rewinds messageLabelStep to 3 so the start-game steps from index 3
	/// replay; otherwise it appends a final slide-out step. It then advances.
	/// </summary>
	private void FadingEffectCallback()
	{
		if(effectID == 0) //EffectStart
		{
			if(levelManager.PendingStartGame)
			{
				messageLabelStep = 3;
			}
			else
			{
				messageSequence.Add(fadeAnimationSequence[fadeAnimationSequence.Length - 1]);
			}
			StageLabelNextStep();
		}
	}
	
	/// <summary>
	/// Plays the step at messageLabelStep: the code configures the tweeners, the step's keyed text
	/// and scale are applied, the index advances and the position tween restarts. Past the last
	/// entry the code is -1, which resets the start image and font size and ends the chain.
	/// </summary>
	private void StageLabelNextStep()
	{

		// Hides the label and stops without advancing, so the banner does not resume by itself.
		if(effectID <= 1 && waveResolver.PendingStoryEvent)
		{
			msgLabelTweenPos.gameObject.SetActive(false);
			msgLabelTweenPos.enabled = false;
			return;
		}
		

		int seqCode = messageLabelStep <= messageSequence.Count - 1 ? messageSequence[messageLabelStep] : -1;
		switch(seqCode)
		{
		case TWEEN_WAIT_LEFT_SCREEN:
			msgLabelTweenPos.from = new Vector3(-1700, -360, 0);
			msgLabelTweenPos.to = new Vector3(-1700, -360, 0);
			msgLabelTweenPos.duration = 0.5f;
			if(effectID == 1)
			{
				messageLabel.fontSize = 50;
			}
			break;
		case TWEEN_TRANSLATE_RIGHT:
			msgLabelTweenPos.from = new Vector3(-1700, -360, 0);
			msgLabelTweenPos.to = new Vector3(0, -360, 0);
			msgLabelTweenPos.duration = 0.5f;
			break;
		case TWEEN_WAIT_AT_CENTER:
			msgLabelTweenPos.from = new Vector3(0, -360, 0);
			msgLabelTweenPos.to = new Vector3(0, -360, 0);
			msgLabelTweenPos.duration = 1f;
			break;
		// Colour and scale run alongside the position tween: alpha drops to 0 while the label
		// grows from 1 to 1.5 in half a second.
		case TWEEN_FADE_OUT:
			msgLabelTweenColor.enabled = false;
			msgLabelTweenColor.style = UITweener.Style.Once;
			msgLabelTweenColor.method = UITweener.Method.EaseIn;
			msgLabelTweenColor.eventReceiver = this.gameObject;
			msgLabelTweenColor.callWhenFinished = "StageLabelNextStep";
			if(bossStage)
			{
				msgLabelTweenColor.from = Color.red;
				msgLabelTweenColor.to = new Color(1f, 0, 0, 0);
			}else
			{
				msgLabelTweenColor.from = Color.white;
				msgLabelTweenColor.to = new Color(1f, 1f, 1f, 0);
			}
			msgLabelTweenColor.duration = 0.5f;
			
			TweenScale msgLabelScale = messageLabel.gameObject.GetComponent<TweenScale>();
			msgLabelScale.enabled = false;
			msgLabelScale.style = UITweener.Style.Once;
			msgLabelScale.method = UITweener.Method.Linear;
			msgLabelScale.from = Vector3.one * MESSAGE_INIT_SCALE;
			msgLabelScale.to =  Vector3.one * MESSAGE_TO_SCALE;
			msgLabelScale.duration = 0.5f;
			
			msgLabelTweenColor.ResetToBeginning();
			msgLabelScale.ResetToBeginning();
			
			msgLabelTweenColor.enabled = true;
			msgLabelScale.enabled = true;
			break;
		case TWEEN_FADE_OUT_AT_CENTER:
			msgLabelTweenColor.enabled = true;
			msgLabelTweenColor.style = UITweener.Style.Once;
			msgLabelTweenColor.method = UITweener.Method.EaseIn;
			msgLabelTweenColor.eventReceiver = this.gameObject;
			msgLabelTweenColor.callWhenFinished = "StageLabelNextStep";
			msgLabelTweenColor.from = new Color(1f, 1f, 1f, 1f);
			msgLabelTweenColor.to = new Color(1f, 1f, 1f, 0);
			msgLabelTweenColor.duration = 0.2f;
			msgLabelTweenColor.ResetToBeginning();
		
			msgLabelTweenScale.enabled = true;
			msgLabelTweenScale.style = UITweener.Style.Once;
			msgLabelTweenScale.method = UITweener.Method.EaseIn;
			msgLabelTweenScale.from = Vector3.one;
			msgLabelTweenScale.to = Vector3.one * 5f;
			msgLabelTweenScale.duration = 0.2f;
			msgLabelTweenScale.ResetToBeginning();
			break;
		// The colour finish goes to FadingEffectCallback instead, which can rewind the
		// pending-start banner; during the intro the label sits at y -450 in a larger font beside
		// the start image.
		case TWEEN_FADE_IN_AT_CENTER:
			msgLabelTweenColor.enabled = true;
			msgLabelTweenColor.style = UITweener.Style.Once;
			msgLabelTweenColor.method = UITweener.Method.EaseIn;
			msgLabelTweenColor.eventReceiver = this.gameObject;
			msgLabelTweenColor.callWhenFinished = "FadingEffectCallback";
			msgLabelTweenColor.from = new Color(1f, 1f, 1f, 0f);
			msgLabelTweenColor.to = new Color(1f, 1f, 1f, 1f);
			msgLabelTweenColor.duration = 0.5f;
			msgLabelTweenColor.ResetToBeginning();
			
			msgLabelTweenScale.enabled = true;
			msgLabelTweenScale.style = UITweener.Style.Once;
			msgLabelTweenScale.method = UITweener.Method.EaseIn;
			msgLabelTweenScale.from = Vector3.zero;
			msgLabelTweenScale.to = Vector3.one;
			msgLabelTweenScale.duration = 0.5f;
			msgLabelTweenScale.ResetToBeginning();
			
			if(effectID == 1){
				startGameImage.enabled = true;
				msgLabelTweenPos.from = new Vector3(0, -450, 0);
				msgLabelTweenPos.to = new Vector3(0, -450, 0);
				msgLabelTweenPos.duration = 1f;
				messageLabel.fontSize = 70;
			}
			break;
		case TWEEN_TRANSLATE_RIGHT_OUT_SCREEN:
			msgLabelTweenPos.from = new Vector3(0, -360, 0);
			msgLabelTweenPos.to = new Vector3(1700, -360, 0);
			msgLabelTweenPos.duration = 0.5f;
			break;
		default:
			startGameImage.enabled = false;
			messageLabel.fontSize = 32;
			return;
		}
		string messageLabelCode = KEY_MESSAGE_LABEL + messageLabelStep.ToString("00");
		if(messageTextSequence.ContainsKey(messageLabelCode))
		{
			messageLabel.text = messageTextSequence[messageLabelCode];
		}
		messageLabelCode = KEY_MESSAGE_SCALE + messageLabelStep.ToString("00");
		if(messageSequenceScale.ContainsKey(messageLabelCode))
		{
			messageLabel.transform.localScale = messageSequenceScale[messageLabelCode];
		}
		messageLabelStep++;
		msgLabelTweenPos.ResetToBeginning();
		msgLabelTweenPos.enabled = true;
		
	}
	
	/// <summary>
	/// Setups the In game user interface.
	/// </summary>
	/// <param name="layoutMode">Layout mode.</param>
	public void SetupInGameUI(UILayout layoutMode)
	{
		Debug.Log("SetupInGameUI -" + layoutMode.ToString() +" num:" + (int)layoutMode);
		// screenPanel is indexed by the layout's enum value, so only the panel at that index stays
		// active.
		for(int i = 0;i < screenPanel.Length ;i++)
		{
			if(i == (int)layoutMode){
				screenPanel[i].SetActive(true);
			}else{
				screenPanel[i].SetActive(false);
			}

		}

		// Phone layouts get the full viewport and Tablet01 gets tabletCamRect; any other layout
		// leaves the camera rect unchanged.
		switch(layoutMode)
		{
		case UILayout.PhoneLeft:case UILayout.PhoneRight:
			Camera.main.rect = new Rect(0,0,1f,1f);
			break;
		case UILayout.Tablet01:
			
			Camera.main.rect = tabletCamRect;
			break;
			
		}

	}
	
	/// <summary>
	/// Draws three buttons down the right edge of the screen, each storing one layout in the user
	/// profile manager's LayoutSetting.
	/// </summary>
	public void OnGUI2()
	{
		if(GUI.Button(new Rect(Screen.width - 100, 20, 90, 40), "PhoneL"))
		{
			Manager.UserProfileManager.LayoutSetting = UILayout.PhoneLeft;
		}

		if(GUI.Button(new Rect(Screen.width - 100, 70, 90, 40), "PhoneR"))
		{
			Manager.UserProfileManager.LayoutSetting = UILayout.PhoneRight;
		}

		if(GUI.Button(new Rect(Screen.width - 100, 120, 90, 40), "Tablet"))
		{
			Manager.UserProfileManager.LayoutSetting = UILayout.Tablet01;
		}
	}
}
