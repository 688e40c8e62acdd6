using UnityEngine;

/// <summary>
/// Like NGUI's UIEventListener, but the delegates get the component given to Get instead of the
/// GameObject, so one handler can serve many cells and cast the sender back to the cell's type.
/// </summary>
public class ClickObjectEventListener : MonoBehaviour
{
	public delegate void ComponentDelegate(Component component);
	public delegate void ComponentBoolDelegate(Component component, bool state);

	public ComponentDelegate onClick;
	public ComponentBoolDelegate onPress;

	// The component handed to the delegates.
	private Component target;

	void OnClick()
	{
		if (onClick != null) onClick(target);
	}

	void OnPress(bool isPressed)
	{
		if (onPress != null) onPress(target, isPressed);
	}

	/// <summary>
	/// The object's listener, added on first use. Delegates already on it are kept, so callers
	/// assign with = to replace a handler; the given component replaces the one they get.
	/// </summary>
	static public ClickObjectEventListener Get(GameObject go, Component component)
	{
		ClickObjectEventListener listener = go.GetComponent<ClickObjectEventListener>();
		if (listener == null) listener = go.AddComponent<ClickObjectEventListener>();
		listener.target = component;
		return listener;
	}

	static public ClickObjectEventListener Get<T>(GameObject go, T component) where T : Component
	{
		return Get(go, (Component)component);
	}

	/// <summary>
	/// With no component given, the object's own T is handed to the delegates.
	/// </summary>
	static public ClickObjectEventListener Get<T>(GameObject go) where T : Component
	{
		return Get(go, (Component)go.GetComponent<T>());
	}
}
