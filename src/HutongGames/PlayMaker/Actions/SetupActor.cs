/*
 * Applies one setting from a drama action definition, chosen by "setupType", either to the
 * character's defense or to skill locking, and then sends sendEvent.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.UnityObject)]
	public class SetupActor : FsmStateAction
	{
		public FsmInt actionID;
		public FsmEvent sendEvent;

		public FsmOwnerDefault characterObject;
		
		private Character character;
		
		public override void OnEnter()
		{
			base.OnEnter();
			
			character = Fsm.GetOwnerDefaultTarget(characterObject).GetComponent<Character>();
			
			Definition actionDefinition = Manager.DramaDirector.getActionDefinition(actionID.Value);
			// Case is ignored. A type with no case below still reaches the event.
			SETTING_TYPE type = (SETTING_TYPE)System.Enum.Parse(typeof(SETTING_TYPE), actionDefinition.GetAttributeValue("setupType"), true);
			
			string tmpValue = string.Empty;
			// A missing setupValue is only logged, and the resulting empty string makes the
			// DEFENSE parse throw.
			if (actionDefinition.AttributeMap["setupValue"] != null) {
				tmpValue = actionDefinition.GetAttributeValue("setupValue");
			}else{
				Debug.LogError("SetupActor OnEnter - config setting error : setupValue not find");
			}
			
			switch (type) {
			case SETTING_TYPE.DEFENSE:
				character.Defense = float.Parse(tmpValue, System.Globalization.CultureInfo.InvariantCulture);
				break;
			case SETTING_TYPE.SKILL:						
				// Compared with exact case; any other value leaves skill locking unchanged.
				if (tmpValue == "LOCK") {
					Manager.DramaDirector.LockSkill (true);
				} else if (tmpValue == "UNLOCK") {
					Manager.DramaDirector.LockSkill (false);
				}
				break;
			}
			
			Fsm.Event(sendEvent);
		}
	}
}
