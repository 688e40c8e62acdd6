/*
 * Moves the game between stage phases. Entered in the "GameEnd" state during a PVE game, it loads
 * the PlayGame scene if the end-game cancel button was clicked, whatever the win or lose result,
 * and the main menu otherwise. In any other state it waits in OnUpdate until the hero is summoned,
 * the environment has loaded and no start is pending. It then sends the configured event and
 * finishes, so the event fires only once per entry.
 */
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions {
	[ActionCategory("Game Logic - Main Game")]
	[Tooltip("Load stage element")]
	public class LoadStage:FsmStateAction {
		[RequiredField]
		public FsmOwnerDefault gameCoreObject;
		[Tooltip("Event to send.")]
		public FsmEvent sendEvent;
		public bool tutorialMode=false;
		private UnitManager unitManager;
		private EnvManager envManager;
		private LevelManager levelManager;

		public override void Reset() {
			gameCoreObject=null;
			sendEvent=null;
		}
		
		public override void OnEnter ()
		{
			var obj=Fsm.GetOwnerDefaultTarget(gameCoreObject);
			unitManager=obj.GetComponent<UnitManager>();
			envManager=obj.GetComponent<EnvManager>();
			levelManager=obj.GetComponent<LevelManager>();

			if(Fsm.ActiveState.Name=="GameEnd") {
				var profile=Manager.UserProfileManager.GetSelectedProfile();
				if(Manager.UserProfileManager.GetSelectedProfile().GameMode==GamePlayMode.PVE)
				{
				Debug.Log("GameEnded CurrentStage"+profile.CurrentStage+" "+profile.CurrentDungeon);
				if(levelManager.IsClickEndGameCancelButton)
				{
					if(levelManager.PlayerWinLose==PlayerWinLose.Win)
					{
						Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.PlayGame);
					}
					else
					{
						Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.PlayGame);
					}
				}
				else
				{
					Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.MainMenu);
				}
				}
			} 
		}

		/// <summary>
		/// The cast applies to second before dividing, so 125.7 seconds gives 2 minutes and 5
		/// seconds, shown as "2:05".
		/// </summary>
		private string FormatTime(float second)
		{
			int min=(int)second/60;
			int sec=(int)second%60;
			return min.ToString("0")+":"+sec.ToString("00");
		}
		
		public override void OnUpdate() {
			if(Fsm.ActiveState!=null && Fsm.ActiveState.Name!="GameEnd" && unitManager!=null && unitManager.IsSummonedHero && envManager.IsFinishLoad && !levelManager.PendingStartGame) {
				Fsm.Event(sendEvent);
				Finish();
			}
		}
	}
}
