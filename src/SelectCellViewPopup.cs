using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Popup which displays selections in UITable
/// </summary>
public class SelectCellViewPopup : BasicPopup
{
	#region editor property
	
	/// <summary>
	/// Image to show;
	/// </summary>
	[SerializeField]
	protected UISprite image;
	[SerializeField]
	protected UISprite imageBG;
	[SerializeField]
	protected UILabel imageText;
	[SerializeField]
	protected UISprite banner;
	[SerializeField]
	protected UILabel bannerText;
	[SerializeField]
	protected UITable widgetContainer;
    [SerializeField]
    protected UIScrollView scrollView;
        
			
	#endregion
	
	
	#region Attribute key-value
	#region Attributte Key - UITable related
	
	public const string ATTKEY_POPUP_CELL_RAW = "popupCell";
	public const string ATTKEY_POPUP_CELL_LIST = "popupCellList";
	/// <summary>
	/// The key : Num of column in the UITable
	/// </summary>
	public const string ATTKEY_POPUP_CELL_COLUMN = "popupCellColumn";
	#endregion
	#endregion	
	
	#region property
	
	/// <summary>
	/// OnCellSetup delegate.
	/// </summary>
	public ListViewController.CellSetupDelegate onCellSetup;
	
	/// <summary>
	/// Gets or sets the widget container.
	/// </summary>
	/// <value>
	/// The widget container.
	/// </value>
	public UITable WidgetContainer {
		get {
			return this.widgetContainer;
		}
		set {
			widgetContainer = value;
		}
	}
    public GameObject ConfirmBtn { get { return confirmBtnGO; } }
    public GameObject CloseBtn { get { return closeBtnGO; } }
    #endregion
	#region method
	
	//***/ <inheritdoc />
	public override void SetupUI (Hashtable pAttributeHash)
	{
		base.SetupUI (pAttributeHash);
        // The column count must be a numeric string, otherwise int.Parse throws.
        if (pAttributeHash.ContainsKey(ATTKEY_POPUP_CELL_COLUMN)) {
            widgetContainer.columns = int.Parse((string)pAttributeHash[ATTKEY_POPUP_CELL_COLUMN]);
        }        
	}
    /// <summary>
    /// Adds one cell under the table at the origin; the caller must set the table to reposition.
    /// </summary>
    public Transform CreateCell(GameObject cloneTarget)
    {
        GameObject curCell = (GameObject)Instantiate(cloneTarget);
        Transform cellTransform = curCell.gameObject.transform;
        cellTransform.parent = widgetContainer.transform;
        cellTransform.localScale = Vector3.one;
        cellTransform.localPosition = Vector3.zero;
        return cellTransform;
       
    }        
	/// <summary>
	/// Setups the list view.
	/// </summary>
	/// <returns>
	/// The list view.
	/// </returns>
	/// <param name='count'>
	/// Count.
	/// </param>
	/// <param name='cloneTarget'>
	/// Clone target.
	/// </param>
	/// <typeparam name='T'>The 1st type parameter.</typeparam>
	public virtual List<T> SetupListView<T> (GameObject cloneTarget, int count) where T : Component
	{
		List<T> result = new List<T>();
		
		// Create Grid child
		for (int i = 0; i < count; i++) {
			GameObject curCell = (GameObject)Instantiate(cloneTarget);
			Transform cellTransform = curCell.gameObject.transform;
			cellTransform.parent = widgetContainer.transform;
			cellTransform.localScale = Vector3.one;
			cellTransform.localPosition = Vector3.zero;
			
			T data = curCell.GetComponentInChildren<T>();

            // The setup callback runs before the drag panel is linked, with the cell index and its
            // component.
            if (onCellSetup != null)
            {
                onCellSetup(i, data);
            }
            result.Add(data);
            UIDragPanelContents dragPanel = data.GetComponent<UIDragPanelContents>();
            if (dragPanel != null)
            {
                dragPanel.scrollView = scrollView;
            }
        }
		
        // Cells are all placed at zero above; the table lays them out on its next update.
        widgetContainer.repositionNow = true;
		return result;
	}

	#endregion
} // End of SelectCellViewPopup
