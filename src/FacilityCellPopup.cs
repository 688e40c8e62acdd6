using UnityEngine;

/// <summary>
/// Popup hosting a single FacilityCell for one support key.
/// </summary>
public class FacilityCellPopup : BasicPopup
{	
	[SerializeField]
	private FacilityCell cellObject;

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetupCell(string key)
    {
		// The key must exist in AllSupportLevel of the selected profile, or the dictionary lookup
		// throws.
		UserProfile profile = Manager.UserProfileManager.GetSelectedProfile();
		cellObject.SetUpCell(key, profile.AllSupportLevel[key]);
	}
}
