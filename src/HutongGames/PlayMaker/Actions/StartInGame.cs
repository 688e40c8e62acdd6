/*
 * Prepares the match clock and mana generation when the state is entered. It resets the game timer
 * and leaves it paused, then sets the MP generator's timer trigger. Each step is skipped if its
 * component is missing from the target object.
 */
using UnityEngine;

using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions {
	[ActionCategory("Game Logic - Main Game")]
	[Tooltip("Trigger the setting when game start")]
	public class StartInGame:FsmStateAction {

		[RequiredField][Tooltip("Trigger Spawn Wave Timer")]
		public FsmOwnerDefault spawnTimerObject;
		[RequiredField][Tooltip("Trigger MP Generator")]
		public FsmOwnerDefault mpGeneratorObject;

		private GameTimer gameTimer;
		private MPGenerator mpGenerator;
		
		public override void Reset() {
			spawnTimerObject=null;
		}
		
		public override void OnEnter ()
		{

			Debug.Log("Start ingame");
			GameObject obj=Fsm.GetOwnerDefaultTarget(spawnTimerObject);
			gameTimer=obj.GetComponent<GameTimer>();
            if (gameTimer != null)
            {
                gameTimer.ResetTimer();
                gameTimer.PauseTimer();
            }

            obj = Fsm.GetOwnerDefaultTarget(mpGeneratorObject);
            mpGenerator = obj.GetComponent<MPGenerator>();
            if (mpGenerator != null)
            {
                mpGenerator.TriggerTimer = true;
            }
        }

		public override void OnExit ()
		{

		}
	}
}
