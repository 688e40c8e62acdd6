/*
 * Tracks the player's MP in a static float, fills it every frame at a per-second rate and keeps it
 * at or below capacity. In PVE mode, Awake reads the starting MP and the player's current
 * generator level (rate, upgrade cost, capacity) and copies them into enemyData; in other modes
 * these values keep their defaults. Update adds MP only while TriggerTimer is set.
 * UpgradeMPGenerator spends the cost and loads the next level's attributes, then raises the
 * rate-change event, plays the level-up effect and calls the level-up handler, in that order.
 */
using System;
using System.Globalization;
using UnityEngine;

public class MPGenerator : MonoBehaviour {
	
	[SerializeField] private UISprite		mpBar;
	[SerializeField] protected UISprite		debuffIcon;
	[SerializeField] protected TweenAlpha	debuffTweenAlpha;
	
	private LevelConfiguration	levelConfig;
	private GameConfiguration	gameConfig;
	private UnitManager			unitManager;
	
	private int 				currentLevel;
	private GamePlayMode		currentGameMode;
	private double 				genMPRate;	
	private double 				requireMP;
	private double 				capacity;
	
	public event GenMPRateChangeHandler 	genMPRateChangeEvent;
	public event GameDelegate.VoidDelegate 	mpLevelUpHandler;
	
	/// <summary>
	/// The value is static, so every MPGenerator instance shares it and PlayerMP can read it
	/// without an instance.
	/// </summary>
	private static float 		playerMP;
	public static float 		PlayerMP {
		get {
			return playerMP;
		}
		set {
			playerMP = value;
		}
	}
	
	public double GenMPRate {
		get {
			return genMPRate;
		}
		set {
			genMPRate = value;
		}
	}
	
	private int 				currentMPLevel;	
	public int CurrentMPLevel {
		get {
			return currentMPLevel;
		}
		set {
			currentMPLevel = value;
		}
	}
	
	public double RequireMP {
		get {
			return requireMP;
		}
		set {
			requireMP = value;
		}
	}
	
	public double Capacity {
		get {
			return capacity;
		}
		set {
			capacity = value;
		}
	}
	
	/// <summary>
	/// Set only in PVE mode; IsMaxMPLevel and UpgradeMPGenerator read its LevelArray.
	/// </summary>
	private Definition	mpDef;
	
	private bool triggerTimer;
	public bool TriggerTimer {
		get {
			return triggerTimer;
		}
		set {
			triggerTimer = value;
		}
	}
	
	private MPData enemyData;
	public MPData EnemyData {
		get{
			return enemyData;
		}
		set{
			enemyData = value;
		}
	}
	
	private Character hero;
	public GameObject levelup;
	
	public void Awake() {
		Debug.Log("MP Generator");
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		
		currentLevel 	= ConfigGroup.DungeonConfig.GetStageLevel(profile.CurrentDungeon, profile.CurrentStage);
		currentGameMode = profile.GameMode;
		levelConfig 	= ConfigGroup.LevelConfig;
		gameConfig 		= ConfigGroup.GameConfig;
		unitManager 	= GetComponent<UnitManager>();
		
		
		triggerTimer 	= false;
		enemyData 		= new MPData();
		
		switch(currentGameMode) {
		case GamePlayMode.PVE :
			LevelDefinition levelDef = levelConfig.GetLevel(currentLevel);
			
			if (GlobalConfig.ENABLE_MP_CHECK)
				playerMP 		= float.Parse(levelDef.LevelSetting["defaultMP"], CultureInfo.InvariantCulture);
			else
				playerMP 		= 0;
			
			mpDef 			= gameConfig.GetDefinitionByInternalKey("mpGeneratorLevel");
			// With no generator definition the component disables itself, so Update no longer
			// runs.
			if(mpDef == null){
				enabled 	= false;
				return;
			}
			
			ObjectLevelDefinition levelAttributeDef = profile.AllSupportLevel["mpGeneratorLevel"];
			// LevelNum is 1-based but is stored 0-based so it can index mpDef.LevelArray; "3"
			// becomes 2.
			currentMPLevel	= int.Parse(levelAttributeDef.LevelNum) - 1;			
			genMPRate 		= double.Parse(levelAttributeDef.GetAttributeValue("genRateInSecond"), CultureInfo.InvariantCulture);
			requireMP		= double.Parse(levelAttributeDef.GetAttributeValue("requireMP"), CultureInfo.InvariantCulture);
			capacity		= double.Parse(levelAttributeDef.GetAttributeValue("capacity"), CultureInfo.InvariantCulture);
				
			enemyData.CurrentMP = playerMP;
			enemyData.GenMPRate = genMPRate;
			enemyData.RequireMP = requireMP;
			enemyData.Capacity 	= capacity;
			break;	
		}
	}
	
