/*
 * Reports which SelectTableCell loses the center and which gains it each time the view recenters.
 * Both Recenter overloads read the cell on the currently centered object, let the base class
 * choose a new centered object, then read the cell again and compare the two.
 * handleBeforeCenterCell receives the old cell only when one existed and it differs from the new
 * one. handleCenterCell receives the new cell whenever it differs from the old one. If the base
 * call leaves nothing centered, neither handler runs.
 */
using System;
using UnityEngine;

public class SelectUICenterController : UpgradeUICenter {
  public delegate void CenterCellHandler(SelectTableCell cell);

  public delegate void BeforeCenterCellHandler(SelectTableCell beforecell);

  public SelectUICenterController.BeforeCenterCellHandler handleBeforeCenterCell;
  public SelectUICenterController.CenterCellHandler handleCenterCell;

  public override void Recenter() {
    // The old cell has to be read before the base call, because centeredObject is read again
    // afterwards to find the new cell.
    SelectTableCell selectTableCell = (SelectTableCell) null;
    if ((UnityEngine.Object) this.centeredObject != (UnityEngine.Object) null)
      selectTableCell = this.centeredObject.gameObject.GetComponent<SelectTableCell>();
    base.Recenter();
    if (!((UnityEngine.Object) this.centeredObject != (UnityEngine.Object) null))
      return;
    SelectTableCell component = this.centeredObject.gameObject.GetComponent<SelectTableCell>();
    if ((UnityEngine.Object) selectTableCell != (UnityEngine.Object) null && (UnityEngine.Object) selectTableCell != (UnityEngine.Object) component && this.handleBeforeCenterCell != null)
      this.handleBeforeCenterCell(selectTableCell);
    // A null previous cell also counts as different, so the first centering still reports the new
    // cell.
    if ((UnityEngine.Object) selectTableCell == (UnityEngine.Object) component || this.handleCenterCell == null)
      return;
    this.handleCenterCell(component);
  }

  /// <summary>
  /// Same compare-and-notify sequence as Recenter(), but it lets the base overload center on tf.
  /// </summary>
  public override void Recenter(Transform tf) {
    SelectTableCell selectTableCell = (SelectTableCell) null;
    if ((UnityEngine.Object) this.centeredObject != (UnityEngine.Object) null)
      selectTableCell = this.centeredObject.gameObject.GetComponent<SelectTableCell>();
    base.Recenter(tf);
    if (!((UnityEngine.Object) this.centeredObject != (UnityEngine.Object) null))
      return;
    SelectTableCell component = this.centeredObject.gameObject.GetComponent<SelectTableCell>();
    if ((UnityEngine.Object) selectTableCell != (UnityEngine.Object) null && (UnityEngine.Object) selectTableCell != (UnityEngine.Object) component && this.handleBeforeCenterCell != null)
      this.handleBeforeCenterCell(selectTableCell);
    if ((UnityEngine.Object) selectTableCell == (UnityEngine.Object) component || this.handleCenterCell == null)
      return;
    this.handleCenterCell(component);
  }

  /// <summary>
  /// Adds no notification of its own; any handler calls depend on what the base RecenterClick does.
  /// </summary>
  public override void RecenterClick(Transform tf) { 
      base.RecenterClick(tf); 
  }
}
