/*
 * Keeps one selected UITab: Start selects defaultTab, and Click hides the previous tab and shows
 * the new one. Both then point the shared drag-scroll view at the selected tab panel's
 * UIScrollView, reset its position and ask the tab's controller to center.
 */
using UnityEngine;

/// <summary>
/// An UIPanel contains many UITabs.
/// </summary>
[RequireComponent(typeof(UIPanel))]
[ExecuteInEditMode]
public class UITabHost : MonoBehaviour
{
    private UITab currentTab;

    [SerializeField]
    private UIDragScrollView currentDraggablePanel;

    [SerializeField]
    private UITab defaultTab;

    public UITabHost()
    {
    }

    public UITab CurrentTab
    {
        get
        {
            // While nothing is selected, the getter falls back to defaultTab and stores it.
            if (this.currentTab == null)
            {
                this.currentTab = this.defaultTab;
            }
            return this.currentTab;
        }
        set
        {
            this.currentTab = value;
        }
    }

    private void Start()
    {
        if (this.defaultTab != null)
        {
            this.currentTab = this.defaultTab;
            UICamera.selectedObject = this.currentTab.gameObject;            
        }
        // currentTab must be non-null at this point, coming either from defaultTab or from a tab
        // assigned through CurrentTab before Start.
        currentTab.ShowPanel(true, true);

        if (this.currentDraggablePanel != null)
        {
            this.currentDraggablePanel.scrollView = this.currentTab.Panel.GetComponent<UIScrollView>();
            this.currentDraggablePanel.scrollView.ResetPosition();            
        }

        this.currentTab.TabController.CenterPanelObject();
    }

    public void Click(UITab tab)
    {
        // Clicking the current tab skips showing it again, but it still resets the scroll view and
        // re-centers.
        if (tab != this.currentTab)
        {
            if (this.currentTab != null) this.currentTab.ShowPanel(false, true);
            this.currentTab = tab;
            this.currentTab.ShowPanel(true, true);

        }

        if (this.currentDraggablePanel != null)
        {
            this.currentDraggablePanel.scrollView = this.currentTab.Panel.GetComponent<UIScrollView>();
            this.currentDraggablePanel.scrollView.ResetPosition();
        }

        this.currentTab.TabController.CenterPanelObject();
        
    }

    public void RefreshCurrentTab()
    {
        if (this.currentTab != null) this.currentTab.ShowPanel(true,false);
    }
}
