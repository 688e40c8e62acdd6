/*
 * Fills a scrolling NGUI table with SelectTableCell instances for the current selection tab and
 * applies bulk focus and lock changes to them. AddCells clears the old cells, picks a prefab and
 * config by tab, creates one cell per definition with its list index as cellId, and lays the table
 * out again. Cell clicks go through HandlerCellClicked, which forwards to the caller's delegate
 * and then recenters the table on the clicked cell. cellList is created in Start, so the other
 * methods expect Start to have run.
 */
using UnityEngine;
using System.Collections.Generic;

public class SelectTableController : MonoBehaviour {
  public SelectTableCell.ClickCellHandler clickHandler;
  [SerializeField] UIScrollView itemDragPanel;

  [SerializeField] UIButtonEventDispatcher leftArrowButton;
  [SerializeField] UIButtonEventDispatcher rightArrowButton;

  [SerializeField] UITable itemTable;


  [SerializeField] GameObject heroCellPrefab;
  [SerializeField] GameObject allyCellPrefab;
  [SerializeField] GameObject skillCellPrefab;
  [SerializeField] GameObject itemCellPrefab;
  private GameObject targetCellPrefab;

  /// <summary>
  /// Holds the cells in the order of the definitions given to AddCells; each cell's cellId is its
  /// index here.
  /// </summary>
  public List<SelectTableCell> cellList;

  public List<int> cellQtyList;

  private Transform itemTableTrans;

  void Start()
  {
    cellList = new List<SelectTableCell>();
    itemTableTrans = itemTable.transform;
  }

  /// <summary>
  /// Handlers are added on every enable and removed in OnDisable, so each arrow click is handled
  /// once.
  /// </summary>
  public void OnEnable() {
    if (leftArrowButton != null)
    {
      leftArrowButton.ClickHandler += HandleLeftClicked;
    }

    if (rightArrowButton != null)
    {
      rightArrowButton.ClickHandler += HandleRightClicked;
    }
  }

  public void OnDisable() {
    if (leftArrowButton != null)
    {
      leftArrowButton.ClickHandler -= HandleLeftClicked;
    }

    if (rightArrowButton != null)
    {
      rightArrowButton.ClickHandler -= HandleRightClicked;
    }
  }
  
  public void AddCells(SelectionTab currentTab, 
                       List<Definition> defList, 
                       SelectTableCell.ClickCellHandler clickDelegate)
  {   
    clickHandler = clickDelegate;
          
    // Old cells are removed before the tab is checked, so an unsupported tab leaves the table
    // empty.
    RemoveAllCells();

    // Every handled case sets config again, so this value is only a default.
    Configuration config = ConfigGroup.ArmyUnitConfig;

    switch (currentTab)
    {
    case SelectionTab.Hero:
      itemTable.padding = new Vector2(5, 5);
      targetCellPrefab = heroCellPrefab;
      config = ConfigGroup.ArmyUnitConfig;
      break;
    case SelectionTab.Skill:
      itemTable.padding = new Vector2(5, 5);
      targetCellPrefab = skillCellPrefab;
      config = ConfigGroup.SpConfig;
      break;
    case SelectionTab.Ally:
      itemTable.padding = new Vector2(5, 5);
      targetCellPrefab = allyCellPrefab;
      config = ConfigGroup.ArmyUnitConfig;
      break;
    // The three item-like tabs share the item prefab and ItemConfig.
    case SelectionTab.Item:
    case SelectionTab.PVPItem:
    case SelectionTab.Ship:
      itemTable.padding = new Vector2(5, 5);
      targetCellPrefab = itemCellPrefab;
      config = ConfigGroup.ItemConfig;
      break;
    default:
      return;
    }

    // add cells
    for (int i = 0; i < defList.Count; ++i) {

      GameObject cellObj
        = (GameObject)Instantiate(targetCellPrefab);

      Transform cellObjTrans = cellObj.gameObject.transform;
      cellObjTrans.parent = itemTableTrans;
      cellObjTrans.localScale = Vector3.one;
      cellObjTrans.localPosition = Vector3.zero;

      SelectTableCell cell = cellObj.GetComponentInChildren<SelectTableCell>();
      // The cell gets this controller's handler rather than clickDelegate, so recentring runs
      // after the caller's delegate.
      cell.SetupCell(config, defList[i], i, HandlerCellClicked);

      cellList.Add(cell);
    }

    // Reposition lays the cells out now, and repositionNow flags another layout pass on a later
    // update.
    itemTable.Reposition();
    itemTable.repositionNow = true;
  }

  public void RemoveAllCells()
  {
    foreach (var cell in cellList)
    {
      // Destroy takes effect at the end of the frame, while the list is cleared at once.
      Destroy(cell.gameObject);
    }

    cellList.Clear();
  }

  public SelectTableCell FindCellWithDef(Definition def)
  {
    foreach (var cell in cellList)
    {
      // Returns the first cell holding this definition, or null when none does.
      if (cell.Def == def)
      {
        return cell;
      }
    }

    return null;
  }

  public void UnFocusAllCells()
  {
    foreach (var cell in cellList)
    {
      cell.FocusCell(false);
      // Clearing selectInSlot lets a later UnlockAllUnselectedCells unlock these cells again.
      cell.selectInSlot = false;
    }
  }

  public void LockAllCells()
  {
    foreach (var cell in cellList)
    {
      cell.LockCell(true);
    }
  }

  public void UnlockAllUnselectedCells()
  {
    foreach (var cell in cellList)
    {
      // LockCell(false) itself skips cells that are selected or have zero quantity, which is how
      // only unselected cells unlock.
      cell.LockCell(false);
    }
  }

  private void HandlerCellClicked (SelectTableCell sender)
  {
    if (clickHandler != null)
    {
      clickHandler(sender);
    }

    SelectUICenterController centerCont
      = itemTable.GetComponent<SelectUICenterController>();
    centerCont.Recenter(sender.transform);
  }

  private void HandleLeftClicked(GameObject sender)
  {
    // Shifts the scroll view by 0.1 on x: positive for the left arrow, negative for the right.
    itemDragPanel.MoveAbsolute(new Vector3(0.1f, 0f, 0f));
  }

  private void HandleRightClicked(GameObject sender)
  {
    itemDragPanel.MoveAbsolute(new Vector3(-0.1f, 0f, 0f));
  }
}
