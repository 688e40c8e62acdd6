// Stand-in for NGUI's UITable: lays its active children out in a table whose cells fit the
// children's widget bounds.
using System.Collections.Generic;
using UnityEngine;

public class UITable : MonoBehaviour
{
	// Children per row; 0 puts them all in one row.
	public int columns = 0;
	// Space on each side of a cell.
	public Vector2 padding = Vector2.zero;
	public bool repositionNow = false;

	void Start () { Reposition(); }

	void LateUpdate ()
	{
		if (repositionNow) Reposition();
	}

	/// <summary>
	/// The active children, in child order, fill rows that go down from the table's origin; each
	/// column is as wide as its widest child and each row as tall as its tallest, plus padding on
	/// every side. A child's top-left corner goes to the top-left of its cell.
	/// </summary>
	public void Reposition ()
	{
		repositionNow = false;
		List<Transform> list = NGUITools.ChildrenToLayOut(transform);
		if (list.Count == 0) return;

		int cols = columns > 0 ? columns : list.Count;
		int rows = (list.Count + cols - 1) / cols;
		Rect[] bounds = new Rect[list.Count];
		float[] colWidth = new float[cols];
		float[] rowHeight = new float[rows];
		for (int i = 0; i < list.Count; ++i)
		{
			bounds[i] = Bounds(list[i]);
			colWidth[i % cols] = Mathf.Max(colWidth[i % cols], bounds[i].width);
			rowHeight[i / cols] = Mathf.Max(rowHeight[i / cols], bounds[i].height);
		}

		for (int i = 0; i < list.Count; ++i)
		{
			float left = padding.x;
			for (int c = 0; c < i % cols; ++c) left += colWidth[c] + padding.x * 2f;
			float top = padding.y;
			for (int r = 0; r < i / cols; ++r) top += rowHeight[r] + padding.y * 2f;
			Vector3 pos = list[i].localPosition;
			pos.x = left - bounds[i].xMin;
			pos.y = -top - bounds[i].yMax;
			list[i].localPosition = pos;
		}
	}

	/// <summary>
	/// The rectangle covered by the active widgets in child t, in the table's units (t's offsets
	/// times t's scale). A child without widgets is a point.
	/// </summary>
	static Rect Bounds (Transform t)
	{
		bool any = false;
		float xMin = 0f, yMin = 0f, xMax = 0f, yMax = 0f;
		foreach (UIWidget w in t.GetComponentsInChildren<UIWidget>())
		{
			if (!w.enabled) continue;
			Rect r = w.localRect;
			Vector3[] corners = { new Vector3(r.xMin, r.yMin, 0f), new Vector3(r.xMax, r.yMax, 0f) };
			foreach (Vector3 c in corners)
			{
				Vector3 p = t.InverseTransformPoint(w.transform.TransformPoint(c));
				p = Vector3.Scale(p, t.localScale);
				if (!any)
				{
					xMin = xMax = p.x;
					yMin = yMax = p.y;
					any = true;
				}
				else
				{
					xMin = Mathf.Min(xMin, p.x);
					xMax = Mathf.Max(xMax, p.x);
					yMin = Mathf.Min(yMin, p.y);
					yMax = Mathf.Max(yMax, p.y);
				}
			}
		}
		return Rect.MinMaxRect(xMin, yMin, xMax, yMax);
	}
}
