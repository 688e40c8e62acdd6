// Stand-in for NGUI's BetterList<T>: the growable list that widget geometry is filled into.
using System;
using System.Collections.Generic;

public class BetterList<T>
{
	List<T> mList = new List<T>();

	public int size { get { return mList.Count; } }

	public T this[int i]
	{
		get { return mList[i]; }
		set { mList[i] = value; }
	}

	public void Add (T item) { mList.Add(item); }
}
