/*
 * On entry, takes one ClickEventCollection from the UIEventCollecter on the owner-default object
 * and gives each of its objects an onClick handler that knows its position. A click can clear its
 * own handler, copy the mapped string into fsmNextEventName and store its index. It then sends
 * finishEvent, or finishes the action when no finishEvent is set. OnExit nulls every object's
 * onClick and drops the cached collection.
 */
using System;
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("UIControl")]
	[Tooltip("Catch Button Event in UIEventCollecter")]
	public class CatchButtonEvent : FsmStateAction
	{
		[RequiredField]		
		public FsmInt eventCollectionIndex=0;

		[Tooltip("Set True will remove event delegate after gameobject is pressed")]
		public FsmBool clearDelegate= false;
		
		[Tooltip("The GameObject that owns the UIEventCollecter.")]
		[RequiredField]
		public FsmOwnerDefault eventCollecterObject;

		[UIHint(UIHint.Variable)]
		public FsmString fsmNextEventName;
		public FsmString[] stringForMapping;

		[UIHint(UIHint.Variable)]
		public FsmInt storeInt;

		public FsmEvent finishEvent;
		
		
		private UIEventCollecter eventCollecter;
		private ClickEventCollection eventCollection;

		
		public override void OnEnter()
		{
			InitEventListener();
		}
		
		public override void OnExit(){
			if(eventCollection!=null)
			{
				for(int i=0;i<eventCollection.ClickEventObject.Length;i++)
				{
					// Assigning null removes whatever handler the object has, including one set
					// elsewhere.
					UIEventListener.Get(eventCollection.ClickEventObject[i]).onClick=null;
				}
				// InitEventListener does nothing while eventCollection is set, so clearing it here
				// is what lets the next entry wire the listeners again.
				eventCollection=null;
			}
		}
				
		void InitEventListener(){
			// Listeners are wired on each entry and removed again on exit.
			if(eventCollection==null)
			{
				eventCollecter= Fsm.GetOwnerDefaultTarget(eventCollecterObject).GetComponent<UIEventCollecter>();
				if(eventCollecter==null)
				{
					Debug.LogWarning("UITweener : Target gameObject missing behaviour: UIEventCollecter");
					return;
				}
				
				// An index equal to Count is rejected. With three collections, index 3 logs a
				// warning and no listeners are added.
				if(eventCollecter.ClickEventList.Count<=eventCollectionIndex.Value)
				{
					Debug.LogWarning("ClickEventCollection : Index out of range");
					return;
				}
				eventCollection=eventCollecter.ClickEventList[eventCollectionIndex.Value];
				
				for(int i=0;i<eventCollection.ClickEventObject.Length;i++)
				{
					AddUIEventListener(eventCollection.ClickEventObject[i],i);
				}
			}
		}
				
		void AddUIEventListener(GameObject target, int index){
			UIEventListener listener = UIEventListener.Get(target);
			UIEventListener.VoidDelegate onclk=null;
			
			onclk=delegate(GameObject go) {
				// Only the clicked object's handler is cleared; the others stay until OnExit.
				if(clearDelegate.Value) listener.onClick=null;
				// Each button maps to the string at its own index. The third button (index 2)
				// needs stringForMapping.Length of at least 3, otherwise fsmNextEventName is left
				// as it was.
				if(fsmNextEventName!=null&&stringForMapping.Length>index)fsmNextEventName.Value=stringForMapping[index].Value;
				if(storeInt!=null) storeInt.Value=index;
				if(finishEvent!=null){
					Fsm.Event(finishEvent);
				}else{
					Finish();
				}
			};
			
			listener.onClick=onclk;			
			
		}
		
		
	}
	
}
