/*
 * Loads tutorial definitions from an XML asset and returns a section's tutorial steps in index
 * order. The constants name the attribute keys that step definitions carry.
 */
using System.Collections;
using UnityEngine;

public class TutorialConfiguration : Configuration
{
	public const string KEY_TUTORIAL_TYPE 		= "tutorialType";
	public const string KEY_TUTORIAL_SECTION 	= "Section";
	public const string KEY_CAMERA_POSITION 	= "cameraXPosition";
	
	public const string KEY_MESSAGE 			= "message";
	public const string KEY_MESSAGE_TAG			= "messageTag";
	public const string KEY_NEXT_LABEL 			= "nextButtonLabel";
	public const string KEY_SKIP_LABEL 			= "skipButtonLabel";
	public const string KEY_TUTOR_FACE 			= "tutorFace";
	
	public const string KEY_CHAR_DIRECTION 		= "charDirection";
	public const string KEY_DIALOG_POSITION 	= "dialogPosition";
	
	public const string KEY_POINT_POSITION 		= "pointerPosition";
	public const string KEY_POINT_MOVEMENT 		= "pointerMovement";
	
	public const string KEY_ARROW_POSITION 		= "arrowPosition";
	public const string KEY_ARROW_DIRECTION 	= "arrowDirection";
	public const string KEY_CAMERA_TARGET 		= "cameraTarget";
	
	public const string KEY_TUTORIAL_CHECKING 	= "tutorialChecking";
	public const string KEY_TUTORIAL_ACTION 	= "tutorialAction";
	
	public const string KEY_END_TUTORIAL 		= "endTutorial";
	
	public const string KEY_SOUND				= "sound";
	public const string KEY_SOUND_DURATION 		= "soundDuration";
	public TextAsset tutorialDefinitionXmlName;
	
	void Awake()
	{
		LoadDefinitions();
	}
	
	public void LoadDefinitions()
	{
		configType = ConfigType.Tutorial;
		DefinitionXMLName = tutorialDefinitionXmlName;
		ParseDefinitions(configType);
		DefinitionsLoaded = true;
	}
	
	public ArrayList GetTutorialListBySection(int section)
	{
		if (!DefinitionsLoaded) LoadDefinitions();

		// The section key is "Section" followed by the number, so 2 becomes "Section2".
		Definition sectionDef = GetDefinitionByInternalKey(KEY_TUTORIAL_SECTION + section);
		ArrayList result = new ArrayList();
		Debug.Log("sectionDef id:" + section + " Count : " + sectionDef);
		// Probes "Tutorial0", "Tutorial1" and so on, up to the child count minus one. Entries
		// whose lookup gives null are skipped, and numbers at or beyond the child count are never
		// reached.
		for(int i = 0; i < sectionDef.ChildObjectMap.Count; i++)
		{
			if(sectionDef.ChildObjectMap["Tutorial" + i] != null)
			{
				Definition tutorialDef = (Definition)sectionDef.ChildObjectMap["Tutorial" + i];
				result.Add(tutorialDef);
			}
		}
		
		return result;
	}
}
