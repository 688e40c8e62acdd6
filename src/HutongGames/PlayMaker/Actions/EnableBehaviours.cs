/*
 * Enables or disables one named component on every object of a ClickEventCollection held by a
 * UIEventCollecter, then finishes at once. When resetOnExit is set, OnExit applies the opposite
 * value to the same objects.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	
	[ActionCategory("UIControl")]
	[Tooltip("Enable UI Behaviours in UIEventCollecter")]
	public class EnableBehaviours : FsmStateAction
	{
		[RequiredField]
		[Tooltip("The GameObject that owns the UIEventCollecter.")]
		public FsmOwnerDefault eventCollecterObject;
		
		[UIHint(UIHint.Behaviour)]
		[Tooltip("The name of the Behaviour to enable/disable.")]
		public FsmString behaviour;
		
		[RequiredField]
		[Tooltip("Set to True to enable, False to disable.")]
		public FsmBool enable;
		
		public FsmInt eventCollectionIndex=0;
		public FsmBool resetOnExit;
		
		private UIEventCollecter eventCollecter;
		
		/// <summary>
		/// eventCollectionIndex is not reset here and keeps its value.
		/// </summary>
		public override void Reset()
		{
			eventCollecterObject = null;
			behaviour = null;
			enable = true;
			resetOnExit = false;
		}
		
		public override void OnEnter()
		{
			// The collecter is cached across entries, so the owner target is looked up only on the
			// first successful entry.
			if (eventCollecter == null)
			{
				eventCollecter= Fsm.GetOwnerDefaultTarget(eventCollecterObject).GetComponent<UIEventCollecter>();
				if(eventCollecter==null)
				{
					LogError("EnableBehaviours - Target gameObject missing behaviour: UIEventCollecter");
					return;
				}
			}
			
			
			// ClickEventList is indexed directly, so eventCollectionIndex must be below its Count.
			ClickEventCollection eventCollection=eventCollecter.ClickEventList[eventCollectionIndex.Value];
			
			
			foreach(GameObject go in eventCollection.ClickEventObject)
				DoEnableBehaviour(go, enable.Value);
			
			Finish();
		}
		
		void DoEnableBehaviour(GameObject go, bool enableValue)
		{
			if(go == null) return;
			
			var thisBehaviour = go.GetComponent(behaviour.Value);					
			if(thisBehaviour == null)
			{
				Log("EnableBehaviours - " +go.name+ " missing behaviour: " + behaviour.Value);
				return;
			}
			
			// Unity's Collider is not a Behaviour, so any name containing "Collider" takes the
			// Collider cast and every other name takes the Behaviour cast.
			if(behaviour.Value.Contains("Collider"))
			{
				(thisBehaviour as Collider).enabled = enableValue; 
			}else{
				(thisBehaviour as Behaviour).enabled = enableValue;
			}
		}
		
		
		public override void OnExit()
		{
			
			// If OnEnter never found a collecter, there is nothing to undo.
			if(eventCollecter==null) return;
			
			// The exit value is the inverse of the entry value. For example, with enable true the
			// components are switched off again when the state exits.
			if (resetOnExit.Value)
			{
				
				
				
				ClickEventCollection eventCollection=eventCollecter.ClickEventList[eventCollectionIndex.Value];		
				foreach(GameObject go in eventCollection.ClickEventObject)
					DoEnableBehaviour(go, !enable.Value);
			}
		}
	}

}
