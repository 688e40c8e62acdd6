/*
 * Serves as the base for the selection pages. It holds the title localization key and the tab
 * host, and it has the Refresh and ValidateSelectPage hooks that the back and continue buttons
 * call. By default validation always passes.
 */
using UnityEngine;

public class SelectPanel : MonoBehaviour {
	private string titleKey = "Select";

	public string TitleKey {
		get{ return this.titleKey; }
		set{ this.titleKey = value; }
	}

    protected UITabHost uiTabHost;

	public virtual void Refresh(){
		Debug.Log("Refresh called");
	}

    public virtual bool ValidateSelectPage()
    {
        Debug.Log("ValidateSelectPage called");
        return true;
    }
}
