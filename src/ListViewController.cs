/*
 * Clones a cell prefab into a UIGrid and hands each clone to an optional callback. Clones are
 * parented to widgetContainer with unit scale and zero local position, so the grid's reposition
 * places them.
 */
using UnityEngine;
using System.Collections.Generic;

public class ListViewController : MonoBehaviour
{
	[SerializeField]
	public UIGrid widgetContainer;
	public delegate void CellSetupDelegate(int index, Component cell);
	public CellSetupDelegate onCellSetup;
	
	/// <summary>
	/// Makes a single clone without running onCellSetup or requesting a grid reposition.
	/// </summary>
	public Transform CreateCell(GameObject cloneTarget)
	{
		var newGameObject = (GameObject)Instantiate(cloneTarget);
		var newGameObjectTransform = newGameObject.gameObject.transform;
		newGameObjectTransform.parent = widgetContainer.transform;
		newGameObjectTransform.localScale = Vector3.one;
		newGameObjectTransform.localPosition = Vector3.zero;
		return newGameObjectTransform;
	}
	
	public virtual List<T> SetupListView<T>(GameObject cloneTarget, int count)
		where T : Component
	{
		// Each clone's first T from GetComponentInChildren goes to onCellSetup with its index,
		// then into the result in creation order; a count of zero or less returns an empty list.
		var cellList = new List<T>();
		for (var i=0; i<count; ++i)
		{
			var newGameObject = (GameObject)Instantiate(cloneTarget);
			var newGameObjectTransform = newGameObject.gameObject.transform;
			newGameObjectTransform.parent = widgetContainer.transform;
			newGameObjectTransform.localScale = Vector3.one;
			newGameObjectTransform.localPosition = Vector3.zero;
			var newGameObjectComponent = newGameObject.GetComponentInChildren<T>();
			if (onCellSetup != null)
				onCellSetup.Invoke(i, newGameObjectComponent);
			cellList.Add(newGameObjectComponent);
		}
		// Asks the grid to lay out the new children once, after every clone is added.
		widgetContainer.repositionNow = true;
		return cellList;
	}
}
