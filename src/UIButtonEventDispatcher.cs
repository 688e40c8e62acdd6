/*
 * Turns NGUI's hover, press, click and double-click messages into C# events that pass the button's
 * GameObject, and fires them only while the component is enabled; it also remembers the hover
 * state so re-enabling can resync it.
 */
using UnityEngine;

[AddComponentMenu("NGUI/Interaction/Button Event Dispatcher")]
public class UIButtonEventDispatcher : MonoBehaviour {
    public delegate void EventHandler(GameObject sender);

    public event EventHandler ClickHandler;
    public event EventHandler MouseOverHandler;
    public event EventHandler MouseOutHandler;
    public event EventHandler PressHandler;
    public event EventHandler ReleaseHandler;
    public event EventHandler DoubleClickHandler;

    bool mStarted = false;
    bool mHighlighted = false;

    void Start() {
        mStarted = true;
    }

    /// <summary>
    /// On a re-enable after Start, if the button was highlighted when last updated, hover is
    /// re-sent with the current highlight so listeners get an over or out event that matches
    /// reality.
    /// </summary>
    void OnEnable() { if (mStarted && mHighlighted) OnHover(UICamera.IsHighlighted(gameObject)); }

    void OnHover(bool isOver) {
        if (enabled) {
            if (isOver) { 
                if (MouseOverHandler != null) MouseOverHandler(gameObject); }
            else if (MouseOutHandler != null) MouseOutHandler(gameObject);
            mHighlighted = isOver;
        }
    }

    void OnPress(bool isPressed) {
        if (enabled) {
            if (isPressed) { 
                if (PressHandler != null) PressHandler(gameObject); }
            else if (ReleaseHandler != null) ReleaseHandler(gameObject);
        }
    }

    void OnClick() { if (enabled && ClickHandler != null) ClickHandler(gameObject); }
    void OnDoubleClick() { if (enabled && DoubleClickHandler != null) DoubleClickHandler(gameObject); }
}
