/*
 * Main menu slot button whose locked state is shown by its icon object. DisableButton shows the
 * icon and turns the collider off; EnableButton hides the icon and turns the collider on.
 */
using UnityEngine;

public class MainMenuButton : MonoBehaviour {

    [SerializeField]
    private int buttonID;

    [SerializeField]
    private UILabel label;

    [SerializeField]
    private GameObject icon;

	#region Public properties

	public bool isEnabled {
		// Enabled means the lock icon exists and is hidden; with no icon assigned this reads
		// false, even after EnableButton.
		get { return icon != null && !icon.activeSelf; }
	}
	
    public int ButtonID
    {
        get { return buttonID; }
        set { buttonID = value; }
    }

    public UILabel Label
    {
        get { return label; }
        set { label = value; }
    }

    public GameObject Icon
    {
        get { return icon; }
        set { icon = value; }
    }

    #endregion

    #region Public methods

    public void EnableButton()
    {
		if(icon != null) {
	        icon.SetActive(false);
		}
        collider.enabled = true;
    }

    public void DisableButton()
    {
		if(icon != null) {
	        icon.SetActive(true);
		}
        collider.enabled = false;
    }

    #endregion
}
