/*
 * Parses one "level" element: its levelNum attribute, its attribute children into a string map,
 * and its nested object children into Definitions keyed by name through DefinitionParser.
 * DefinitionParser collects these in order and then fills each level's attribute map with keys
 * inherited from the level before. The child map is created on first use, so it stays null for a
 * level with no nested objects. The attribute map is null when the level is made through the
 * parameterless or string constructor.
 */
using System.Collections;
using System.Xml;
using System;
using UnityEngine;

[Serializable]
public class ObjectLevelDefinition
{
	private static string OBJECT_ELEMENT = "object";
	
	private static string LEVEL_ELEMENT = "level";

	private static string ATTRIBUTE_ELEMENT = "attribute";
	
	private ConfigType configType;
	
	/// <summary>
	/// Kept as the raw string from the levelNum attribute; it is never parsed into a number here.
	/// </summary>
	private string levelNum;
	
	private Hashtable attributeMap;
	
	/// <summary>
	/// Null until the first nested object is parsed; callers must check for null before using it.
	/// </summary>
	private Hashtable childObjectMap;

	public ObjectLevelDefinition ()
	{
	}
	
	public ObjectLevelDefinition (string level)
	{
		this.levelNum = level;	
	}
	
	public ObjectLevelDefinition (XmlNode node, ConfigType configType)
	{
		Assertion.Assert(LEVEL_ELEMENT.Equals(node.Name), "The specified node must be an '" + LEVEL_ELEMENT + "' node.");
		levelNum = node.Attributes.GetNamedItem("levelNum").Value;
		this.configType = configType;
		
		attributeMap = new Hashtable();
		
		XmlNodeList childNodes = node.ChildNodes;
		// The two name checks are independent, and elements with any other name are ignored.
		for (int i = 0; i < childNodes.Count; i++) {
			if (ATTRIBUTE_ELEMENT.Equals(childNodes[i].Name))
				ParseAttribute(childNodes[i]);
			if (OBJECT_ELEMENT.Equals(childNodes[i].Name))
				ParseChildObject(childNodes[i]);
		}
	}
	
	public Hashtable ChildObjectMap {
		get { return childObjectMap;}
	}
	
	public string LevelNum {
		get { return levelNum; }
		set { levelNum = value; }
	}
	
	public Hashtable AttributeMap {
		get { return attributeMap; }
		set { attributeMap = value; }
	}
	
	private void ParseChildObject(XmlNode node)
	{
		// Created lazily, so a level with no nested objects exposes null rather than an empty map.
		if (childObjectMap == null) {
			childObjectMap = new Hashtable();
		}
		
		DefinitionParser childDefParser = new DefinitionParser(node, configType);
		childObjectMap.Add(childDefParser.GetName(), ConvertToDefinition(childDefParser));
	}
	
	private void ParseAttribute(XmlNode node)
	{
		Assertion.Assert(ATTRIBUTE_ELEMENT.Equals(node.Name), "The specified node must be an '" + ATTRIBUTE_ELEMENT + "' node.");
		
		XmlAttributeCollection attributes = node.Attributes;
		string name = attributes.GetNamedItem("name").Value;
		Assertion.Assert(!Utils.IsEmpty(name), "name must not be null or empty.");
		
		string value = attributes.GetNamedItem("value").Value;
		Assertion.Assert(!Utils.IsEmpty(value), "value must not be null or empty.");
		
		attributeMap.Add(name, value);
	}
	
	protected Definition ConvertToDefinition(DefinitionParser defParser)
	{
		Definition def = new global::Definition();
		def.Id = defParser.GetId();
		// Takes the config type from the child parser, which received this level's config type
		// when it was built.
		def.ConfigType = defParser.ConfigType;
		def.Key = defParser.GetName();
		def.AttributeMap = defParser.AttributeMap;
		def.ChildObjectMap = defParser.ChildObjectMap;
		def.LevelArray = defParser.LevelArray;
		def.WaveArray = defParser.WaveLevelArray;
		return def;
	}
	
	public bool HasAttribute(string name)
	{
		return (attributeMap[name] != null);
	}
	
	public string SetAttributeValue(string name, string value)
	{
		// Only replaces an existing key: for a missing name it returns null and adds nothing.
		if (attributeMap[name] == null) {
			return null;
		} else {
			attributeMap[name] = value;
		}
		
		return value;		
	}
	
	public string GetAttributeValue(string name)
	{
		string value;
		if (attributeMap[name] != null) {
			value = (string)attributeMap[name];
		} else {
			value = null;
		}
		
		return value;
	}
	
	public ArrayList GetAttributeKeys()
	{
		ArrayList keys = new ArrayList(attributeMap.Keys);
		return keys;
	}
	
	public object GetAttributeValue(string name, object origValue)
	{
		string value = GetAttributeValue(name);
		// The fallback is converted with ToString, so the result is a string either way; origValue
		// must be non-null whenever the attribute may be missing.
		return (value != null)? value : origValue.ToString();
	}
	
	public void VerifyCheck()
	{
		Debug.Log("keys size " + GetAttributeKeys().Count);
		// Logs each attribute pair, then each child Definition recursively.
		IList keys = GetAttributeKeys();
		foreach (string key in keys) {
			Debug.Log("Key = " + key + " : " + GetAttributeValue(key));
		}
		
		Debug.Log("===== child object in levelarray =====");
		if (childObjectMap != null)
		{
			Debug.Log("childobject size = " + childObjectMap.Count);
			foreach (string key in childObjectMap.Keys)
			{
				Debug.Log("childobject key " + key + " verify call");
				global::Definition childDef = (global::Definition)childObjectMap[key];
				childDef.VerifyCheck();
				Debug.Log("childobject key " + key + " verify end");
			}
		}
	}
}
