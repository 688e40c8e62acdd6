using UnityEngine;
using Parse;

/// <summary>
/// A friend row of the select menu that can be picked as the helper for the next stage. World
/// players (not friends) show the coin cost of picking them.
/// </summary>
public class FriendHelpItem : FriendListItem
{
    [SerializeField]
    private Transform selectFriendButton;

    [SerializeField]
    private UISprite spSelected;

    [SerializeField]
    private Transform groupWorldFrdCost;

    [SerializeField]
    private UILabel lblWorldFrdCost;

    private ClickObjectEventListener selectFriendListener;

    /// <summary>
    /// The select button's listener, made on first use. It hands this row to its delegates, so a
    /// handler can tell which row was pressed.
    /// </summary>
    public ClickObjectEventListener SelectFriendListener
    {
        get
        {
            if (selectFriendListener == null)
            {
                GameObject target = (selectFriendButton != null) ? selectFriendButton.gameObject : gameObject;
                selectFriendListener = ClickObjectEventListener.Get<FriendHelpItem>(target, this);
            }
            return selectFriendListener;
        }
    }

    public override void Setup(ParseObject friendObject, int rank)
    {
        SetupRow(friendObject, rank, false);
    }

    public void SetupWorldFriend(ParseObject friendObject, int rank)
    {
        SetupRow(friendObject, rank, true);
    }

    /// <summary>
    /// Marks or unmarks this row as the chosen helper.
    /// </summary>
    public void Selected(bool isSelected)
    {
        if (spSelected != null)
        {
            spSelected.enabled = isSelected;
        }
    }

    private void SetupRow(ParseObject friendObject, int rank, bool isWorldFriend)
    {
        base.Setup(friendObject, rank);
        Selected(false);

        if (groupWorldFrdCost != null)
        {
            groupWorldFrdCost.gameObject.SetActive(isWorldFriend);
        }

        if (lblWorldFrdCost != null)
        {
            lblWorldFrdCost.text = SelectMenuUIController.SELECT_WORLD_FRD_COST.ToString();
        }
    }
}
