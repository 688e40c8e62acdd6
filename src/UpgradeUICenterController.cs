/*
 * Extends the centering so the centered grid item is highlighted and its details fill a shared
 * info panel. Each Recenter call ends in GetCurrentItem. That method dims the previous item and
 * finds the new one under centeredObject: an UpgradeAlliesButton on most tabs, or an
 * UpgradeItemObj on the Item tab. It then raises the new item and calls updateInfo, which copies
 * the item's stats, price and labels into the panel's widgets. moveLeft and moveRight shift
 * springtowards by one cell width and replay the spring, and the get methods forward presses to
 * whichever item is current.
 */
using UnityEngine;

public class UpgradeUICenterController : UpgradeUICenter
{
	[SerializeField]
	private UISprite HPIcon;

	[SerializeField]
	private UILabel HPText;

	[SerializeField]
	private UISprite atkIcon;

	[SerializeField]
	private UILabel atkText;

	[SerializeField]
	private UILabel unlockedMsg;

	[SerializeField]
	protected UILabel buyAmountLabel;

	[SerializeField]
	protected UILabel buttonLabel;

	[SerializeField]
	protected UILabel levelLabel;

	[SerializeField]
	protected UISprite buyUnitSprite;

	[SerializeField]
	protected UILabel upgradeTitle;

	[SerializeField]
	private UpgradePanel upgradePanel;

	[SerializeField]
	private UIGrid uiGrid;

	/// <summary>
	/// After GetCurrentItem, at most one of these two fields is non-null, depending on whether the
	/// Item tab is open.
	/// </summary>
	private UpgradeAlliesButton currentItem;

	private UpgradeItemObj currentItemObj;

	/// <summary>
	/// updateInfo sets this to true when an ally button has a non-null UnlockText. It is set to
	/// false for other ally buttons and for item objects.
	/// </summary>
	private bool isLocked;

	public bool IsLocked
	{
		get
		{
			return this.isLocked;
		}
		set
		{
			this.isLocked = value;
		}
	}

	/// <summary>
	/// This snaps the same way as the base class, then moves the highlight to the item now
	/// centered.
	/// </summary>
	public override void Recenter()
	{
		base.Recenter();
		this.GetCurrentItem();
	}

	public override void Recenter(Transform tf)
	{
		base.Recenter(tf);
		this.GetCurrentItem();
	}

	private void GetCurrentItem()
	{
		// The previously highlighted item returns to its resting look: scale 0.9, y 0 and a grey
		// tint, which also applies to its skeleton. Any exception from tinting the skeleton is
		// ignored.
		if (this.currentItem != null)
		{
			this.currentItem.transform.parent.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
			this.currentItem.transform.parent.transform.localPosition = new Vector3(this.currentItem.transform.parent.transform.localPosition.x, 0f, 0f);
			this.currentItem.upgradeIcon.color = new Color(0.5f, 0.5f, 0.5f, 1f);
			if (this.currentItem.iconBg != null)
			{
				this.currentItem.iconBg.color = new Color(0.5f, 0.5f, 0.5f, 1f);
			}
			if (this.currentItem.Character != null)
			{
				try
				{
					this.currentItem.Character.CharAnimation.skeleton.R = Color.gray.r;
					this.currentItem.Character.CharAnimation.skeleton.G = Color.gray.g;
					this.currentItem.Character.CharAnimation.skeleton.B = Color.gray.b;
				}
				catch
				{
				}
			}
		}
		if (this.currentItemObj != null)
		{
			this.currentItemObj.transform.parent.transform.localScale = new Vector3(0.9f, 0.9f, 1f);
			this.currentItemObj.transform.parent.transform.localPosition = new Vector3(this.currentItemObj.transform.parent.transform.localPosition.x, 0f, 0f);
			this.currentItemObj.upgradeIcon.color = new Color(0.5f, 0.5f, 0.5f, 1f);
			this.currentItemObj.iconBg.color = new Color(0.5f, 0.5f, 0.5f, 1f);
		}
		this.currentItem = null;
		this.currentItemObj = null;
		// Any exception in this block is swallowed, for example when nothing is centered and
		// centeredObject is null. The field keeps whatever value it had reached, so updateInfo may
		// find no current item.
		if (this.upgradePanel.currentTab != UpgradeTab.Item)
		{
			try
			{
				this.currentItem = this.centeredObject.GetComponentInChildren<UpgradeAlliesButton>();
				this.currentItem.upgradeIcon.color = new Color(1f, 1f, 1f, 1f);
				if (this.currentItem.iconBg != null)
				{
					this.currentItem.iconBg.color = new Color(1f, 1f, 1f, 1f);
				}
				// The new item tweens over 0.2 seconds to y 30 and scale 1.05, the reverse of the
				// reset above.
				TweenPosition.Begin(this.currentItem.transform.parent.gameObject, 0.2f, new Vector3(this.currentItem.transform.parent.transform.localPosition.x, 30f, 0f));
				TweenScale.Begin(this.currentItem.transform.parent.gameObject, 0.2f, new Vector3(1.05f, 1.05f, 1f));
				if (this.currentItem.Character != null)
				{
					this.currentItem.Character.CharAnimation.skeleton.R = Color.white.r;
					this.currentItem.Character.CharAnimation.skeleton.G = Color.white.g;
					this.currentItem.Character.CharAnimation.skeleton.B = Color.white.b;
				}
				if (this.currentItem.upgradeIcon != null && this.currentItem.iconBg != null)
				{
					this.currentItem.upgradeIcon.color = new Color(1f, 1f, 1f, 1f);
					this.currentItem.iconBg.color = new Color(1f, 1f, 1f, 1f);
				}
			}
			catch
			{
			}
		}
		if (this.upgradePanel.currentTab == UpgradeTab.Item)
		{
			try
			{
				this.currentItemObj = this.centeredObject.GetComponentInChildren<UpgradeItemObj>();
				this.currentItemObj.upgradeIcon.color = new Color(1f, 1f, 1f, 1f);
				this.currentItemObj.iconBg.color = new Color(1f, 1f, 1f, 1f);
				TweenPosition.Begin(this.currentItemObj.transform.parent.gameObject, 0.2f, new Vector3(this.currentItemObj.transform.parent.transform.localPosition.x, 30f, 0f));
				TweenScale.Begin(this.currentItemObj.transform.parent.gameObject, 0.2f, new Vector3(1.05f, 1.05f, 1f));
				if (this.currentItemObj.upgradeIcon != null && this.currentItemObj.iconBg != null)
				{
					this.currentItemObj.upgradeIcon.color = new Color(1f, 1f, 1f, 1f);
					this.currentItemObj.iconBg.color = new Color(1f, 1f, 1f, 1f);
				}
			}
			catch
			{
			}
		}
		this.updateInfo();
	}

