/*
 * Plays the UITweener on each active object of a ClickEventCollection, or on the target alone,
 * optionally overriding delay and duration first. Among those tweeners it subscribes to the
 * onFinished of the one with the largest duration plus delay. When that tweener finishes, it sends
 * sendEventName, or finishes when that name is empty.
 */
using UnityEngine;


namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("UIControl")]
	[Tooltip("Enable UITweener in UIEventCollecter")]
	public class EnableUITweener : FsmStateAction
	{
		[RequiredField]
		public FsmOwnerDefault targetObject;
		[Tooltip("for use EventCollecter")]
		public FsmBool useEventCollecter=true;
		
		public FsmInt eventListIndex=0;
		
		public FsmBool reverse;
		public FsmBool syncDelay;
		public FsmFloat delay;
		
		public FsmBool syncDuration;
		public FsmFloat duration;
		private UIEventCollecter eventCollecter;
		
		public FsmString sendEventName;
		private UITweener callBackTarget;
		private float callbackTime=0;
		
		public override void OnEnter()
		{

			if(useEventCollecter.Value){
			
				eventCollecter= Fsm.GetOwnerDefaultTarget(targetObject).GetComponent<UIEventCollecter>();
				if(eventCollecter==null)
				{
					Log("UITweener - Target gameObject missing behaviour: UIEventCollecter");
					return;
				}
				GameObject[] eventCollection=eventCollecter.ClickEventList[eventListIndex.Value].ClickEventObject;
				// Reset on each entry so the longest-tweener search starts fresh.
				callbackTime=0;
				foreach(GameObject go in eventCollection)
					DoEnableBehaviour(go);
			
			}else{
				callbackTime=0;
				DoEnableBehaviour(Fsm.GetOwnerDefaultTarget(targetObject));
				
			}
			// No tweener was subscribed, so the action completes immediately rather than waiting.
			if(callBackTarget==null)
				OnUITweenerFinished();
			
		}
		
		void DoEnableBehaviour(GameObject go)
		{
			if(go == null||!go.activeInHierarchy) return;
			
			var tw = go.GetComponent<UITweener>();					
			if(tw == null)return;
			
			
			// This sum uses the tweener's own timing before the sync overrides below. For example,
			// A (0.5 + 0.2 = 0.7) followed by B (1.0 + 0) moves the subscription from A to B.
			float t=tw.duration+tw.delay;

			if(t>callbackTime)
			{
				callbackTime=t;
				if(callBackTarget!=null)EventDelegate.Remove(callBackTarget.onFinished,OnUITweenerFinished);
				callBackTarget=tw;
				EventDelegate.Add(callBackTarget.onFinished,OnUITweenerFinished);
			}
			
	
			
			if(syncDelay.Value)
				tw.delay=delay.Value;
			
			
			if(syncDuration.Value)
			tw.duration=duration.Value;
			
			// Plays forward when reverse is false.
			tw.Play(!reverse.Value);
		}
		 
		void OnUITweenerFinished()
		{
			// Unsubscribing keeps a later replay of the same tweener from firing this callback
			// again.
			if(callBackTarget!=null)EventDelegate.Remove(callBackTarget.onFinished,OnUITweenerFinished);
			callBackTarget=null;
			if(string.IsNullOrEmpty(sendEventName.Value))
			{
				Finish();				
			}
			else
			{
				Fsm.Event(sendEventName.Value);
			}
			
		}
		
	}
}
