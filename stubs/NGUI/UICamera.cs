// Stand-in for NGUI's UICamera: the component on a UI camera that delivers touches to UI objects
// as messages (OnPress, OnClick, OnDrag, OnHover). No input device is read: a host or test
// delivers a touch with the static Press/Click/Drag/Hover helpers below (not NGUI API); like a
// touch, they reach only active objects whose collider, if any, is enabled.
using UnityEngine;

public class UICamera : MonoBehaviour
{
	public enum ClickNotification
	{
		None,
		Always,
		BasedOnDelta,
	}

	/// <summary>
	/// One touch (or the mouse): where it is, how far it moved and whether it may click.
	/// </summary>
	public class MouseOrTouch
	{
		public Vector2 pos;
		public Vector2 delta;
		public Vector2 totalDelta;
		public ClickNotification clickNotification = ClickNotification.Always;
	}

	// A touch that moves further than this (in pixels) is a drag, not a click, when its
	// notification is BasedOnDelta.
	const float clickThreshold = 10f;

	static GameObject mSelected;

	public float rangeDistance = -1f;

	static public Camera currentCamera;
	static public MouseOrTouch currentTouch;
	static public RaycastHit lastHit;
	static public GameObject hoveredObject;

	static public Ray currentRay
	{
		get { return (currentCamera != null && currentTouch != null) ? currentCamera.ScreenPointToRay(currentTouch.pos) : new Ray(); }
	}

	/// <summary>
	/// The selected object: changing it sends OnSelect(false) to the old one and OnSelect(true) to
	/// the new one.
	/// </summary>
	static public GameObject selectedObject
	{
		get { return mSelected; }
		set
		{
			if (mSelected == value) return;
			GameObject old = mSelected;
			mSelected = value;
			if (old != null) old.SendMessage("OnSelect", false, SendMessageOptions.DontRequireReceiver);
			if (value != null) value.SendMessage("OnSelect", true, SendMessageOptions.DontRequireReceiver);
		}
	}

	static public bool IsHighlighted (GameObject go) { return go != null && hoveredObject == go; }

	/// <summary>
	/// Host helper: a finger goes down on go (pressed) or comes up from it. Sends OnPress(bool) to
	/// go. A press starts a touch at go's screen position and selects go; currentTouch lasts until
	/// the release (a press and release alone send no OnClick: see Click).
	/// </summary>
	static public void Press (GameObject go, bool pressed)
	{
		if (pressed ? !Reachable(go) : go == null) return;
		if (pressed || currentTouch == null) StartTouch(go);
		if (pressed) selectedObject = go;
		go.SendMessage("OnPress", pressed, SendMessageOptions.DontRequireReceiver);
		if (!pressed) currentTouch = null;
	}

	/// <summary>
	/// Host helper: a tap on go, as NGUI delivers it: OnPress(true), OnPress(false), then OnClick
	/// unless a handler turned click notification off (or to BasedOnDelta after a long drag).
	/// </summary>
	static public void Click (GameObject go)
	{
		if (!Reachable(go)) return;
		Press(go, true);
		MouseOrTouch touch = currentTouch ?? new MouseOrTouch();
		currentTouch = touch;
		go.SendMessage("OnPress", false, SendMessageOptions.DontRequireReceiver);
		bool click = touch.clickNotification == ClickNotification.Always ||
			(touch.clickNotification == ClickNotification.BasedOnDelta && touch.totalDelta.magnitude < clickThreshold);
		if (click) go.SendMessage("OnClick", SendMessageOptions.DontRequireReceiver);
		currentTouch = null;
	}

	/// <summary>
	/// Host helper: the finger moves by delta pixels over go. Sends OnDrag(delta) to go. Between a
	/// Press(go, true) and its release the pressed touch moves; otherwise a touch lasts for this
	/// call only.
	/// </summary>
	static public void Drag (GameObject go, Vector2 delta)
	{
		if (!Reachable(go)) return;
		bool own = currentTouch == null;
		if (own) StartTouch(go);
		currentTouch.delta = delta;
		currentTouch.pos += delta;
		currentTouch.totalDelta += delta;
		go.SendMessage("OnDrag", delta, SendMessageOptions.DontRequireReceiver);
		if (own) currentTouch = null;
	}

	static void StartTouch (GameObject go)
	{
		FindCamera();
		currentTouch = new MouseOrTouch();
		currentTouch.pos = ScreenPos(go);
		SetHit(go);
	}

	/// <summary>
	/// Host helper: the pointer moves onto go (over) or off it. Sends OnHover(bool) to go.
	/// </summary>
	static public void Hover (GameObject go, bool over)
	{
		if (over ? !Reachable(go) : go == null) return;
		if (over) hoveredObject = go;
		else if (hoveredObject == go) hoveredObject = null;
		go.SendMessage("OnHover", over, SendMessageOptions.DontRequireReceiver);
	}

	/// <summary>
	/// A touch reaches only an active object whose collider, if it has one, is enabled.
	/// </summary>
	static bool Reachable (GameObject go)
	{
		if (go == null || !go.activeInHierarchy) return false;
		Collider col = go.collider;
		return col == null || col.enabled;
	}

	static void FindCamera ()
	{
		if (currentCamera != null) return;
		UICamera uic = (UICamera)Object.FindObjectOfType(typeof(UICamera));
		currentCamera = uic != null ? uic.camera : Camera.main;
	}

	static Vector2 ScreenPos (GameObject go)
	{
		if (currentCamera == null) return Vector2.zero;
		Vector3 p = currentCamera.WorldToScreenPoint(go.transform.position);
		return new Vector2(p.x, p.y);
	}

	static void SetHit (GameObject go)
	{
		RaycastHit hit = new RaycastHit();
		if (currentCamera != null && go.collider != null && go.collider.Raycast(currentCamera.ScreenPointToRay(currentTouch.pos), out hit, Mathf.Infinity))
		{
			lastHit = hit;
		}
	}
}
