/*
 * Holds inspector-assigned groups of click-target objects and exposes them as a list. Awake copies
 * the serialized array into the list; the getter does the same lazily if it is read before Awake,
 * and the setter replaces the list.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ClickEventCollection
{	
	public GameObject[] ClickEventObject;
}


public class UIEventCollecter : MonoBehaviour 
{
	[SerializeField]
	private ClickEventCollection[] clickEventCollection;
	
	private List<ClickEventCollection> clickEventList;
	public List<ClickEventCollection> ClickEventList
	{ 
		get 
		{  
			if(clickEventList ==null)
				clickEventList = new List<ClickEventCollection>(clickEventCollection);
			return clickEventList;		
		}
		set { clickEventList = value; }	
	}	
	
	private PlayMakerFSM UIControlFsm;
	
	public void Awake()
	{
		clickEventList= new List<ClickEventCollection>(clickEventCollection);
	}
}
