/*
 * Forwards a widget's click, press and release either to the matching delegate or, in message
 * mode, as a SendMessage to msgReceiver. The message names the method in msgCall and passes this
 * component as its argument. Message mode sends only the event equal to trigger and drops the
 * other two.
 */
using UnityEngine;

public class ButtonTransponder : MonoBehaviour 
{
	public delegate void ButtonReceiver();
	
	public enum ButtonMode
	{
		byDelegate,
		byMessage
	};
	
	public enum ButtonAction
	{
		onClick,
		onPress,
		onRelease
	};
	
	public ButtonMode mode;
	public ButtonAction trigger;
	public GameObject msgReceiver;
	public string msgCall = string.Empty;
	
	public ButtonReceiver onClickButton;
	public ButtonReceiver onPressButton;
	public ButtonReceiver onRelessButton;
	
	public void OnClick()
	{
		if(mode == ButtonMode.byDelegate)
		{
			if(onClickButton != null)
				onClickButton();
		}
		else if(mode == ButtonMode.byMessage)
			sendMsg(ButtonAction.onClick);
	}
	
	/// <summary>
	/// Unity's press message gives true on press and false on release; both are handed to the
	/// public handler.
	/// </summary>
	private void OnPress(bool isPressed)
	{
		onPress(isPressed);
	}
	
	public void onPress(bool isPressed)
	{
		if(isPressed)
		{
			if(mode == ButtonMode.byDelegate)
			{
				if(onPressButton != null)
					onPressButton();
			}
			else if(mode == ButtonMode.byMessage)
				sendMsg(ButtonAction.onPress);
		}
		else
		{
			if(mode == ButtonMode.byDelegate)
			{
				if(onRelessButton != null)
					onRelessButton();
			}
			else if(mode == ButtonMode.byMessage)
				sendMsg(ButtonAction.onRelease);
		}
	}
	
	void sendMsg(ButtonAction action)
	{
		// Nothing is sent when msgReceiver is missing or msgCall is empty, and DontRequireReceiver
		// keeps SendMessage from failing when the receiver lacks that method.
		if(trigger == action)
		{
			if(msgReceiver != null && msgCall != string.Empty)
			{
				msgReceiver.SendMessage(msgCall, this, SendMessageOptions.DontRequireReceiver);
			}
		}
	}

}
