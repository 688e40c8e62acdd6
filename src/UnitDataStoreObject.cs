/*
 * Army unit record: UnitData adds key, summon life, experience and a repair slot with start time
 * to BaseData, and round-trips through UnitStoreObject. Repair state is packed into one RepairInfo
 * string of slot index and start ticks joined by a colon. The exp type comes from the unit's
 * ConfigGroup.ArmyUnitConfig definition and maps experience to level via ExpConfiguration.
 */
using UnityEngine;
using System;

public class UnitStoreObject{
	BaseStoreObject baseStoreObject;
	string key;
	int summonLife;
	int exp;
	string repairInfo;

	public UnitStoreObject(){}

	public BaseStoreObject BaseStoreObject{
		get{return baseStoreObject;}
		set{baseStoreObject = value;}
	}
	
	public string Key{
		get{return key;}
		set{key = value;}
	}
	
	public int SummonLife{
		get{return summonLife;}
		set{summonLife = value;}
	}
	
	public int Exp{
		get{return exp;}
		set{exp = value;}
	}

	public string RepairInfo{
		get{return repairInfo;}
		set{repairInfo = value;}
	}
}

//Should be using timespan, but it is not serializable using atplugin
public class UnitData : BaseData {
	string key;
	int summonLife;
	int exp;
	DateTime repairStartTime;
	int repairSlotIndex;
	int level;
	string expType;

	/// <summary>
	/// -1 and default(DateTime) are the same values parsing uses when no repair info is stored.
	/// </summary>
	public UnitData(){
		SlotID = 0;
		exp = 0;
		level = 1;
		SummonLife = 1;
		repairSlotIndex = -1;
		repairStartTime = default(DateTime);
	}

	public UnitData(string key) : this(){
		Key = key;
		SetExpType();
	}
	
	public UnitData(string key, int exp) : this(key){
		Exp = exp;
	}

	/// <summary>
	/// Assigns the field directly, so NeedSave is untouched; the object is already dirty from
	/// construction.
	/// </summary>
	public UnitData(string key, int exp, int summonLife) : this(key, exp){
		this.summonLife = summonLife;
	}

	/// <summary>
	/// Copies only key, exp and summon life; slot, selection and repair state keep constructor
	/// defaults.
	/// </summary>
	public UnitData(UnitData data) : this(data.Key, data.Exp, data.SummonLife){}

	public UnitData(UnitStoreObject readObject){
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

	public string GetKey(){
		return key;
	}

	public int SummonLife{
		get{return summonLife;}
		set{
			if(summonLife != value)
				NeedSave = true;
			summonLife = value;
		}
	}

	public int Exp{
		get{return exp;}
		set{
			if(exp != value)
				NeedSave = true;
			exp = value;
		}
	}

	public int RepairSlotIndex{
		get{return repairSlotIndex;}
		set{
			if(repairSlotIndex != value)
				NeedSave = true;
			repairSlotIndex = value;
		}
	}

	public DateTime RepairStartTime{
		get{return repairStartTime;}
		set{
			if(repairStartTime != value)
				NeedSave = true;
			repairStartTime = value;
		}
	}

	/// <summary>
	/// Not written to or read from UnitStoreObject, so it lasts only as long as the object.
	/// </summary>
	public bool FullCharge{ get; set; }

	public int Level{
		get{
			level = expType != null? ExpConfiguration.GetLevelByExp(expType, Exp) : 1;
			return level;
		}
		set{
			level = value;
			Exp = expType != null? ExpConfiguration.GetMinExpByLevel(expType, value) : 0;
		}
	}
	
	public string ExpType{
		get{return expType;}
		set{expType = value;}
	}	

	public UnitStoreObject CreateStoreObject(){
		var baseObject = base.CreateStoreObject();
		// Repair slot 2 started at tick 5000 becomes "2:5000"; the defaults give "-1:0".
		return new UnitStoreObject(){
			BaseStoreObject = baseObject,
			Key = key,
			Exp = exp,
			SummonLife = summonLife,
			RepairInfo = repairSlotIndex + ":" + repairStartTime.Ticks
		};
	}

	public void ParseStoreObject(UnitStoreObject readObject){
		base.ParseStoreObject(readObject.BaseStoreObject);
		var temp = readObject;
		key = temp.Key;
		exp = temp.Exp;
		summonLife = temp.SummonLife;
		var repairInfo = temp.RepairInfo;

		if(repairInfo != null){
			var split = repairInfo.Split(':');
			// A string without exactly one colon resets repair state to the defaults; int.Parse
			// and long.Parse throw FormatException on non-numeric parts.
			if(split.Length == 2){
				repairSlotIndex = int.Parse(split[0]);
				repairStartTime = new DateTime(long.Parse(split[1]));
			}
			else{
				repairSlotIndex = -1;
				repairStartTime = default(DateTime);
			}
		}
		else{
			repairSlotIndex = -1;
			repairStartTime = default(DateTime);
		}
		
		// Called last because it looks up the definition by key, which must already be loaded.
		SetExpType();
	}

	void SetExpType(){
		var settings = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(key);
		expType = settings.GetAttributeValue("expType");
	}
}
