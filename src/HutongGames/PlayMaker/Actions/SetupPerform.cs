/*
 * Runs one pass of a repeated performance: it puts the action definition's animation attribute
 * into the FSM string animationName, then spends one unit of the FSM int loopTime.
 */
namespace HutongGames.PlayMaker.Actions{
	[ActionCategory(ActionCategory.GUIControl)]
	public class SetupPerform:FsmStateAction
	{
		public FsmInt actionID;
		public int loopTime;

		public FsmEvent performEvent;
		public FsmEvent endEvent;

		public SetupPerform()
		{
		}

		public override void OnEnter()
		{
			Definition actionDefinition=Manager.DramaDirector.getActionDefinition(actionID.Value);

			if(actionDefinition.AttributeMap["animation"]!=null)
			{
				Fsm.GetFsmString("animationName").Value = actionDefinition.GetAttributeValue ("animation");
			}
			else
			{
				Fsm.Event(endEvent);
			}
			
			loopTime=Fsm.GetFsmInt("loopTime").Value;

			// A stored loopTime of 1 becomes 0 and sends performEvent once more; 0 becomes -1 and
			// sends endEvent.
			loopTime--;

			if(loopTime<0)
			{
				Fsm.Event(endEvent);
			}else
			{
				Fsm.GetFsmInt("loopTime").Value = loopTime;
				Fsm.Event (performEvent);
			}
		}
	}
}
