/*
 * Lets the player drag between two panels, target and switchTarget. Dragging moves target along
 * one axis and switchTarget the opposite way. On release, a drag shorter than minDragFactor
 * springs both back to their start spots, while a longer one sends them to each other's spots.
 * When that switch spring ends, the references and colliders swap and onPanelSwapped fires.
 * Presses and releases without a drag go to the collider a raycast finds under the touch, as
 * OnPress and OnClick messages. springing blocks new presses and drags until a spring finishes.
 */
using UnityEngine;

[RequireComponent(typeof(BoxCollider))]
public class UIEnhancedDragObject : IgnoreTimeScale 
{
	public enum Direction
	{
		Horizontal,
		Vertical,
	}
	public enum DragEffect
	{
		None,
		Momentum,
		MomentumAndSpring,
	}
	public Transform target;
	public Transform switchTarget;
	public Direction direction;
	public DragEffect dragEffect = DragEffect.MomentumAndSpring;
	public float momentumAmount = 35f;
	/// <summary>
	/// Screen-pixel distance past which OnDrag stops moving the panels, switching at once when
	/// immediate is set.
	/// </summary>
	public float maxDragFactor = 60;
	/// <summary>
	/// Minimum release distance for the panels to switch instead of springing back.
	/// </summary>
	public float minDragFactor = 50;
	/// <summary>
	/// Below this distance a move counts as a click; above it the pressed child gets onStartDrag.
	/// </summary>
	public float minClickFactor = 10;
	public bool immediate = false;
	public bool swapped = false;
	/// <summary>
	/// Per-axis factor applied to drag offsets in target space; it stays at one, so offsets pass
	/// through unchanged.
	/// </summary>
	Vector3 scale = Vector3.one;

	Plane mPlane;
	Vector3 mLastPos;
	Vector3 mMomentum = Vector3.zero;
	bool mPressed;
	Bounds mBounds;
	/// <summary>
	/// Start positions of the two panels; SwitchPostion sends each panel to the other's start
	/// position.
	/// </summary>
	Vector3 mOrigShowPos;
	Vector3 mOrigHidePos;
	Vector2 mStartPos;
	bool disableDrag = false;
	bool startDrag = false;
	float totalDrag = 0f;
	bool springing = false;
	GameObject pressedTarget = null;

	void Start ()
	{		
		if (target != null)
		{
			mOrigShowPos = target.localPosition;
			// target starts with its collider off and switchTarget with it on, and
			// onSwitchPostionFinished keeps that pairing after each swap.
			target.collider.enabled = false;
		}
		
		if (switchTarget != null)
		{
			mOrigHidePos = switchTarget.localPosition;
			switchTarget.collider.enabled = true;
		}
	}

	/// <summary>
	/// Clears per-gesture drag state at the start of a press and after each release or immediate
	/// switch.
	/// </summary>
	void Reset()
	{
		totalDrag = 0f;
		startDrag = false;
	}

	void OnPress (bool pressed)
	{
		if (enabled && NGUITools.GetActive(gameObject) && target != null && !springing)
		{
			disableDrag = false;

			mPressed = pressed;
			RaycastHit _hit = new RaycastHit();

			BoxCollider _bc = (BoxCollider)collider;
			Ray _ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
			// The ray origin takes the touch ray's x and y but the collider's z, so the forward
			// raycast starts at this object's depth.
			Vector3 checkRaycastHitOrigin = transform.TransformPoint(collider.transform.localPosition.x, 
			                                                        collider.transform.localPosition.y,
			                                                        collider.transform.localPosition.z + _bc.center.z);
			Vector3 rayOrigin = new Vector3(_ray.origin.x, _ray.origin.y, checkRaycastHitOrigin.z);

			if (pressed)
			{
				Reset();
				mMomentum = Vector3.zero;

				SpringPosition sp = target.GetComponent<SpringPosition>();
				if (sp != null) sp.enabled = false;
				mStartPos = UICamera.currentTouch.pos;
				mLastPos = UICamera.lastHit.point;

				Transform trans = UICamera.currentCamera.transform;
				// The drag plane faces the camera through the pressed point, so later touch rays
				// give drag positions in that plane.
				mPlane = new Plane(trans.rotation * Vector3.back, mLastPos);
				// Remembers the child under the press, so release can tell a click from a release
				// elsewhere.
				if (Physics.Raycast(rayOrigin, Vector3.forward, out _hit, 100))
				{
					pressedTarget = _hit.collider.gameObject;
					pressedTarget.SendMessage("OnPress", true, SendMessageOptions.DontRequireReceiver);
				}
			}
			else if (!startDrag)
			{
				// Released without a drag: OnClick goes only to the object that was also pressed,
				// and every hit object gets OnPress false.
				if (Physics.Raycast(rayOrigin, Vector3.forward, out _hit, 100))
				{
					if (pressedTarget != null && pressedTarget == _hit.collider.gameObject)
					{
						_hit.collider.gameObject.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
						_hit.collider.gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
					}
					else
					{
						_hit.collider.gameObject.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
					}
				}
			}
			else
			{
				// e.g. with minDragFactor 50, a 40-pixel drag springs back and a 70-pixel drag
				// switches.
				if (totalDrag < minDragFactor)
				{
					SpringToOrgPostion();
				}
				else
				{
					SwitchPostion();
				}
				Reset();
			}
		}
	}

