// Stand-in for NGUI's UIGrid: lays its active children out in a row of fixed-width cells.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellWidth = 200f;
	public bool repositionNow = false;

	void Start () { Reposition(); }

	void Update ()
	{
		if (repositionNow) Reposition();
	}

	/// <summary>
	/// Places the children side by side, cellWidth apart, from the grid's origin (NGUI's default
	/// arrangement: horizontal, no line limit); each keeps its z.
	/// </summary>
	public void Reposition ()
	{
		repositionNow = false;
		int x = 0;
		foreach (Transform t in NGUITools.ChildrenToLayOut(transform))
		{
			t.localPosition = new Vector3(cellWidth * x++, 0f, t.localPosition.z);
		}
	}
}
