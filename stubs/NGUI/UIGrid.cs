// Stand-in for NGUI's UIGrid: lays its active children out in fixed-size cells, in rows or columns.
using System.Collections.Generic;
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	// Cells per row (Horizontal) or per column (Vertical); 0 means no limit.
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	// Sorted children go by name (ordinal); otherwise in child order.
	public bool sorted = false;
	public bool hideInactive = true;
	public bool repositionNow = false;

	void Start () { Reposition(); }

	void Update ()
	{
		if (repositionNow) Reposition();
	}

	/// <summary>
	/// Places child i at cell (x, y): x advances along the arrangement and wraps after maxPerLine;
	/// the first cell is at the grid's origin, rows go down.
	/// </summary>
	public void Reposition ()
	{
		repositionNow = false;
		List<Transform> list = NGUITools.ChildrenToLayOut(transform, hideInactive, sorted);

		int x = 0;
		int y = 0;
		foreach (Transform t in list)
		{
			float z = t.localPosition.z;
			t.localPosition = (arrangement == Arrangement.Horizontal) ?
				new Vector3(cellWidth * x, -cellHeight * y, z) :
				new Vector3(cellWidth * y, -cellHeight * x, z);
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}
