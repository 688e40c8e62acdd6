/*
 * Fills the stage-selection panel for the dungeon being browsed. It shows the dungeon's thumbnail,
 * name key and description key and resets every child LevelButton. It then marks the button for
 * the player's furthest progress and the one for the current selection when either lies in this
 * dungeon. Profile and config numbers are 1-based; the FSM variables and button indexes are
 * 0-based.
 */
using System.Collections.Generic;
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("UI")]
public class LoadStageData:FsmStateAction
{
	[RequiredField]
	[UIHint(UIHint.Variable)]
	public FsmInt selectingDungeon;
	[RequiredField]
	[UIHint(UIHint.Variable)]
	public FsmInt progressDungeon;
	[UIHint(UIHint.Variable)]
	[RequiredField]
	public FsmInt progressStage;
	[RequiredField]
	[UIHint(UIHint.Variable)]
	public FsmInt selectedDungeon;
	[UIHint(UIHint.Variable)]
	[RequiredField]
	public FsmInt selectedStage;

	public UISprite stageThumb;
	public UILabel stageLabel;
	public UILabel stageDesc;
	public UISprite stageBoss;
	public UISprite stageRes;

	public GameObject levelButtonsHolder;
	public GameObject levelButtonsPrefab;
	public LoadStageData()
	{
	}

	public  override void OnEnter()
	{
		// selectingDungeon is 0-based, so index 0 reads dungeon setting 1.
		Definition d = ConfigGroup.DungeonConfig.getDungeonSetting(selectingDungeon.Value+1);

		stageThumb.spriteName = d.GetAttributeValue("thumbnail");
		stageLabel.text = d.GetAttributeValue("nameKey");
		stageDesc.text = d.GetAttributeValue("descKey");

		//disable all buttons
		LevelButton[] buttons= levelButtonsHolder.GetComponentsInChildren<LevelButton>();
		for(int i=0;i<buttons.Length;i++)
		{
			buttons[i].ButtonIndex=i;
			buttons[i].Label.text=(i+1).ToString();

			buttons[i].SetNormal();
		}
		
		//load progress
		KeyValuePair<int,int> lastProgress =Manager.UserProfileManager.GetSelectedProfile().GetLastLevelProgress();
		progressDungeon.Value=lastProgress.Key-1;
		// A last progress of (2, 5) gives progressDungeon 1 and progressStage 4, so while dungeon
		// 1 is browsed the button labelled 5 becomes current.
		progressStage.Value=lastProgress.Value-1;
		//current dungeon, set current progress;
		if(selectingDungeon.Value==progressDungeon.Value)
		{
			buttons[progressStage.Value].SetCurrent();
		}
		
		//load select
		selectedDungeon.Value=Manager.UserProfileManager.GetSelectedProfile().CurrentDungeon-1;
		selectedStage.Value=Manager.UserProfileManager.GetSelectedProfile().CurrentStage-1;
		
		if(selectingDungeon.Value==selectedDungeon.Value)
		{
			buttons[selectedStage.Value].SetSelect();
		}
		Finish();
	}
}
