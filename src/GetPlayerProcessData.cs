/*
 * PlayMaker UIControl action exposing four required FSM int variables for progress and selected
 * dungeon and stage; entering the state finishes it at once.
 */
using UnityEngine;
using HutongGames.PlayMaker;

[ActionCategory("UIControl")]
public class GetPlayerProcessData : FsmStateAction {
	[UIHint(UIHint.Variable)]
	[RequiredField]
	public FsmInt storeProgressDungeon;
	[UIHint(UIHint.Variable)]
	[RequiredField]
	public FsmInt storeProgressStage;
	[UIHint(UIHint.Variable)]
	[RequiredField]
	public FsmInt storeSelectedDungeon;
	[UIHint(UIHint.Variable)]
	[RequiredField]
	public FsmInt storeSelectedStage;
	public override void OnEnter() {
		Finish();
	}

}
