/*
 * Slides an actor along X between points taken from a drama action definition, turns its "Body"
 * child to face the travel direction, and sends sendEvent on arrival. Points are written
 * "x,floor", and EnvManager on "GameCore" turns the floor number into a Y. OnEnter reads the
 * definition, places the start X and picks a direction. OnUpdate then steps by speed each frame
 * until the stop test holds.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.UnityObject)]
	public class MoveActor : FsmStateAction
	{
		[Tooltip("GameObject to move.")]
		[RequiredField]
		public FsmOwnerDefault gameObject;

		public FsmOwnerDefault characterObject;

		public FsmInt actionID;

		private float startPointY;
		private float endPointY;
		private float speed;

		public FsmEvent sendEvent;

		/// <summary>
		/// float.MinValue means no start X was read. OnEnter never clears these fields, so a
		/// definition that omits endPoint or speed keeps the values from an earlier entry.
		/// </summary>
		private float startPointX = float.MinValue;
		private float endPointX = float.MinValue;

		private Transform actorTransform;
		private EnvManager envManager;
		private Character character;
		private Character.Direction direction;

		public override void OnEnter()
		{
			GameObject actorObject =  Fsm.GetOwnerDefaultTarget(gameObject);
			actorTransform = actorObject.GetComponent<Transform>();

			character = Fsm.GetOwnerDefaultTarget(characterObject).GetComponent<Character>();

			GameObject envManagerObj = GameObject.Find ("GameCore");
			if (envManagerObj != null) {
				envManager = envManagerObj.GetComponent<EnvManager>();
			}

			Definition actionDefinition = Manager.DramaDirector.getActionDefinition(actionID.Value);
			if (actionDefinition.AttributeMap["startPoint"] != null) {
				string[] tmpPoint = actionDefinition.GetAttributeValue ("startPoint").Split (new char[] {','});
				if (tmpPoint.Length == 2) {
					// For example, "4.5,2" gives X 4.5 and the Y of floor 2 at the current
					// position. Invariant culture parses "4.5" the same way under any device
					// locale.
					startPointY = envManager.GetPositionOnTargetFloor (actorTransform.localPosition, int.Parse (tmpPoint [1])).y;
					startPointX = float.Parse(tmpPoint[0], System.Globalization.CultureInfo.InvariantCulture);
				}
			}else{
				startPointY = actorTransform.localPosition.y;
				startPointX = actorTransform.localPosition.x;
			}

			if (actionDefinition.AttributeMap["endPoint"] != null) {
				string[] tmpPoint = actionDefinition.GetAttributeValue ("endPoint").Split (new char[] {','});
				if (tmpPoint.Length == 2) {
					endPointY = envManager.GetPositionOnTargetFloor (actorTransform.localPosition, int.Parse (tmpPoint [1])).y;
					endPointX = float.Parse(tmpPoint[0], System.Globalization.CultureInfo.InvariantCulture);
				}
			}

			if (actionDefinition.AttributeMap["speed"] != null) {
				speed = float.Parse(actionDefinition.GetAttributeValue("speed"), System.Globalization.CultureInfo.InvariantCulture);
			}


			if (startPointX != float.MinValue) {
				// Only X is applied and the actor's Y is left as it is, so the actor must already
				// be on the end floor for the stop test to pass.
				actorTransform.localPosition = new Vector3 (startPointX, actorTransform.localPosition.y, actorTransform.localPosition.z);
			}

			if(actionDefinition.AttributeMap["Direction"] != null){
				direction = (Character.Direction)System.Enum.Parse(typeof(Character.Direction), actionDefinition.GetAttributeValue("Direction"), true);
			}else{
				// Without an explicit Direction, a change of floor takes priority over X: a higher
				// end Y gives Left and a lower one gives Right. When the Y values are equal, X
				// decides. If X is equal too, direction keeps its previous value.
				if (endPointY > startPointY) {
					direction = Character.Direction.Left;
				} else if (endPointY < startPointY) {
					direction = Character.Direction.Right;
				    Debug.Log("Moving RightYYYYYYYYYYYYYYYYYYYYYYYYYY");
				}else if (endPointX < startPointX) {
					direction = Character.Direction.Left;
				} else if (endPointX > startPointX) {
					direction = Character.Direction.Right;
					Debug.Log("MovingRightXXXXXXXXXXXXXXXXXXXXXX");
				}
			}

			RefreshDirection (direction);
			
		}

		public override void OnUpdate()
		{
			if (Time.timeScale <= 0) {
				return;
			}

			base.OnUpdate();
			
			if (actorTransform != null && character != null) {
				// A non-positive speed sends the event, but the step below still runs this frame.
				if (speed <= 0) {
					Fsm.Event(sendEvent);
				}

				RefreshDirection (direction);
				Move (direction, character);
				
				// This uses exact float equality. Arrival needs Y to equal endPointY and X to
				// reach or pass endPointX in the travel direction. Example: moving Left with end X
				// 3, a 0.5 step from 3.4 lands on 2.9 and stops.
				if(actorTransform.localPosition.y == endPointY){
					
					if ((direction == Character.Direction.Left && actorTransform.localPosition.x <= endPointX)
						|| (direction == Character.Direction.Right && actorTransform.localPosition.x >= endPointX)){
						character.MoveDirection = Character.Direction.None;
						Fsm.Event(sendEvent);
					}
					
				}
			}
		}

		public void Move(Character.Direction moveDirection, Character character){
			Vector3 tmpPostion = actorTransform.localPosition;

			if (moveDirection == Character.Direction.Left) {
				character.MoveDirection = Character.Direction.Left;
				// Speed is a fixed step per frame in local units and is not scaled by frame time.
				tmpPostion.x -= speed;
			} else if (moveDirection == Character.Direction.Right) {
				character.MoveDirection = Character.Direction.Right;
				tmpPostion.x += speed;
			}

			actorTransform.localPosition = tmpPostion;
		}

		public void RefreshDirection(Character.Direction dire)
		{						
			Transform tmpTransform;
			// Flipping the X scale of "Body" turns the sprite. Non-player units use the opposite
			// scale, so a Player faces Right at 1 and Left at -1.
			tmpTransform = actorTransform.FindChild ("Body");
			
			switch (dire) {
			case Character.Direction.Left:
				if(character.UnitOwner != UnitOwner.Player){
					tmpTransform.localScale = Vector3.one;
				}else{
					tmpTransform.localScale = new Vector3(-1, 1, 1);
				}
				break;
			case Character.Direction.Right:
				if(character.UnitOwner == UnitOwner.Player){
					tmpTransform.localScale = Vector3.one;
				}else{
					tmpTransform.localScale = new Vector3(-1, 1, 1);
				}
				break;
			case Character.Direction.None:
				tmpTransform.localScale = Vector3.one;
				break;
			}
		}

	}
}