	/// <summary>
	/// Forwards the action press to the current ally button, or else to the current item object. It
	/// does nothing if neither is set.
	/// </summary>
	public void getUpgradeData()
	{
		if (this.currentItem != null)
		{
			this.currentItem.OnClick();
		}
		else if (this.currentItemObj != null)
		{
			this.currentItemObj.OnClick();
		}
	}

	/// <summary>
	/// Works like getUpgradeData, but for the icon press.
	/// </summary>
	public void getItemInfo()
	{
		if (this.currentItem != null)
		{
			this.currentItem.OnClickIcon();
		}
		else if (this.currentItemObj != null)
		{
			this.currentItemObj.OnClickIcon();
		}
	}

	public void updateInfo()
	{
		if (this.currentItem != null)
		{
			this.isLocked = false;
			this.HPIcon.enabled = this.currentItem.HealthEnable;
			this.HPText.enabled = this.currentItem.HealthEnable;
			this.HPText.text = this.currentItem.HealthText;
			this.atkIcon.enabled = this.currentItem.AtkEnable;
			this.atkIcon.spriteName = this.currentItem.AtkIconName;
			this.atkText.enabled = this.currentItem.AtkEnable;
			this.atkText.text = this.currentItem.AtkText;
			// When one stat group is hidden, the other moves to the center. With both shown, they
			// sit at x -205 and -25.
			if (!this.HPIcon.enabled)
			{
				this.atkIcon.transform.parent.localPosition = Vector3.zero;
			}
			else
			{
				this.atkIcon.transform.parent.localPosition = new Vector3(-25f, 0f, 0f);
			}
			if (!this.atkIcon.enabled)
			{
				this.HPIcon.transform.parent.localPosition = Vector3.zero;
			}
			else
			{
				this.HPIcon.transform.parent.localPosition = new Vector3(-205f, 0f, 0f);
			}
			this.buyAmountLabel.text = this.currentItem.BuyAmountLabel;
			// Red marks a price the player cannot pay. At max level or while locked, the amount
			// stays green even without enough cash.
			if (this.currentItem.NotEnoughCash && !this.currentItem.IsMaxLevel && !this.currentItem.IsLocked)
			{
				this.buyAmountLabel.color = Color.red;
			}
			else
			{
				this.buyAmountLabel.color = new Color(0.16078432f, 0.8901961f, 0.15294118f, 1f);
			}
			this.buttonLabel.text = this.currentItem.ButtonLabel;
			this.levelLabel.text = this.currentItem.LevelLabel;
			// A single space counts as the empty value for these labels. It hides the level label,
			// and a blank button label centers the amount and hides the currency sprite and the
			// button text.
			this.levelLabel.enabled = this.levelLabel.text != " ";
			this.upgradeTitle.text = this.currentItem.UpgradeTitle;
			this.unlockedMsg.text = this.currentItem.UnlockText;
			this.unlockedMsg.enabled = this.currentItem.IsLocked;
			if (this.buttonLabel.text == " ")
			{
				this.buyAmountLabel.pivot = UIWidget.Pivot.Center;
				this.buyAmountLabel.transform.localPosition = new Vector3(0f, 10f, 0f);
				this.buyUnitSprite.enabled = false;
				this.buttonLabel.enabled = false;
			}
			else
			{
				this.buyAmountLabel.pivot = UIWidget.Pivot.Right;
				this.buyAmountLabel.transform.localPosition = new Vector3(88f, -12f, -1f);
				this.buyUnitSprite.enabled = true;
				this.buttonLabel.enabled = true;
			}
			// The grid index comes from the spring target at 100 units per step. For example,
			// springtowards.x of -300 gives |-3| = 3.
			this.upgradePanel.CurrentGrid = (int)Mathf.Abs(this.springtowards.x / 100f);
			// The title drops to y 20 only when no stat is shown and the unlock message is empty;
			// otherwise it sits at y 53.
			if (!this.HPIcon.enabled && !this.atkIcon.enabled && this.unlockedMsg.text == string.Empty)
			{
				this.upgradeTitle.transform.parent.localPosition = new Vector3(0f, 20f, 0f);
			}
			else
			{
				this.upgradeTitle.transform.parent.localPosition = new Vector3(0f, 53f, 0f);
			}
			// isLocked follows whether UnlockText is non-null, while the message's visibility
			// above follows the button's own IsLocked.
			if (this.currentItem.UnlockText != null)
			{
				this.isLocked = true;
			}
		}
		else if (this.currentItemObj != null)
		{
			this.isLocked = false;
			this.HPIcon.enabled = false;
			this.HPText.enabled = false;
			this.atkIcon.enabled = false;
			this.atkText.enabled = false;
			this.buyAmountLabel.text = this.currentItemObj.BuyAmountLabel;
			this.levelLabel.enabled = false;
			this.buttonLabel.text = this.currentItemObj.ButtonLabel;
			this.upgradeTitle.text = this.currentItemObj.UpgradeTitle;
			this.unlockedMsg.enabled = true;
			// The quantity text always starts with "x ", so it is never empty, and the check below
			// always places the title at y 53.
			this.unlockedMsg.text = "x " + this.currentItemObj.Qty;
			if (!this.HPIcon.enabled && !this.atkIcon.enabled && this.unlockedMsg.text == string.Empty)
			{
				this.upgradeTitle.transform.parent.localPosition = new Vector3(0f, 20f, 0f);
			}
			else
			{
				this.upgradeTitle.transform.parent.localPosition = new Vector3(0f, 53f, 0f);
			}
			if (this.currentItemObj.NotEnoughCash && !this.currentItemObj.IsMaxLevel && !this.currentItemObj.IsLocked)
			{
				this.buyAmountLabel.color = Color.red;
			}
			else
			{
				this.buyAmountLabel.color = new Color(0.16078432f, 0.8901961f, 0.15294118f, 1f);
			}
			if (this.buttonLabel.text == " ")
			{
				this.buyAmountLabel.pivot = UIWidget.Pivot.Center;
				this.buyAmountLabel.transform.localPosition = new Vector3(10f, 10f, 0f);
				this.buyUnitSprite.enabled = false;
			}
			else
			{
				this.buyAmountLabel.pivot = UIWidget.Pivot.Right;
				this.buyAmountLabel.transform.localPosition = new Vector3(88f, -12f, -1f);
				this.buyUnitSprite.enabled = true;
			}
			this.upgradePanel.CurrentGrid = (int)Mathf.Abs(this.springtowards.x / 100f);
		}
	}

