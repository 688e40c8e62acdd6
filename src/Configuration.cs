/*
 * MonoBehaviour base for configuration components. It parses definition XML into a
 * DefinitionParser, from one TextAsset or from every TextAsset in a Resources folder, and answers
 * lookups over the parsed child definitions. Lookups call ParseDefinitions while definitionsLoaded
 * is false, and that call returns at once when a parser already exists. filterByAttributeMap
 * selects definitions by attribute value or by the presence of a child, and returns them ordered
 * by Id. Definition is the tree node: attributes, named children, a level list and wave data.
 */
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class Configuration : MonoBehaviour
{
	public const string KEY_PURCHASE_TYPE = "purchaseType";
	public const string KEY_EXP_TYPE = "expType";
	public const string KEY_BUY_UNIT = "buyUnit";
	public const string KEY_UPGRADE_PRICE = "upgradePrice";
	public const string KEY_UNLOCK_LEVEL = "unlockLevel";
	public const string KEY_UNLOCK_PRICE = "unlockPrice";
	public const string KEY_RANK_DISPLAY			= "display";
	public const string KEY_RANK_VALUE				= "RankValue";
	public const string KEY_RANK_DIST_STEP			= "maxDistStep";
	public const string KEY_RANK_DISTANCE			= "rankRequireDist";
	public const string KEY_RANK_PRODUCE			= "produce";
	public const string KEY_RANK_PRODUCEEXP			= "produceExp";
	public const string KEY_RANK_REQUIRE 			= "require";
	public const string KEY_RANK_HIT_RATE			= "prob";
	
	/// <summary>
	/// Special filter key: its value names a child object that must exist, instead of an attribute
	/// to compare.
	/// </summary>
	protected const string 	KEY_CHECK_OBJECT = "checkObject";
	
	/// <summary>
	/// Source XML for single-file parsing; subclasses set it through DefinitionXMLName before
	/// ParseDefinitions.
	/// </summary>
	private TextAsset definitionXMLName;
	private DefinitionParser defParser;
	/// <summary>
	/// Changed only through DefinitionsLoaded; while false, lookups call ParseDefinitions first.
	/// </summary>
	private bool definitionsLoaded = false;
	
	public ConfigType configType;	
	
	/// <summary>
	/// When true, ParseDefinitions reads every TextAsset under Resources folder
	/// Data/&lt;multiFilesFolderName&gt; instead of definitionXMLName.
	/// </summary>
	[SerializeField]
	private bool multiFiles = false;
	
	[SerializeField]
	private string multiFilesFolderName = string.Empty;
	
	public TextAsset DefinitionXMLName
	{
		get
		{
		    return this.definitionXMLName;	
		}
		set
		{
			this.definitionXMLName = value;
		}
	}
	
	public DefinitionParser DefParser
	{
		get
		{
			return this.defParser;
		}
		set
		{
			this.defParser = value;	
		}
	}
	
	public bool DefinitionsLoaded
	{
		set
		{
			this.definitionsLoaded = value;
		}
		get
		{
			return this.definitionsLoaded;
		}		
	}
	
	public virtual void ParseDefinitions(ConfigType type)
	{
		// An existing parser means parsing is done; the loaded flag is not consulted here.
		if (defParser != null)
		{
			return;
		}
		
		if (multiFiles)
		{
			ParseMultiFile();
		}
		else
		{
			defParser = new DefinitionParser(type);
			// ParseObject returns the parser that holds the result, and that parser replaces the
			// one just created.
			defParser = defParser.ParseObject(this.definitionXMLName.text);
		}
	}
	
	private void ParseMultiFile()
	{
		if (defParser != null)
		{
			return;
		}
		
		string folderPath = string.Format("Data/{0}", this.multiFilesFolderName);		
		
		UnityEngine.Object[] allAssets = Resources.LoadAll(folderPath, typeof(TextAsset));
		// This path uses the configType field rather than the type argument of ParseDefinitions.
		defParser = new DefinitionParser(configType);				
			
		foreach (TextAsset asset in allAssets) 
		{									
			DefinitionParser parser = new DefinitionParser(configType).ParseObject(asset.text);
		
			// Each file's maps are merged into one parser and its levels appended in load order;
			// every asset is unloaded once read.
			defParser.AttributeMap.Merge(parser.AttributeMap);					
			defParser.ChildObjectMap.Merge(parser.ChildObjectMap);
			defParser.LevelArray.AddRange(parser.LevelArray);
			defParser.WaveLevelArray.Merge(parser.WaveLevelArray);
			
			Resources.UnloadAsset(asset);
		}
	} 
	
	public Definition GetDefinitionByInternalKey(string key)
	{
		if(!definitionsLoaded)
			ParseDefinitions(configType);
		
		ArrayList keyPath = new ArrayList();
		keyPath.Add(key);
		return GetDefinitionByKeyPath(keyPath);
	}
	
	public Definition GetDefinitionByKeyPath(ArrayList keyPath)
	{
		// Walks nested child maps one key at a time; the first missing key returns null, and an
		// empty path also returns null.
		Hashtable childObjectMap = this.defParser.ChildObjectMap;
		Assertion.Assert(childObjectMap != null, "Trying to retrieve a child object when this object has no children.");
		Definition objectDef = null;
		for(int i = 0; i < keyPath.Count; i++)
		{
			objectDef = (Definition) childObjectMap[keyPath[i]];
			if(objectDef == null)
			{
				return objectDef;
			}
			childObjectMap = objectDef.ChildObjectMap;
		}
		return objectDef;
	}
	
	public ObjectLevelDefinition GetSpecificLevel(string internalKey, int level)
	{
		if(!definitionsLoaded)
			ParseDefinitions(configType);
		if( level == 0 ){ // level 0 means do nothing
			return null;
		} else if( level == -1 ){ // -1 means use bottom line
			return new ObjectLevelDefinition("-1");
		}
		ObjectLevelDefinition levelDef;
		Definition objectDef = GetDefinitionByInternalKey(internalKey);
		ArrayList levelArray = objectDef.LevelArray;
		level--; // level contains base attributes, real level begins with 1
		// Levels past the end clamp to the last entry: with 3 entries, level 5 becomes index 2,
		// while level 2 reads index 1.
		if(level >= levelArray.Count)
		{
			level = levelArray.Count - 1;
		}
		levelDef = levelArray[level] as ObjectLevelDefinition;
		return levelDef;
	}
	
	public ArrayList filterByAttributeMap(Dictionary<string, string> keyMap)
	{
		if(!definitionsLoaded)
			ParseDefinitions(configType);
		
		// Maps each internal key to its Id so matches can be ordered by Id before lookup.
		Dictionary<string, int> sortList = new Dictionary<string, int>();
		ArrayList list = new ArrayList();
		Hashtable childObjMap = defParser.ChildObjectMap;
		
		if (childObjMap != null)
		{
			foreach(string internalKey in childObjMap.Keys)
			{
				int id = ((Definition)childObjMap[internalKey]).Id;
				Assertion.Assert(internalKey != null || id != -1, "internalKey or id not found, ");
				// An empty key map selects every child.
				if(keyMap.Count == 0)
				{
					sortList.Add(internalKey, id);
				}
				else
				{
					ArrayList itrKeys = new ArrayList(keyMap.Keys);
					Definition childdef = (Definition)defParser.ChildObjectMap[internalKey];
					bool nestedMapContainCheck = true; //check mapped kvp exist childObjMap
	
					for(int i=0; i<itrKeys.Count; i++)
					{
						string checkKey = (string)itrKeys[i];
						
						if(checkKey == KEY_CHECK_OBJECT)
						{
							// A failed child check clears the flag without breaking, so later keys
							// are still tested.
							if(!childdef.ChildObjectMap.ContainsKey(keyMap[checkKey]))
							{
								nestedMapContainCheck = false;
							}
						}
						else 
						{
							if(!childdef.AttributeMap.ContainsKey(checkKey))
							{
								nestedMapContainCheck = false;
								break;
							}
							
							// Both sides are upper-cased and the attribute is split on commas
							// without trimming: "Hero,Boss" matches target "boss", but "Hero,
							// Boss" does not.
							string[] values = ((string)childdef.AttributeMap[checkKey]).ToUpper().Split(',');
							string targetValue = ((string)keyMap[checkKey]).ToUpper();
							
							bool valueContained = false;
							foreach (string value in values) 
							{
								if (value.Equals(targetValue))
								{
									valueContained = true;
									break;
								}
							}
							
							if(!valueContained)
							{
								nestedMapContainCheck = false;
								break;
							}
						}
					}
					
					// A definition is kept only when every key in keyMap matched.
					if(!sortList.ContainsKey(internalKey) && nestedMapContainCheck)
						sortList.Add(internalKey, id);
				}
			}
		}
		
		// Ascending Id order; each key is looked up again, so the list holds the parsed
		// definitions themselves.
		var linqSortList = from key in sortList.Keys
							orderby sortList[key]
							select key;
		
		foreach (string key in linqSortList)
		{
			list.Add(GetDefinitionByInternalKey(key));
		}
		
		return list;
	}
	
	public List<string> SortDict(Dictionary<string, float> dict)
	{
		List<string> sortKey = new List<string>();
		// Returns keys in ascending order of their values: {a: 2, b: 1} gives [b, a].
		var linqSortList = from pair in dict
							orderby pair.Value
							select pair;
		
		foreach (KeyValuePair<string, float> pair in linqSortList)
		{
			sortKey.Add(pair.Key);
		}
		
		return sortKey;
	}
	
	protected void VerifyConfig()
	{
		defParser.VerifyCheck();
	}
}


