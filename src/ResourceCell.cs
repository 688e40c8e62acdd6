/*
 * List cell for picking how much of one resource item to use. SetupCell binds it to an item
 * definition and the held quantity, the scroll bar picks a quantity from 0 to that amount, and the
 * select button hands the cell to onFinishSelect.
 */
using UnityEngine;
using Parse;
using System.Security.Cryptography;
public class ResourceCell : BasicButton {
	public delegate void OnClickSelectButton(ResourceCell resourceCell);
	public delegate void OnQtyChange(ResourceCell resourceCell, float value);
	
	
	[SerializeField]
	private UILabel lblQty;
	public UILabel LblQty {
		get { return lblQty; }
	}
	[SerializeField]
	private UILabel lblRank;
	
	[SerializeField]
	private ResViewScrollBar qtyScrollBar;
	public ResViewScrollBar QtyScrollBar {
		get { return qtyScrollBar; }
		set { qtyScrollBar = value; }
	}
	[SerializeField]
	private GameObject btnSelectButton;
	public OnQtyChange onQtyChange;
	public OnClickSelectButton onFinishSelect;
	
	/// <summary>
	/// Chosen quantity, set by the scroll bar or directly by a caller.
	/// </summary>
	private int cacheQty;
	public int CacheQty {
		get {return cacheQty;}
		set {cacheQty = value;}
	}
	private int maxQty;
	
	public int MaxQty {
		get { return maxQty; }
	}

	private Definition def;
	public Definition Def {
		get { return def; }
		set { def = value; }
	}
	/// <summary>
	/// Resets the chosen quantity to 0 and gives the bar maxQty+1 steps, one per whole unit: 4 held
	/// gives steps at 0, 0.25, 0.5, 0.75 and 1.
	/// </summary>
	public void SetupCell(ItemData data) {
		Localization localizeText = Localization.instance;

		Definition itemDef = ConfigGroup.ItemConfig.GetDefinitionByInternalKey(data.Key);
		def = itemDef;
		Icon.spriteName = itemDef.GetAttributeValue("icon");
		Label.text = localizeText.Get(itemDef.GetAttributeValue("name"));
		lblRank.text = ((Definition)itemDef.ChildObjectMap["RankValue"]).GetAttributeValue("display");

		cacheQty = 0;
		maxQty = data.Qty;
		lblQty.text = cacheQty.ToString() + "/" + maxQty.ToString();
		qtyScrollBar.value = 0.0f;
		qtyScrollBar.numberOfSteps = maxQty+1;
		
		EventDelegate.Add(qtyScrollBar.onChange, SelectScrollBarValueChange);
		
		ClickObjectEventListener button = ClickObjectEventListener.Get<UISprite>(btnSelectButton);
		button.onClick = OnClickSelect;
	}
	
	public void SelectScrollBarValueChange() {
		// Truncates toward zero: 4 × 0.75 gives 3, and 4 × 0.6 gives 2.
		cacheQty = (int)(maxQty*UIProgressBar.current.value);
		lblQty.text = cacheQty.ToString() + "/" + maxQty.ToString();
		
		if (onQtyChange != null) {
			onQtyChange(this, UIProgressBar.current.value);
		}
	}
	
	public void OnClickSelect(Component go) {
		if (onFinishSelect != null) {
			onFinishSelect(this);
		}
	}
}
