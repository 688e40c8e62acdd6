/*
 * Steps backward through a fixed sequence of selection tabs, where panelTabSeq[i] and
 * selectPanel[i] must line up by index. OnClick finds the current tab, validates its page, saves
 * the slots, and then opens the previous tab or, from the first tab, loads the upgrade menu. On
 * Android, Escape runs the same path when no popup is open.
 */
using UnityEngine;

public class SelectBackButton : BackButton
{
    public UITab[] panelTabSeq;
    public UITabHost tabHost;
    public SlotGroupControl slotGroup;
    public SelectPanel[] selectPanel;
    public UILabel titleLabel;

    private void Update()
    {
        if (Application.platform == RuntimePlatform.Android && InputControl.TryKeyDown(KeyCode.Escape) && Manager.PopupManager.NumOfPopupOnTop() == 0)
        {
            this.OnClick();
        }
    }

    public override void OnClick()
    {
        // When validation fails nothing happens. Either way the loop stops at the first matching
        // tab.
        for (int i = panelTabSeq.Length - 1; 0 <= i; i--)
        {
            if (tabHost.CurrentTab == panelTabSeq[i])
            {
                if (selectPanel[i].ValidateSelectPage())
                {
                    slotGroup.SaveSlot();
                    // Only index 0 leaves the scene. With three tabs and index 1 current, tab 0
                    // opens and takes its title from selectPanel[0].
                    if (0 > i - 1)
                    {
                        Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.UpgradeMenu);
                    }
                    else
                    {
                        tabHost.Click(panelTabSeq[i - 1]);
                        slotGroup.RefreshSlotGroup();
                        // Refreshes both panels after the tab switch, so the left one's buttons
                        // drop to the non-clickable layer and the shown one's take clicks.
                        selectPanel[i].Refresh();
                        selectPanel[i - 1].Refresh();
                        titleLabel.text = Localization.instance.Get(selectPanel[i - 1].TitleKey);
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
