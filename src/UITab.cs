using UnityEngine;

/// <summary>
/// A tab: a combination of a Button and a Panel.
/// </summary>
[ExecuteInEditMode]
public class UITab : MonoBehaviour {
    [SerializeField]
    private UITabHost tabHost;

    [SerializeField]
    private UIPanel panel;

    [SerializeField]
    private UITabController tabController;

    private UIButton uiButton;

    /// <summary>
    /// Its panel and controller are set in the Inspector; ShowPanel and RefreshTab need both.
    /// </summary>
    public UITab()
    {

    }

    public UIPanel Panel {
        get { return panel; }
    }

    public UITabController TabController {
        get { return tabController; }
        set { tabController = value; }
    }

    void Awake()
    {
        this.uiButton = this.GetComponent<UIButton>();
    }

    /// <summary>
    /// Invoked when the tab gets clicked(button).
    /// </summary>
    private void OnClick()
    {
        // A tab that is missing its host or panel ignores clicks.
        if (this.tabHost != null && this.panel != null)
        {
            this.tabHost.Click(this);
        }
    }

    /// <summary>
    /// Shows this tab's panel and style of its button
    /// </summary>
    /// <param name="show">if set to <c>true</c> [show].</param>
    /// <param name="playAnimation">if set to <c>true</c> [play animation].</param>
    public void ShowPanel(bool show, bool playAnimation) {
        panel.enabled = show;
        tabController.ShowPanel(show, playAnimation);
    }

    /// <summary>
    /// Refreshes the tab.To display mistakenly, caused any data errors.
    /// </summary>
    public void RefreshTab() {
        // Plays the animation, through the controller's one-argument ShowPanel.
        tabController.ShowPanel(true);
    }

    /// <summary>
    /// Refreshes the tab.
    /// </summary>
    public void RefreshTab(bool animate) {
        tabController.ShowPanel(true, animate);
    }
}
