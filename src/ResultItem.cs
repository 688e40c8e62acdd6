/*
 * Holds the icon, quantity label and rank base sprites of one result entry so other code can reach
 * them; only the label has no setter.
 */
using UnityEngine;


public class ResultItem : MonoBehaviour {
	
	[SerializeField] private UISprite itemIcon;
	[SerializeField] private UILabel qtyLabel;
	[SerializeField] private UISprite rankBase;


	public UISprite ItemIcon {
		get { return itemIcon; }
		set { itemIcon = value; }
	}

	public UILabel QtyLabel {
		get { return qtyLabel; }
	}
		
	public UISprite RankBase {
		get { return rankBase; }
		set { rankBase = value; }
	}
}
