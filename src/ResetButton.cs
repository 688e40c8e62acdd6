/*
 * Shows the reset warning popup when pressed down and ignores the release. On confirm it restores
 * the selected save slot's default profile, reloads it and, if linked, refreshes the panel with
 * the stored hero; cancel and close do nothing.
 */
using UnityEngine;

public class  ResetButton : MonoBehaviour
{
	[SerializeField] private UserProfilePanel userProfielPanel;
	
	public void OnPress(bool isPressed){
		if (!isPressed)	return;

		ShowResetWarningPoup();
	}

	public void ShowResetWarningPoup(){
		Manager.PopupManager.ShowPopup(PressResetWarningPopup, ConfigGroup.PopupConfig.GetMessageSettingHash("reset"));
	}

	private void PressResetWarningPopup(PopupResponse response){
		switch (response){
		case PopupResponse.Confirm:
			Manager.UserProfileManager.RestoreDefaultProfile(Manager.UserProfileManager.GetSelectedProfile().SaveSlotKey);
			Manager.UserProfileManager.GetSelectedProfile().ReloadUserProfile();
			if (userProfielPanel != null){
				userProfielPanel.SetupUserProfile(Manager.UserProfileManager.GetSelectedProfile().GetSelectedHeroInt());
			}
			break;
		case PopupResponse.Cancel:
			// Do Nothing
			break;
		case PopupResponse.Close:
			// Do Nothing
			break;
		}
	}
}