	/// <summary>
	/// Shifts the target one cell to the right and derives the index from it. With cellWidth 100,
	/// springtowards.x of -300 becomes -200, giving CurrentGrid 2.
	/// </summary>
	public void moveLeft()
	{
		this.springtowards.x += this.uiGrid.cellWidth;
		this.upgradePanel.CurrentGrid = (int)Mathf.Abs(this.springtowards.x / this.uiGrid.cellWidth);
		Debug.Log("currentGrid: " + this.upgradePanel.CurrentGrid);
		this.moveSpringPanel();
	}

	/// <summary>
	/// Mirror of moveLeft: with cellWidth 100, -300 becomes -400, giving CurrentGrid 4.
	/// </summary>
	public void moveRight()
	{
		this.springtowards.x -= this.uiGrid.cellWidth;
		this.upgradePanel.CurrentGrid = (int)Mathf.Abs(this.springtowards.x / this.uiGrid.cellWidth);
		Debug.Log("currentGrid: " + this.upgradePanel.CurrentGrid);
		this.moveSpringPanel();
	}

	/// <summary>
	/// Recentering after a spring snaps to the nearest child and refreshes the highlight and the
	/// info panel.
	/// </summary>
	public void OnFinishSpringMove()
	{
		this.Recenter();
	}
}
