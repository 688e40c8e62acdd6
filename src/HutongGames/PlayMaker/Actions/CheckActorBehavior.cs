/*
 * Maps a drama action's "actionType" attribute to an FSM event, so a story state can branch on
 * what the actor does next. PERFORM is the only case that also passes data: it copies "loopTime"
 * into the FSM before the event fires.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.UnityObject)]
	[Tooltip("Check Actor Behavior in Story Telling Mode.")]
	public class CheckActorBehavior : FsmStateAction
	{
		public FsmOwnerDefault gameObject;

		public FsmInt actionID;

		[Tooltip("Event to send when needs walk.")]
		public FsmEvent walkEvent;
		
		[Tooltip("Event to send when needs talk.")]
		public FsmEvent talkEvent;
		 
		[Tooltip("Event to send when needs leave.")]
		public FsmEvent leaveEvent;

		[Tooltip("Event to send when needs play.")]
		public FsmEvent playEvent;
		 
		[Tooltip("Event to send when needs wait.")]
		public FsmEvent waitEvent;

		[Tooltip("Event to send when needs perform.")]
		public FsmEvent performEvent;

		public override void OnEnter()
		{
			base.OnEnter();

			Definition actionDefinition = Manager.DramaDirector.getActionDefinition(actionID.Value);
			// Case is ignored here, so "walk" gives WALK. A name that is not in ACTORBEHAVIOR
			// throws.
			ACTORBEHAVIOR actorBehaviorType = (ACTORBEHAVIOR)System.Enum.Parse(typeof(ACTORBEHAVIOR), actionDefinition.GetAttributeValue("actionType"), true);

			switch (actorBehaviorType) {
			// NONE sends no event, so the FSM stays in this state.
			case ACTORBEHAVIOR.NONE:
				break;
			case ACTORBEHAVIOR.WALK:
				Fsm.Event(walkEvent);
				break;
			case ACTORBEHAVIOR.TALK:
				Fsm.Event(talkEvent);
				break;
			case ACTORBEHAVIOR.TURN:
				Fsm.Event(leaveEvent);
				break;
			case ACTORBEHAVIOR.PLAY:
				Fsm.Event(playEvent);
				break;
			case ACTORBEHAVIOR.WAIT:
				Fsm.Event(waitEvent);
				break;
			case ACTORBEHAVIOR.PERFORM:
				// Set before the event so that the state entered next can read it. The attribute
				// must be an integer string such as "3".
				Fsm.GetFsmInt("loopTime").Value = int.Parse(actionDefinition.GetAttributeValue("loopTime"));
				Fsm.Event(performEvent);
				break;
			default:
				break;
			}
		}

		public override void OnExit()
		{
			base.OnExit();	
		}
	}
}
