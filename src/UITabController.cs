/*
 * Styles a tab button as selected or unselected. A selected tab shows its icon, label and
 * background in full white at the icon's original scale; an unselected tab is dimmed and its icon
 * shrinks to 80%. The tab's BoxCollider is disabled while the tab is selected, so that tab ignores
 * clicks. Each part is skipped when it is unassigned.
 */
using UnityEngine;

/// <summary>
/// 管理一个UITab的显示。
/// </summary>
public class UITabController : MonoBehaviour {
    #region Serilized Member

    [SerializeField]
    private BoxCollider tabBox;

    [SerializeField]
    private UISprite tabIcon;

    [SerializeField]
    private UILabel tabLabel;

    [SerializeField]
    private UISprite tabBg;

    /// <summary>
    /// the tab's size when unselected
    /// </summary>
    private Vector3 smaller;
    /// <summary>
    /// the tab's size when selected
    /// </summary>
    private Vector3 original;

    #endregion

    public virtual void ShowPanel(bool show) {
        this.ShowPanel(show, true);
    }

    /// <summary>
    /// Shows the panel
    /// </summary>
    /// <param name="show">if set to <c>true</c> [show].</param>
    /// <param name="playAnimation">if set to <c>true</c> [play animation].</param>
    public virtual void ShowPanel(bool show,bool playAnimation)
    {
        if (this.tabIcon != null)
        {
            // The first call captures the icon's current scale as original and 80% of it as
            // smaller, so (1,1,1) gives (0.8,0.8,0.8); a zero vector means nothing has been
            // captured yet, so the icon must be at full scale before the first call.
            if (this.smaller == Vector3.zero)
            {
                smaller = new Vector3(this.tabIcon.transform.localScale.x * 0.8f, this.tabIcon.transform.localScale.y * 0.8f, this.tabIcon.transform.localScale.z * 0.8f);
                original = new Vector3(this.tabIcon.transform.localScale.x, this.tabIcon.transform.localScale.y, this.tabIcon.transform.localScale.z);
            }

            if (show)
            {
                this.tabIcon.color = new Color(1f, 1f, 1f, 1f);
                this.tabIcon.transform.localScale = original;
                Vector3 origPos = this.gameObject.transform.localPosition;
                origPos.x = -20;
            }
            else
            {
                this.tabIcon.color = new Color(0.5f, 0.5f, 0.5f, 1f);
                this.tabIcon.transform.localScale = smaller;
                Vector3 origPos = this.gameObject.transform.localPosition;
                origPos.x = 0;
            }
        }

        if (this.tabLabel != null)
        {
            if (show)
            {
                this.tabLabel.color = new Color(1f, 1f, 1f, 1f);
            }
            else
            {
                this.tabLabel.color = new Color(0.5f, 0.5f, 0.5f, 1f);
            }
        }

        if (this.tabBg != null)
        {
            if (show)
            {
                this.tabBg.color = new Color(1f, 1f, 1f, 1f);
            }
            else
            {
                // An unselected background is darker (0.2) than the dimmed icon and label (0.5).
                this.tabBg.color = new Color(0.2f, 0.2f, 0.2f, 1f);
            }
        }

        if (this.tabBox != null)
        {
            this.tabBox.enabled = !show;
        }
    }

    /// <summary>
    /// Centers the object in panel.
    /// </summary>
    public virtual void CenterPanelObject() {

    }
}
