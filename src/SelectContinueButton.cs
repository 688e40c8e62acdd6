/*
 * Moves forward through the same index-aligned tab and panel arrays as the back button. It
 * validates the current page, saves the slots, and then opens the next tab or, from the last tab,
 * loads PlayGame in PVE and Lobby in other modes. Start shows the first panel's title, which means
 * panel 0 is expected to be shown first.
 */
using UnityEngine;

public class SelectContinueButton : ContinueButton
{
    public UITab[] panelTabSeq;
    public UITabHost tabHost;
    public SlotGroupControl slotGroup;
    public SelectPanel[] selectPanel;
    public UILabel titleLabel;

    private void Start()
    {
        titleLabel.text = Localization.instance.Get(selectPanel[0].TitleKey);
    }

	public override void OnClick() {
		for (int i = 0; i < panelTabSeq.Length; i++) {
			if (tabHost.CurrentTab == panelTabSeq[i]) {
                if (selectPanel[i].ValidateSelectPage())
                {
                    slotGroup.SaveSlot();
                    // Leaves the scene only when i + 1 is past the last index. With three tabs, i
                    // = 2 loads a scene and i = 1 opens tab 2.
                    if (panelTabSeq.Length - 1 < (i + 1))
                    {
                        if (Manager.UserProfileManager.GetSelectedProfile().GameMode == GamePlayMode.PVE)
                        {
                            Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.PlayGame);
                        }
                        else
                        {
                            Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.Lobby);
                        }
                    }
                    else
                    {
                        tabHost.Click(panelTabSeq[i + 1]);
                        slotGroup.RefreshSlotGroup();
                        // The title comes from the panel being opened, not from the one being
                        // left.
                        titleLabel.text = Localization.instance.Get(selectPanel[i + 1].TitleKey);
                        // Refreshes both panels after the switch, so the left one's buttons leave
                        // the UI layer and the shown one's take clicks.
                        selectPanel[i].Refresh();
                        selectPanel[i + 1].Refresh();
                    }
                    break;
                }
                else {
                    break;
                }
			}
		}
	}
}
