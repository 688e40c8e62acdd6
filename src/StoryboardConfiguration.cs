/*
 * Loads storyboard definitions from an XML asset and exposes shots by numeric id together with
 * their actions in numbered order. The constants name the attribute keys that readers of these
 * definitions look up.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class StoryboardConfiguration : Configuration {
	public TextAsset storyboardDefinitionXMLName;

	public const string KEY_SHOT_INTERNAL_KEY = "shot";
	public const string KEY_ACTION_INTERNAL_KEY = "action";
	
	public const string KEY_CHECKING_KEY = "checking";
	public const string KEY_CHECKING_TYPE = "checkingType";
	public const string KEY_CHECKING_VALUE = "targetValue";
	public const string KEY_CHECKING_TARGET = "target";
	
	public const string KEY_TARGET_UILAYOUT = "targetUILayout";
	
	public const string KEY_ACTION_TYPE = "actionType";
	public const string KEY_ACTOR_ID = "actorID";
	public const string KEY_ACTOR_UNIT_KEY = "actorUnit";
	public const string KEY_START_POINT = "startPoint";
	public const string KEY_END_POINT = "endPoint";
	public const string KEY_ACT_SPEED = "speed";
	public const string KEY_ACT_DIRECTION = "Direction";
	public const string KEY_ANIMATION = "animation";
	public const string KEY_LOOP_TIME = "loopTime";
	
	public const string KEY_DIALOG_ID = "dialogID";
	public const string KEY_SETTING_KEY = "setting";
	public const string KEY_SETUP_TYPE = "setupType";
	public const string KEY_SETUP_VALUE = "setupValue";
	
	public const string KEY_CAMERA_FOCUS = "cameraFocus";
	public const string KEY_HINTS = "hints";
	
	public const string KEY_KEEP_REF = "keepRef";
	
	void Awake(){
		LoadDefinitions();
	}
	
	public void LoadDefinitions() {
		configType = ConfigType.StoryBoard;
		DefinitionXMLName = storyboardDefinitionXMLName;
		ParseDefinitions(configType);
		DefinitionsLoaded = true;
	}
	
	public Definition GetShotDefinition(int shotId) {
		ArrayList keyPath = new ArrayList();
		// The shot key is "shot" plus the id padded to four digits, so 12 becomes "shot0012".
		keyPath.Add(KEY_SHOT_INTERNAL_KEY + shotId.ToString("0000"));
		return GetDefinitionByKeyPath(keyPath);
	}
	
	public List<Definition> GetShotActionList(int shotId) {
		List<Definition> actionList = new List<Definition>();
		
		Definition shotDef = GetShotDefinition(shotId);
		// Looks for action01, action02 and so on, up to the number of children. With three
		// children named action01, action02 and action05, only the first two are returned, and any
		// gap in the numbering is skipped.
		for(int i = 1; i <= shotDef.ChildObjectMap.Count; ++i) {
			//Get the Action definition by internalKey
			if(shotDef.ChildObjectMap.ContainsKey(KEY_ACTION_INTERNAL_KEY + i.ToString("00"))) {
				actionList.Add((Definition)shotDef.ChildObjectMap[KEY_ACTION_INTERNAL_KEY + i.ToString("00")]);
			}
		}
		
		return actionList;
	}
	
	public int GetTotalShots() {
		// Counts the top-level children of the parsed document and reports that as the number of
		// shots.
		return DefParser.ChildObjectMap.Count;
	}
}
