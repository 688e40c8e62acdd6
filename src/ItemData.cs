/*
 * Inventory item record: ItemData adds a key, quantity and level to BaseData and converts to an
 * ItemStoreObject that nests the base fields' BaseStoreObject beside its own values. Parsing
 * writes key, quantity and level straight to the fields, bypassing the setters and the quantity
 * cap.
 */
using UnityEngine;

public class ItemStoreObject{
	BaseStoreObject baseStoreObject;
	string key;
	int qty;
	int level;

	public ItemStoreObject(){}

	public BaseStoreObject BaseStoreObject{
		get{return baseStoreObject;}
		set{baseStoreObject = value;}
	}
	
	public string Key{
		get{return key;}
		set{key = value;}
	}
	
	public int Qty{
		get{return qty;}
		set{qty = value;}
	}
	
	public int Level{
		get{return level;}
		set{level = value;}
	}
}

public class ItemData : BaseData {
	string key;
	int qty;
	int level;

	public ItemData(){ NeedSave = true; level = 1;}

	public ItemData(string key, int qty) : this(){
		this.key = key; this.qty = qty;
	}

	public ItemData(string key, int qty, int level) : this(key, qty){this.level = level;}

	/// <summary>
	/// Skips the parameterless constructor, so level comes only from the store object, not the
	/// default of 1.
	/// </summary>
	public ItemData(ItemStoreObject readObject){
		ParseStoreObject(readObject);
	}

	public override string Key{ 
		get{return key;}
		set{
			if(key != value)
				NeedSave = true;
			key = value;
		}
	}

	public int Qty{
		get{return qty;}
		set{
			// Quantity is capped at 99; setting 150 stores 99 and marks dirty only if the current
			// value was not already 99.
			if(qty != Mathf.Min(value, 99))
				NeedSave = true;
			qty = Mathf.Min(value, 99);
		}
	}

	public int Level{
		get{return level;}
		set{
			if(level != value)
				NeedSave = true;
			level = value;
		}
	}

	public ItemStoreObject CreateStoreObject(){
		var baseObject = base.CreateStoreObject();
		return new ItemStoreObject(){
			BaseStoreObject = baseObject,
			Key = key,
			Qty = qty,
			Level = level
		};
	}

	public void ParseStoreObject(ItemStoreObject readObject){
		base.ParseStoreObject(readObject.BaseStoreObject);
		var temp = readObject;
		key = temp.Key;
		qty = temp.Qty;
		level = temp.Level;
	}
}
