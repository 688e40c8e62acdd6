/*
 * Sends sendEvent on entering the state. It then looks up the current level's settings for shotKey
 * and the player's win/lose result, and sends sendEvent again on both outcomes.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
  [ActionCategory("Game Logic - Main Game")]
  [Tooltip("Load End Game Shot")]
  public class LoadGameShotByKey : FsmStateAction
  {

    public LevelManager levelManager;
    public FsmString shotKey;
    public FsmEvent sendEvent;

    public override void OnEnter()
    {

      this.Fsm.Event(sendEvent);
      //start ending scenario
      LevelDefinition levelDefinition = ConfigGroup.LevelConfig.GetLevel(LevelManager.CurrentLevel);
      if(levelDefinition.LevelSetting.ContainsKey(shotKey.Value) && levelManager.PlayerWinLose == PlayerWinLose.Win) {
         this.Fsm.Event(sendEvent);
      }
      else {
        this.Fsm.Event(sendEvent);
      }
    }

    /// <summary>
    /// Sends the same event as OnEnter.
    /// </summary>
    private void EndShotHandler ()
    {
      this.Fsm.Event(sendEvent);
    }
  }
}
