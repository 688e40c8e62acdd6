/*
 * Start finds LevelManager and ItemManager on the "GameCore" object and reads the selected
 * profile. In PVE mode, Start looks up the level for the profile's dungeon and stage and reads its
 * "award" attribute. SetupResult needs Start to have run first; it fills the panel in one of three
 * ways for a win, a loss, or any other outcome.
 */
using UnityEngine;
public class ResultPanel : MonoBehaviour {


	public UISprite resultTitle;
	public UISprite award;
	public UISprite awardGoldIcon;
	public UISprite collected;
	public UISprite collectedGoldIcon;
	public GameObject result;
	public UILabel[] resultInfo;
	private UserProfile userProfile;
	private LevelManager levelMgr;
	private ItemManager itemMgr; 

	string awardValue;
	// Use this for initialization
	void Start () {
		levelMgr=GameObject.Find("GameCore").GetComponent<LevelManager>();
		itemMgr=GameObject.Find("GameCore").GetComponent<ItemManager>();
		userProfile=Manager.UserProfileManager.GetSelectedProfile();

		Definition lvObj;
		switch(userProfile.GameMode){
		case GamePlayMode.PVE:
			// CurrentDungeon and CurrentStage are the one-based values that CatchLevelButtonEvent
			// writes.
			lvObj=ConfigGroup.LevelConfig.GetLevelSetting(
				ConfigGroup.DungeonConfig.GetStageLevel(userProfile.CurrentDungeon,userProfile.CurrentStage)
				);
			// Only PVE mode sets awardValue, so in other modes the win branch writes a null
			// award text.
			awardValue=(string)lvObj.AttributeMap["award"];
			break;
		}


	}

	public void SetupResult()
	{
		if(levelMgr.playerWinLose==PlayerWinLose.Win)
		{
			resultTitle.spriteName="result_title_victory";
			resultInfo[0].text=awardValue;
			switch(userProfile.GameMode){
			case GamePlayMode.PVE:
				resultInfo[1].text=itemMgr.CollectedCoin.ToString();
				// The total is parsed back from the label texts. For example, an award of "100"
				// and 35 coins show "135"; text that is not an integer throws a FormatException.
				resultInfo[2].text=(int.Parse(resultInfo[0].text)+int.Parse(resultInfo[1].text)).ToString();
				break;
			}
		}else if(levelMgr.playerWinLose==PlayerWinLose.Lose){
			switch(userProfile.GameMode){
			case GamePlayMode.PVE:
				award.enabled=false;
				awardGoldIcon.enabled=false;
				resultInfo[0].enabled=false;
				resultInfo[1].text=itemMgr.CollectedCoin.ToString();
				break;
			}
			resultInfo[2].text="0";

			Vector3 pos=result.transform.localPosition;
			// On a loss the result block moves up 60 units, filling the space left by the hidden
			// award row.
			pos.y+=60;
			result.transform.localPosition=pos;


			resultTitle.spriteName="result_title_fail";
		}else{
			// An outcome that is neither a win nor a loss hides both the award and collected rows
			// and shows the fail title.
			resultInfo[0].enabled=false;
			award.enabled=false;
			awardGoldIcon.enabled=false;

			collected.enabled=false;
			collectedGoldIcon.enabled=false;

			resultInfo[1].enabled=false;
			resultInfo[2].enabled=false;
			resultTitle.spriteName="result_title_fail";
		}


		// Runs after the title sprite has been swapped, so the sprite is resized to its new
		// image's native size.
		resultTitle.MakePixelPerfect();
	}
}
