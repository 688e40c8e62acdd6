/*
 * Shows a detail panel for a picked unit, item or skill and, in PVE mode, also fills named
 * position slots with frozen preview enemies for the current stage and picks a floor sprite by
 * stage index. Start maps the child Transforms of enemyPosTrans by name, resolves the level
 * definition from the profile's current dungeon and stage, and then runs the enemy and background
 * setup, which both need that state. The select panels call setupInfo to put a localized
 * description into the label and showInfo to record whether the panel is shown. The close button
 * toggles that recorded state.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class InfoPanel : MonoBehaviour {
	[SerializeField] private UILabel objectDesc;
	[SerializeField] private UIButtonEventDispatcher closeButtonDispatcher;
	[SerializeField] private UIImageButton closeButton;
	[SerializeField] private tk2dSprite backGround;
	[SerializeField] private UISprite mapBackGround;
	[SerializeField] private Transform enemyBG;
	[SerializeField] private Transform enemyPosTrans;
	[SerializeField] private TweenPosition panelTween;

	[SerializeField] private Vector3 showInfoPos;
	[SerializeField] private Vector3 hideInfoPos;

	/// <summary>
	/// Child name to slot Transform; setupDisplayEnemy matches these names against the level's
	/// DisplayEnemy keys.
	/// </summary>
	private Dictionary<string, Transform> enemyPosDict;
	private UserProfile currentProfile;
    private LevelDefinition levelDef;

	private bool isShowingInfo = false;

	void Start () {
		enemyPosDict = new Dictionary<string, Transform>();

		// GetComponentsInChildren also returns enemyPosTrans itself, which the check below skips
		// so that only child slots are mapped. Dictionary.Add throws if two children share a name.
		Transform[] posArray = enemyPosTrans.gameObject.GetComponentsInChildren<Transform>();
		for(int i = 0; i < posArray.Length; ++i) {
			if(posArray[i] != enemyPosTrans){
				enemyPosDict.Add(posArray[i].name, posArray[i]);
			}
		}
		isShowingInfo = false;

		currentProfile = Manager.UserProfileManager.GetSelectedProfile();
        // The stage level index from DungeonConfig is the key into LevelConfig, and
        // changeBackground derives the same index again.
        levelDef = ConfigGroup.LevelConfig.GetLevel(ConfigGroup.DungeonConfig.GetStageLevel(currentProfile.CurrentDungeon, currentProfile.CurrentStage));

		// Enemy previews and the floor sprite are set only in PVE, and only after levelDef has
		// been resolved above.
		if(Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVE){
			setupDisplayEnemy();
			changeBackground();
		}

		if(closeButtonDispatcher != null)
    		closeButtonDispatcher.ClickHandler += HandleCloseButtonClick;
	}

	/// <summary>
	/// Only slots whose name appears in DisplayEnemy get a unit; unmatched slots stay empty. If
	/// EnemySpawn caught an exception it returns null and that slot is left empty.
	/// </summary>
	public void setupDisplayEnemy() {
		foreach(KeyValuePair<string, Transform> kvp in enemyPosDict) {
			if(levelDef.DisplayEnemy.ContainsKey(kvp.Key)) {
				string enemyInternal = levelDef.DisplayEnemy[kvp.Key];
				Definition enemyDef = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(enemyInternal);
				// The unit is spawned at the slot's world position and then parented to the slot,
				// which keeps that position.
				GameObject enemyObj = this.EnemySpawn(enemyInternal, enemyDef, kvp.Value.position);
				if(enemyObj == null)
					continue;
				enemyObj.transform.parent = kvp.Value;
				// This uniform 0.7 local scale replaces the 0.4, 0.4, 0.001 scale that EnemySpawn
				// set.
				enemyObj.transform.localScale = Vector3.one * 0.7f;

				Character enemyChar = enemyObj.GetComponentInChildren<Character>();
				if(enemyChar != null){
					// Points the character's animation at "Idle" and starts it looping.
					enemyChar.CharAnimation.animationName = "Idle";
					enemyChar.CharAnimation.useAnimationName = true;
					enemyChar.CharAnimation.loop = true;
					enemyChar.CharAnimation.state.SetAnimation(enemyChar.CharAnimation.animationName, true);
				}
			}
		}
	}

	/// <summary>
	/// Shorthand that treats the definition as coming from the ally tab.
	/// </summary>
	public void setupInfo(Definition def){
		setupInfo(SelectionTab.Ally, def);
	}

	public void setupInfo(SelectionTab currentTab, Definition def){
		Localization loc = Localization.instance;

        // When the definition has no Description attribute, the label keeps whatever text it
        // showed before.
        if(def.GetAttributeValue("Description") != null){
            objectDesc.text = loc.Get(def.GetAttributeValue("Description"));
        }
	}

	public void showInfo(bool bShow){
		// Acts only on a change of state. Disabling the tween stops any position animation that is
		// running.
		if(isShowingInfo != bShow){
			panelTween.enabled = false;

			isShowingInfo = bShow;
		}

	}

	public void FinishPanelShow(){
		if(closeButtonDispatcher != null){
		}
	}

    public void HandleCloseButtonClick(GameObject sender)
    {
        // Flips the recorded state, so a click while the panel is shown records it as hidden.
        showInfo(!isShowingInfo);
    }

	private string GetEnemyResourcePath(Definition unitDef){
		string path = null;

		// A unit with Key "Goblin" gives "Prefabs/Creatures/Enemies/Units/Goblin", a path that
		// Resources.Load resolves.
		path = "Prefabs/Creatures/Enemies/Units/" + unitDef.Key;

		return path;
	}

	public GameObject EnemySpawn(string spawnName, Definition unitDef, Vector3 position){
		string path = GetEnemyResourcePath(unitDef);

		GameObject loadedSpawnPrefab = null;
		GameObject spawnObj = null;

		try {
			// When no prefab exists at the path, Resources.Load returns null and Instantiate
			// throws an ArgumentException, which the catch below logs. spawnObj then stays null.
			loadedSpawnPrefab = (GameObject)GameObject.Instantiate(Resources.Load(path, typeof(GameObject)));
			spawnObj = loadedSpawnPrefab;
			// The clone is named after the internal key passed in, not after the prefab.
			spawnObj.name = spawnName;				//flag name.
			// Freezes the character and disables its state-machine component, and the HUD child is
			// destroyed below, leaving a static figure.
			spawnObj.GetComponentInChildren<Character>().TriggerFreezeUnit(true);
			spawnObj.GetComponentInChildren<PlayMakerFSM>().enabled = false;
			spawnObj.transform.position = position;
			spawnObj.transform.localScale = new Vector3(0.4f, 0.4f, 0.001f);

            GameObject.Destroy(spawnObj.transform.Find("HUD").gameObject);
		} catch(ArgumentException exc)	{
			Debug.Log("** EXCEPTION " + exc.Message + "\n" + unitDef.AttributeMap["unitType"] + "\nResource load: " + path);
		}

		return spawnObj;
	}

	private void changeBackground(){
		int stageIndex = ConfigGroup.DungeonConfig.GetStageLevel(currentProfile.CurrentDungeon, currentProfile.CurrentStage);
		// Stages 1 to 20 use map01 sliced, 21 to 40 use map02 tiled, and anything above uses map03
		// sliced. Stage 35, for example, gets "map02_floor".
		if(stageIndex <= 20){
			mapBackGround.spriteName = "map01_floor";
			mapBackGround.type = UISprite.Type.Sliced;
 		} else if(stageIndex > 20 && stageIndex <= 40){
			mapBackGround.spriteName = "map02_floor";
			mapBackGround.type = UISprite.Type.Tiled;
 		} else {
			mapBackGround.spriteName = "map03_floor";
			mapBackGround.type = UISprite.Type.Sliced;
		}

	}

}
