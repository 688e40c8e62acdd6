/*
 * Wires a click handler onto every LevelButton under levelButtonsHolder and tracks one selected
 * button. A click restores the previous selection's look, marks the clicked button selected,
 * writes the dungeon and stage into FSM variables and into the selected profile, then sends
 * finishEvent.
 */
using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

[ActionCategory("UIControl")]
public class CatchLevelButtonEvent : FsmStateAction {
	public GameObject levelButtonsHolder;
	[UIHint(UIHint.Variable)]
	[RequiredField]
	public FsmInt selectingDungeon;
	[RequiredField]
	[UIHint(UIHint.Variable)]
	public FsmInt storeDungeon;
	[RequiredField]
	[UIHint(UIHint.Variable)]
	public FsmInt storeStage;
	[RequiredField]
	[UIHint(UIHint.Variable)]
	public FsmInt progressDungeon;
	[RequiredField]
	[UIHint(UIHint.Variable)]
	public FsmInt progressStage;
	public FsmEvent finishEvent;
	LevelButton selectBt;
	int selectedLevel=-1;
	// Use this for initialization
	public override void OnEnter() {
		LevelButton[] lbs=levelButtonsHolder.GetComponentsInChildren<LevelButton>();
		// The stored stage is preselected only when it belongs to the dungeon being shown.
		// storeStage.Value indexes the buttons in child order, so it must lie in 0..Length-1.
		if(storeDungeon.Value==selectingDungeon.Value)
			selectBt=lbs[storeStage.Value];
		for(int i=0;i<lbs.Length;i++)
		{
			DoAddButtonEvent(lbs[i]);
		}
	}


	public void DoAddButtonEvent( LevelButton target)
	{
		UIEventListener listener = UIEventListener.Get(target.gameObject);
		UIEventListener.VoidDelegate onclk=null;
		
		onclk=delegate(GameObject go) {
			
			// The previous button returns to its "current" look only if it is the progress stage
			// in the progress dungeon; otherwise it returns to normal.
			if(selectingDungeon.Value==progressDungeon.Value&&
			   selectBt!=null&&
			   selectBt.ButtonIndex==progressStage.Value){
				selectBt.SetCurrent();
			}else if(selectBt!=null){
				selectBt.SetNormal();
			}
			target.SetSelect();
			selectBt=target;

			if(storeStage!=null)
				{
					selectedLevel=target.ButtonIndex;
					storeDungeon.Value=selectingDungeon.Value;
					storeStage.Value=target.ButtonIndex;
					// The profile keeps one-based numbers. For example, dungeon 0 and button index
					// 2 become CurrentDungeon 1 and CurrentStage 3.
					Manager.UserProfileManager.GetSelectedProfile().CurrentDungeon=storeDungeon.Value+1;
				Manager.UserProfileManager.GetSelectedProfile().CurrentStage=storeStage.Value+1;
				}
			if(finishEvent!=null)
				Fsm.Event(finishEvent);
		};
		// Assigning onClick replaces any handler already on that button.
		listener.onClick=onclk;	
	}
}
