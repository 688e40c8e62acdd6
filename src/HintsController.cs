/*
 * Runs hints only when the selected profile's current dungeon and stage map to the configured
 * target stage level; otherwise the component disables itself. StartHints has an empty body, so a
 * match triggers no further behavior.
 */
using UnityEngine;

public class HintsController : MonoBehaviour
{
	private	UserProfile currentProfile;	
	/// <summary>
	/// Compared with the stage level from the dungeon config, not the raw stage index.
	/// </summary>
	public int targetStage; 	// stage indicator
	public string[] dialogKeyList;
	public string[] hintsKeyList;
	void Start () 
	{   
		currentProfile = Manager.UserProfileManager.GetSelectedProfile();         
		int stageLevel = ConfigGroup.DungeonConfig.GetStageLevel(currentProfile.CurrentDungeon,currentProfile.CurrentStage) ;
                                                                                          
		if(targetStage ==stageLevel)                                                                  //enter dungeon                         
		   StartHints();                                         
        else
           this.enabled = false; 
	}
	
	void StartHints()
	{
	}
}
