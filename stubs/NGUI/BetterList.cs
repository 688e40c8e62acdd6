// Stand-in for NGUI's BetterList<T>: the growable list that widget geometry is filled into.
using System;
using System.Collections.Generic;

public class BetterList<T>
{
	List<T> mList = new List<T>();

	public void Add (T item) { mList.Add(item); }
}
