/*
 * Keeps four inspector-assigned unit object arrays in an indexable list, with methods to read,
 * replace or append arrays by index, next to the same click-event groups that UIEventCollecter
 * holds. Awake adds unitList1 to unitList4 in order and records the count in numOfList.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Obsolete("Use UIEventCollecter")]
public class UIUnitCollecter : MonoBehaviour 
{
	[SerializeField]
	private int numOfList;
	[SerializeField]
	private GameObject[] unitList1;
	[SerializeField]
	private GameObject[] unitList2;
	[SerializeField]
	private GameObject[] unitList3;
	[SerializeField]
	private GameObject[] unitList4;
	
	[SerializeField]
	private ClickEventCollection[] clickEventCollection;
	
	private List<ClickEventCollection> clickEventList;

	public List<GameObject[]> unitListArray = new List<GameObject[]>();
	
	public List<ClickEventCollection> ClickEventList
	{ 
		get 
		{  
			// Each get rebuilds the list from the serialized array, so a list assigned through the
			// setter and changes made to a returned list are not seen by later gets.
			clickEventList= new List<ClickEventCollection>(clickEventCollection);
			return clickEventList;		
		}
		set { clickEventList = value; }	
	}	
	
	public void Awake()
	{
		unitListArray.Add(unitList1);
		unitListArray.Add(unitList2);
		unitListArray.Add(unitList3);
		unitListArray.Add(unitList4);
		
		numOfList = unitListArray.Count;
		
		clickEventList= new List<ClickEventCollection>(clickEventCollection);
	}
	
    [Obsolete("Use ClickEventList[index] ")]
	public GameObject[] GetUnitList(int index)
	{
		if(unitListArray.Count>index)
			return unitListArray[index];
		else
			return null ;
	}
	
    [Obsolete("Use ClickEventList[index] ")]
	public int SetUnitList(int index,GameObject[] unitList)
	{
		// An index at or past the count appends instead, so the returned index can differ from the
		// one passed: with four lists, index 9 returns 4.
		if(unitListArray.Count > index)
		{
			unitListArray[index] = unitList;
			return index;
		}
		else
		{
			return AddUnitList(unitList) ;
		}
	}
	
    [Obsolete("Use ClickEventList.Add ")]
	public int AddUnitList(GameObject[] unitList)
	{
		unitListArray.Add(unitList);
		return unitListArray.Count - 1 ;
	}
}