/// <summary>
/// Parsed configuration node: string attributes, named child nodes, a level list that callers index
/// from 1, and wave data.
/// </summary>
[Serializable]
public class Definition {
	private string key;
	private ConfigType configType;
	private int id;
	private Hashtable attributeMap;
	private Hashtable childObjectMap;
	private ArrayList levelArray;
	private Hashtable waveArray;
	
	public Definition()
	{}
	
	public Definition(string key) {
		this.key = key;
	}

	public int Id {
		get {
			return this.id;
		}
	    set {
			id = value;
		}
	}
	
	public string Key {
		get {
			return this.key;
		}
		set {
			this.key = value;
		}
	}
	
	public ConfigType ConfigType {
		get {
			return this.configType;
		}
		set {
			this.configType = value;
		}
	}
	
	public Hashtable AttributeMap {
		get {
			return this.attributeMap;
		}
		set {
			this.attributeMap = value;
		}
	}
	
	public Hashtable ChildObjectMap {
		get {
			return this.childObjectMap;
		}
		set {
			this.childObjectMap = value;
		}
	}
	
	public ArrayList LevelArray {
		get {
			return this.levelArray;
		}
		set {
			this.levelArray = value;
		}
	}
	
	public Hashtable WaveArray {
		get {
			return this.waveArray;
		}
		set {
			this.waveArray = value;
		}
	}
	