	public void Update() {
		if(triggerTimer) {
			// A rate of zero or below adds nothing, and other rates are rounded to two decimals:
			// 1.236 becomes 1.24, and with deltaTime 0.5 this adds 0.62.
			float genMPRateTmp = (genMPRate <= 0) ? 0 : (float)System.Math.Round(genMPRate, 2); 
			playerMP += Time.deltaTime * genMPRateTmp;
		}
		// The clamp runs every frame even with the timer off, so a value set from outside above
		// capacity is cut back on the next frame.
		playerMP = (float)Math.Min(playerMP, capacity);
	}
	
	/// <summary>
	/// Another level exists only if the next index is below the count; with 3 levels, index 2 is
	/// the maximum.
	/// </summary>
	public bool IsMaxMPLevel() {
		if(currentMPLevel + 1 < mpDef.LevelArray.Count) {
			return false;
		} else {	
			return true;
		}
	}
	
	public bool UpgradeMPGenerator() {
		if(currentMPLevel + 1 < mpDef.LevelArray.Count) {
			currentMPLevel++;
			// The cost is the requireMP of the level being left, because requireMP is reloaded
			// only below. MP is floored at 0, so the upgrade still goes through when MP is below
			// the cost.
			playerMP 	-= (float)requireMP;
			playerMP = Mathf.Max(0, playerMP);
						
			ObjectLevelDefinition levelAttributeDef = (ObjectLevelDefinition)mpDef.LevelArray[currentMPLevel];
			genMPRate 		= double.Parse(levelAttributeDef.GetAttributeValue("genRateInSecond"), CultureInfo.InvariantCulture);
			requireMP 		= double.Parse(levelAttributeDef.GetAttributeValue("requireMP"), CultureInfo.InvariantCulture);
			capacity		= double.Parse(levelAttributeDef.GetAttributeValue("capacity"), CultureInfo.InvariantCulture);
			if(genMPRateChangeEvent != null) {
				genMPRateChangeEvent(UnitOwner.Player, (float) genMPRate);
			}
			
			PlayUpLevelEffect(UnitOwner.Player);
			
			if(mpLevelUpHandler != null) mpLevelUpHandler();
			
			return true;
		} else {
			return false;
		}		
	}
	
	public void ChangeMPBar(Color color) {
		mpBar.color = color;
	}
	
	public void MaxCurrentMP() {
		playerMP 	= (float)capacity;
	}
	
	public void PlayDebuffEffect(bool trigger) {
		debuffIcon.enabled 					= 	trigger;
		debuffTweenAlpha.ResetToBeginning();
		debuffTweenAlpha.enabled 			= 	trigger;
	}
	
	public void PlayUpLevelEffect(UnitOwner unitOwner)
	{
		if(levelup == null) 
		{
			Debug.LogWarning("Missing Levelup prefab");
			return;
		}
		
		// The effect is placed at the chosen hero's position and parented to it so it follows the
		// hero.
		Hero hero = unitOwner == UnitOwner.Player ? unitManager.SummonedHero : unitManager.SummonedEnemyHero;
		GameObject eff =  (GameObject)Instantiate(levelup, hero.transform.position, Quaternion.identity);
		eff.transform.parent = hero.transform;
	}
}
