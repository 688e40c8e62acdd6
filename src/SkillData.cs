/*
 * Skill record built on BaseData: it stores a key and experience, looks up an exp type from the
 * skill's definition in ConfigGroup.SpConfig, and derives level from experience through
 * ExpConfiguration. Only key and exp plus the base fields go into a SkillStoreObject; the exp type
 * is looked up again from config when parsed.
 */
using UnityEngine;

public class SkillStoreObject{
	BaseStoreObject baseStoreObject;
	string key;
	int exp;

	public SkillStoreObject(){}

	public BaseStoreObject BaseStoreObject{
		get{return baseStoreObject;}
		set{baseStoreObject = value;}
	}
	
	public string Key{
		get{return key;}
		set{key = value;}
	}
	
	public int Exp{
		get{return exp;}
		set{exp = value;}
	}
}

public class SkillData : BaseData {
	string key;
	int exp;
	int level;
	string expType;

	/// <summary>
	/// Leaves expType null, so Level reads as 1 and setting Level sets Exp to 0.
	/// </summary>
	public SkillData(){}

	public SkillData(string key){
		this.key = key;
		exp = 0;
		level = 1;

		var settings = ConfigGroup.SpConfig.GetDefinitionByInternalKey(key);
		expType = settings.GetAttributeValue("expType");
	}

	public SkillData(string key, int exp) : this(key){
		this.exp = exp;
	}

	/// <summary>
	/// The level argument is stored, but the Level getter recomputes it from exp, so a level that
	/// disagrees with exp is not kept.
	/// </summary>
	public SkillData(string key, int exp, int level) : this(key){
		SlotID = 0;
		this.exp = exp;
		this.level = level;
	}

	public SkillData(SkillData data) : this(data.Key){
		SlotID = data.SlotID;
		exp = data.Exp;
		level = data.Level;
	}

	public SkillData(SkillStoreObject readObject){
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

	public int Exp{
		get{return exp;}
		set{
			if(exp != value)
				NeedSave = true;
			exp = value;
		}
	}

	public int Level{
		get{
			level = expType != null ? ExpConfiguration.GetLevelByExp(expType, Exp) : 1;
			return level;
		}
		set{
			level = value;
			Exp = expType != null ? ExpConfiguration.GetMinExpByLevel(expType, value) : 0;
		}
	}

	public string ExpType{
		get{return expType;}
		set{expType = value;}
	}

	public SkillStoreObject CreateStoreObject(){
		var baseObject = base.CreateStoreObject();
		return new SkillStoreObject(){
			BaseStoreObject = baseObject,
			Key = key,
			Exp = exp
		};
	}

	public void ParseStoreObject(SkillStoreObject readObject){
		base.ParseStoreObject(readObject.BaseStoreObject);
		var temp = readObject;
		key = temp.Key;
		exp = temp.Exp;

		var settings = ConfigGroup.SpConfig.GetDefinitionByInternalKey(key);
		expType = settings.GetAttributeValue("expType");
	}
}