	/// <summary>
	/// A copy with its own attribute map, so attributes set on it leave this definition as it is.
	/// </summary>
	public Definition Copy()
	{
		// MemberwiseClone shares the child map, level list and wave table with this definition;
		// Hashtable.Clone copies the attribute entries shallowly.
		Definition copy = (Definition) MemberwiseClone();
		copy.attributeMap = (Hashtable) attributeMap.Clone();
		return copy;
	}
	
	public string GetAttributeValue(string key) 
	{
		// Values are cast to string; callers compare the result with null to treat an attribute as
		// absent.
		Assertion.Assert(this.attributeMap[key] != null, "AttributeMap not contain key :" + key);
		return (string) this.attributeMap[key];
	}
	
	/// <summary>
	/// Logs levels, attributes and children recursively, depth first, for inspecting parsed data.
	/// </summary>
	public void VerifyCheck()
	{
		Debug.Log("===== level array =====");
		if (levelArray != null)
		{
			Debug.Log("level array size = " + levelArray.Count);
			
			for (int i = 0; i < levelArray.Count; i++)
			{
				ObjectLevelDefinition levelDef = levelArray[i] as ObjectLevelDefinition;
				Debug.Log("level array : " + i);
				levelDef.VerifyCheck();			
			}
		}
		
		Debug.Log("===== attribute map =====");
		if (attributeMap != null)
		{
			Debug.Log("attributeMap size = " + attributeMap.Keys.Count);
			
			foreach (string key in attributeMap.Keys)
			{
				Debug.Log("attributemap key " + key + ": " + attributeMap[key]);
			}
		}
		
		Debug.Log("===== child object =====");
		if (childObjectMap != null)
		{
			Debug.Log("childobject size = " + childObjectMap.Count);
			
			foreach (string objectKey in childObjectMap.Keys)
			{
				Debug.Log("childobject key " + objectKey + " verify call");
				Definition childDef = (Definition) childObjectMap[objectKey];
				childDef.VerifyCheck();
				Debug.Log("childobject key " + objectKey + " verify end");
			}
		}		
	}
};
