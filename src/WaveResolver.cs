/*
 * Drives the enemy waves of a PVE level. Start loads the level's waves and takes the first one,
 * and from then on each frame checks whether to spawn, but only after StartWave has been called.
 * Within a wave, armies spawn at most once per second after the wave interval has passed, and the
 * next wave is taken when no armies remain. Story waves hand control to the drama director and
 * resume in EndStoryHandler. Critical waves fire criticalWaveHandler once few enemies remain and
 * block spawning through pendingSpwan for two seconds. isFinishWave stops all further processing.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

public class WaveResolver : MonoBehaviour {
	
	public event CriticalWaveEvent criticalWaveHandler;
	
	/// <summary>
	/// Minimum number of seconds between two army spawns in the same wave.
	/// </summary>
	private const float SPAWN_TIME_UNIT = 1;
	
	private UnitManager			unitManager;
	private LevelConfiguration 	levelConfig;
	
	private GameTimer			wavetimer;
	
	private int 				currentLevel;
	private float 				lastWaveTime;
	private float 				lastSpawnTime;
	
	private LevelDefinition 	levelDefinition;
	private WaveDefinition 		nextWave;
	
	private bool 				isFinishWave;
	/// <summary>
	/// While true, CheckWaveSpawn spawns nothing; the PendingSpwan coroutine clears it two seconds
	/// after it starts.
	/// </summary>
	private bool				pendingSpwan;
	private bool 				pendingStoryEvent;
		
	private bool startedWave;
	
	public bool PendingStoryEvent {
		get {
			return pendingStoryEvent;
		}
	}
	
	public bool IsFinishWave {
		get {
			return isFinishWave;
		}
		set {
			isFinishWave = value;
		}
	}

	public void Start() {
		unitManager 				= GetComponent<UnitManager>();
		wavetimer					= GameObject.Find("Timer").GetComponent<GameTimer>();
		
		levelConfig 				= ConfigGroup.LevelConfig;
		
		UserProfile profile 		= Manager.UserProfileManager.GetSelectedProfile();
		
		currentLevel				= ConfigGroup.DungeonConfig.GetStageLevel(profile.CurrentDungeon, profile.CurrentStage);

		switch(profile.GameMode) {
		case GamePlayMode.PVE :
			SetupWaveResolver(currentLevel);
			break;
		}
	}
	
	public void Update() {
		CheckWaveSpawn();
	}
	
	public void StartWave() {
		startedWave = true;
	}
	
	/// <summary>
	/// For a critical or story wave, acts only once the enemy spawn list holds two or fewer units;
	/// a critical wave takes precedence over a story setup.
	/// </summary>
	public void UnitDead(object sender) {
		if(nextWave == null) {
			return;
		}
		
		if(!isFinishWave){
			if(nextWave.CriticalWave != 0 ||
			   nextWave.StoryWave) {
				
				if(unitManager.UnitCounter.EnemySpawnList.Count <= 2) {
					if(nextWave.CriticalWave != 0) {
						criticalWaveHandler(nextWave.CriticalWave);	
						
						// Stopping by name before starting keeps a single timer running and
						// restarts the two-second delay.
						StopCoroutine("PendingSpwan");
						StartCoroutine("PendingSpwan");
						
					} else {
						Debug.Log("UnitDead - SetupStoryEvent");
						SetupStoryEvent();
					}
				}
			}
		}
		
		Debug.Log("UnitDead");
	}

	private void CheckWaveSpawn() {
		// Any exception in a frame is logged by its message only, and the next frame runs the
		// check again.
		try {
			
			if(startedWave && !isFinishWave) {
				// Story waves skip the interval; otherwise, with lastWaveTime 10 and an interval
				// of 5, spawning resumes after time 15.
				if(wavetimer.GetTimeBaseOnSecond() - lastWaveTime >  nextWave.WaveInterval || nextWave.StoryWave) {
					if(!pendingSpwan && !pendingStoryEvent) {
						if(nextWave.StoryWave) {
							//Storyboard
							SetupStoryEvent();
							return;
							
						} else if(nextWave.HasNextArmy()) {
							//activate current army
							if(wavetimer.GetTimeBaseOnSecond() - lastSpawnTime > SPAWN_TIME_UNIT) {
								
								Definition 	armyDef 			= nextWave.CurrentArmyDef();
								int			armyLv 				= nextWave.CurrentArmyLv();
								bool 		isSummonWithFlying 	= nextWave.CurrentArmySummonWithFlying();
								
								// The current army's data is read before the cursor advances, and
								// the cursors read below are those after the move.
								nextWave.MoveToNextArmy();
								
								string spawnName = GetSpawnEnemyName(levelDefinition.GetCursor(), nextWave.GetCursor(), armyDef.Key);
								
								unitManager.UnitSpawn(spawnName, armyDef, 
									unitManager.GetNextSpawnPosition(armyDef, UnitOwner.Enemy), 
									UnitOwner.Enemy, 
									armyLv, 
									isSummonWithFlying, true );
								
								lastSpawnTime = wavetimer.GetTimeBaseOnSecond();
							}
						}

						// Runs in the same frame as the last spawn, or at once for a wave with no
						// armies, and stamps lastWaveTime so the next wave waits its own interval.
						if(!nextWave.HasNextArmy()) {
							//store current time for the next wave
							lastWaveTime = wavetimer.GetTimeBaseOnSecond();
							
							if(levelDefinition.HasNextWave()) {
								
								nextWave = levelDefinition.MoveToNextWave();
								// A critical wave stays blocked until PendingSpwan runs, which
								// UnitDead and EndStoryHandler start.
								pendingSpwan 	= nextWave.CriticalWave != 0;
								
								if(nextWave.StoryWave) {
									Debug.Log("CheckWaveSpawn - nextWave.StoryWave : " +  nextWave.ShotID);
								}
								
							} else {
								isFinishWave = true;
								Debug.Log ("Finish all Wave, Time : " + lastWaveTime);
							}
						}
					}
				}
			}
		}catch(Exception e) {
			Debug.Log (e.Message);
		}
	}
	
	private IEnumerator PendingSpwan() {
		yield return new WaitForSeconds(2);
		pendingSpwan 	= false;
	}
	
	private void SetupWaveResolver(int level) {
		lastWaveTime 	= 0;
		
		levelDefinition = levelConfig.GetLevel(level);
		levelDefinition.ResetIterator();
		
		nextWave 		= levelDefinition.MoveToNextWave();
		
		Debug.Log("Last Wave Time : " + lastWaveTime);
	}
	
	private void SetupStoryEvent() {
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		
		KeyValuePair<int, int> dungeonProgressPair = profile.GetLastLevelProgress();
		// The stage counts as last only when it matches the profile's furthest progress in both
		// dungeon and stage.
		bool isLastStage = (dungeonProgressPair.Key == profile.CurrentDungeon) && (dungeonProgressPair.Value == profile.CurrentStage);
		
		//if this is not the last stage and the shot is not repeatable, skip it.
		if(!isLastStage && !ConfigGroup.StoryboardConfig.GetShotDefinition(nextWave.ShotID).AttributeMap.ContainsKey("repeatable")) {
			EndStoryHandler();
			return;
		}
		
		//if pendingStoryEvent, do nothing.
		if(pendingStoryEvent) return;
		
		Debug.Log("SetupStoryEvent " +  nextWave.ShotID);
		
		//mark for the end of the story
		pendingStoryEvent = true;
		
		Manager.DramaDirector.StartShot(nextWave.ShotID, EndStoryHandler);
		// Resetting the spawn time makes the first army after the story wait SPAWN_TIME_UNIT.
		lastSpawnTime = wavetimer.GetTimeBaseOnSecond();
	}
	
	/// <summary>
	/// Called by the drama director when the shot ends, or directly for skipped shots. lastWaveTime
	/// is not updated here, so the next wave's interval is measured from the earlier stamp.
	/// </summary>
	private void EndStoryHandler() {
		Debug.Log("Manager.DramaDirector.EndStoryHandler -" + nextWave.ShotID);
		Manager.DramaDirector.RemoveOnCutHandler(EndStoryHandler);
		pendingStoryEvent = false;
		
		if(levelDefinition.HasNextWave()) {
			nextWave = levelDefinition.MoveToNextWave();
			//mark for teleportCounter to start
			pendingSpwan 	= nextWave.CriticalWave != 0;
			
			StopCoroutine("PendingSpwan");
			StartCoroutine("PendingSpwan");
			
			Debug.Log("Next!!  : " + nextWave.StoryWave + "    ," + pendingSpwan);
		} else {
			Debug.Log("no wave");
			isFinishWave = true;
			unitManager.ProcessFinishAllWave(false);
		}
	}
	
	/// <summary>
	/// waveNo 3, count 7 and unitKey "U" give "Wave03_07_U".
	/// </summary>
	private string GetSpawnEnemyName(int waveNo, int count, string unitKey) {
		
		string key = "Wave";
		key += "" + waveNo.ToString("00");
		key += "_";
		key += "" + count.ToString("00");
		key += "_";
		key += unitKey;
		
		return key;
	}
	
	/// <summary>
	/// Writes the timer, the last spawn time and the wave state to ScreenDebug under
	/// "WaveResolver", replacing any earlier entry.
	/// </summary>
	public void OnGUI2() {
		string debug = wavetimer.FormatTime + "\n";
		
		debug += "Unit Spawn Time : " + lastSpawnTime.ToString(".00");
		debug += "\nwave : " + levelDefinition.GetCursor() + ", Army count : " + nextWave.ArmyCount();
		
		string debugGUIKey = "WaveResolver";
		
		if(ScreenDebug.screenMessage.ContainsKey(debugGUIKey)) {
			ScreenDebug.screenMessage[debugGUIKey] = debug;
		} else {
			ScreenDebug.screenMessage.Add(debugGUIKey, debug);
		}
	}
}