	void SpringToOrgPostion()
	{
		if (springing) return;
		// disableDrag and springing stop further drags and presses until the finish callback
		// clears springing.
		disableDrag = true;
		springing = true;
		
		// Both springs use strength 20, and only the first reports completion, through the named
		// callback.
		SpringPosition sp = SpringPosition.Begin(target.gameObject, mOrigShowPos, 20);
		sp.ignoreTimeScale = true;
		sp.worldSpace = false;
		sp.eventReceiver = gameObject;
		sp.callWhenFinished = "onSpringToOrgPostionFinished";
		
		SpringPosition sp2 = SpringPosition.Begin(switchTarget.gameObject, mOrigHidePos, 20);
		sp2.ignoreTimeScale = true;
		sp2.worldSpace = false;
		sp2.eventReceiver = null;
	}

	void SwitchPostion()
	{
		if (springing) return;
		disableDrag = true;
		springing = true;

		SpringPosition sp = SpringPosition.Begin(target.gameObject, mOrigHidePos, 20);
		sp.eventReceiver = gameObject;
		sp.callWhenFinished = "onSwitchPostionFinished";
		sp.ignoreTimeScale = true;
		sp.worldSpace = false;

		SpringPosition sp2 = SpringPosition.Begin(switchTarget.gameObject, mOrigShowPos, 20);
		sp2.ignoreTimeScale = true;
		sp2.worldSpace = false;
		sp2.eventReceiver = null;
	}

	/// <summary>
	/// Switches only when the requested state differs from swapped; the flip of swapped itself
	/// happens when the spring finishes.
	/// </summary>
	public void ChangePanel(bool swap)
	{
		if (swapped != swap)
		{
			SwitchPostion();
		}
	}

	void onSpringToOrgPostionFinished()
	{
		Debug.Log("onSpringToOrgPostionFinished");
		springing = false;
	}

	void onSwitchPostionFinished()
	{
		// After the swap the panel now shown becomes target, so the next drag moves it and a later
		// switch sends it to mOrigHidePos.
		swapped = !swapped;
		Debug.Log("onSwitchPostionFinished");
		springing = false;
		Transform temp = target;
		target = switchTarget;
		switchTarget = temp;

		target.collider.enabled = false;
		switchTarget.collider.enabled = true;

		if (onPanelSwapped != null)
		{
			onPanelSwapped(gameObject, swapped);		
		}
	}

	//delegate
	public event UIEventListener.BoolDelegate onPanelSwapped;

	void OnDrag (Vector2 delta)
	{
		if (enabled && NGUITools.GetActive(gameObject) && target != null && !disableDrag && !springing)
		{
			UICamera.currentTouch.clickNotification = UICamera.ClickNotification.BasedOnDelta;

			Ray ray = UICamera.currentCamera.ScreenPointToRay(UICamera.currentTouch.pos);
			float dist = 0f;
			
			if (mPlane.Raycast(ray, out dist))
			{
				if (pressedTarget)
				{
					// The larger of the x and y distances from the press start; past
					// minClickFactor, the pressed child gets onStartDrag on every further drag
					// event.
					float dragFactorY = Mathf.Max(Mathf.Abs(mStartPos.y - UICamera.currentTouch.pos.y),
					                              Mathf.Abs(mStartPos.x - UICamera.currentTouch.pos.x));

					if (dragFactorY > minClickFactor)
					{
						pressedTarget.SendMessage("onStartDrag", SendMessageOptions.DontRequireReceiver);
					}

				}

				// Distance is measured from the press start along the chosen axis only, not added
				// up over moves.
				if (direction == Direction.Vertical)
				{
					totalDrag = Mathf.Abs(mStartPos.y - UICamera.currentTouch.pos.y);				
				}
				else
				{
					totalDrag = Mathf.Abs(mStartPos.x - UICamera.currentTouch.pos.x);
				}
				
				// Moves under minClickFactor leave the panels in place; since mLastPos isn't
				// advanced here, the first accepted move includes the distance covered below the
				// threshold.
				if (totalDrag < minClickFactor) return;				
				if (totalDrag > maxDragFactor)
				{
					if (immediate)
					{
						SwitchPostion();
						Reset();
					}
					return;
				}

				Vector3 currentPos = ray.GetPoint(dist);
				// Offset is the world movement since the last accepted drag point, and that point
				// is advanced.
				Vector3 offset = currentPos - mLastPos;
				mLastPos = currentPos;
				
				if (offset.x != 0f || offset.y != 0f)
				{				
					offset = target.InverseTransformDirection(offset);
					offset.Scale(scale);
					offset = target.TransformDirection(offset);
				}
				
				startDrag = true;
				// Adjust the momentum
				if (dragEffect != DragEffect.None)
				{
					mMomentum = Vector3.Lerp(mMomentum, mMomentum + offset * (0.01f * momentumAmount), 0.67f);
				}
				
				// Move the target				
				if (direction == Direction.Vertical)
				{
					// target moves by the offset and switchTarget by its negative, so the two
					// panels always move in opposite directions.
					target.position = new Vector3(target.position.x, target.position.y + offset.y, target.position.z);

					switchTarget.position = new Vector3(switchTarget.position.x, switchTarget.position.y - offset.y, switchTarget.position.z);
				}
				else
				{
					target.position = new Vector3(target.position.x + offset.x, target.position.y, target.position.z);

					switchTarget.position = new Vector3(switchTarget.position.x - offset.x, switchTarget.position.y, switchTarget.position.z);
				}
			}
		}
	}
}
