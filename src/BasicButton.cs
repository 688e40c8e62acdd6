/*
 * Holds a button's ID with its label and icon widgets, and fills both widgets in one call when a
 * list cell is set up.
 */
using UnityEngine;

public class BasicButton : MonoBehaviour 
{
		
	[SerializeField] private int				buttonID;
	[SerializeField] private UILabel			label;
	[SerializeField] private UISprite			icon;
	
    public int ButtonID {
		get { return buttonID; }	
		set { buttonID = value; }
	}
	
	public UILabel Label {
		get { return label; }	
		set { label = value; }
	}
	
	public UISprite Icon {
		get { return icon; }	
		set { icon = value; }
	}
	
    /// <summary>
    /// Assumes the icon and label are both assigned.
    /// </summary>
    public void SetupCell(string spriteName, string labelText)
	{
		icon.spriteName 	= spriteName;
        label.text 			= labelText;
	}
	
}
