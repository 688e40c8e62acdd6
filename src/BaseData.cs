/*
 * Base for saved game records: holds slot and selection IDs and an acquisition time in DateTime
 * ticks, flags itself dirty when a setter changes a value, and copies these fields into and out of
 * a BaseStoreObject.
 */
using UnityEngine;

public class BaseData {
	int slotID;
	bool needSave;
	long acquireTime;
	int selectID = -1;

	public BaseData(){
		needSave = true;
		acquireTime = System.DateTime.Now.Ticks;
	}

	public long AcquireTime{
		get{return acquireTime;}
	}

	public virtual string Key{ get; set; }
	
	public int SlotID{
		get{return slotID;}
		set{
			if(slotID != value)
				needSave = true;

			slotID = value;
		}
	}
	
	public int SelectID{
		get{return selectID;}
		set{
			if(selectID != value)
				needSave = true;
			
			selectID = value;
		}
	}
	
	public bool NeedSave{
		get{return needSave;}
		set{needSave = value;}
	}

	public virtual BaseStoreObject CreateStoreObject(){
		return new BaseStoreObject(){SlotID = slotID, SelectID = selectID, AcquireTime = acquireTime};
	}

	/// <summary>
	/// Slot and selection go through the setters, so a loaded value that differs from the current
	/// one sets NeedSave.
	/// </summary>
	public virtual void ParseStoreObject(BaseStoreObject readObject){
		SelectID = readObject.SelectID;
		SlotID = readObject.SlotID;
		acquireTime = readObject.AcquireTime;
	}
}
