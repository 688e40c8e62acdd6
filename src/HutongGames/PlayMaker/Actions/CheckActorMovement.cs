/*
 * Measures how far the owner has moved along one local axis since the state was entered. It sends
 * sendEvent once that distance reaches targetDistance in either direction.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.UnityObject)]
	[Tooltip("Check Actor Movement in Story Telling Mode.")]
	public class CheckActorMovement : FsmStateAction
	{
		public enum Direction
		{
			Horizontal,
			Vertical,
		}        

		public FsmOwnerDefault gameObject;

		public Direction moveDirection;
		 
		public FsmFloat targetDistance;

		public FsmEvent sendEvent;

		private Transform targetTransform;
		private Vector3 startTransform;

		public float currentDistanceSum;

		public override void OnEnter()
		{
			base.OnEnter();

			targetTransform = Fsm.GetOwnerDefaultTarget(gameObject).transform;
			// The baseline is taken once per entry, so re-entering the state restarts the count.
			startTransform = targetTransform.localPosition;

			currentDistanceSum = 0f;
		}

		public override void OnUpdate()
		{
			base.OnUpdate();

			if(moveDirection == Direction.Horizontal){
				currentDistanceSum = targetTransform.localPosition.x - startTransform.x;
			}else{
				currentDistanceSum = targetTransform.localPosition.y - startTransform.y;
			}

			// Example: start x is 2 and current x is -1.5, so the sum is -3.5 and its absolute
			// value 3.5 passes a target of 3. The event is sent again on every update that still
			// passes the test.
			if(Mathf.Abs(currentDistanceSum) >= targetDistance.Value){
				Fsm.Event(sendEvent);
            }
		}

	}
}
