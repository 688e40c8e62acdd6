/*
 * Declares a PlayMaker action exposing a target character GameObject and an event to send.
 */
namespace HutongGames.PlayMaker.Actions{
	[ActionCategory(ActionCategory.GUIControl)]
	public class TurnActorDirection:FsmStateAction
	{
		public FsmOwnerDefault characterObject;

		public FsmEvent sendEvent;

		public TurnActorDirection()
		{
		}

		public override void OnEnter()
		{

		}

	}
}
