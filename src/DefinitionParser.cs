/*
 * Builds a tree of definitions from XML. ParseObject loads the text, takes the root "object"
 * element and hands it to the node constructor. That constructor reads the name and an optional
 * id, then sorts each child element by name: nested objects are parsed recursively and stored as
 * Definitions, attributes go to a string map, level elements go to an ordered list, and wave
 * elements go to a map keyed by wave name. Once all children are read, AfterProcessLevelArray
 * carries level attributes forward so that each level inherits the keys it does not set itself.
 * ConvertToDefinition hands these same collections to the Definition it builds.
 */
using System.Collections;
using System.Xml;
using UnityEngine;
using System;
 

public class DefinitionParser
{
	// tag name constants
	protected static string OBJECT_ELEMENT = "object";

	private static string ATTRIBUTE_ELEMENT = "attribute";
	
	// attributes
	private string name;
	
	// config type
	private ConfigType configType;
	
	/// <summary>
	/// Holds the parsed id attribute, or -1 when the element has none; it stays 0 for a parser made
	/// with the config-type-only constructor.
	/// </summary>
	private int id;
	
	/// <summary>
	/// Maps attribute name to value, both strings; a repeated name throws from Hashtable.Add.
	/// </summary>
	private Hashtable attributeMap;
	
	/// <summary>
	/// Maps a nested object's name to its Definition, which references that child parser's
	/// collections rather than copies of them.
	/// </summary>
	private Hashtable childObjectMap;
	
	/// <summary>
	/// Holds ObjectLevelDefinition entries in document order; AfterProcessLevelArray relies on this
	/// order for inheritance.
	/// </summary>
	private ArrayList levelArray;

	/// <summary>
	/// Holds WaveLevelDefinition entries keyed by wave name; a repeated wave name throws from
	/// Hashtable.Add.
	/// </summary>
	private Hashtable waveLevelArray;
	
	/// <summary>
	/// Sets up empty collections with no name, so the parser holds only a config type; ParseObject
	/// can then build populated parsers that carry the same config type.
	/// </summary>
	public DefinitionParser(ConfigType configType)
	{
		attributeMap = new Hashtable();
		childObjectMap = new Hashtable();
		levelArray = new ArrayList();
		waveLevelArray = new Hashtable();
		
		this.configType = configType;
	}
	
	public DefinitionParser(XmlNode node, ConfigType configType)
	{
		// The name attribute is required; the assertion below also rejects an empty value.
		name = node.Attributes.GetNamedItem("name").Value;
		
		// The id is optional, and int.Parse throws when it is present but not an integer.
		if (node.Attributes.GetNamedItem("id") != null) {
			id = int.Parse(node.Attributes.GetNamedItem("id").Value);
		} else {
			id = -1;
		}
		Assertion.Assert(!Utils.IsEmpty(name), "The name of the object must not be null.");
		this.configType = configType;
		// init
		attributeMap = new Hashtable();
		childObjectMap = new Hashtable();
		levelArray = new ArrayList();
		waveLevelArray = new Hashtable();
		
		XmlNodeList childNodes = node.ChildNodes;
		// Children are dispatched by element name, and any other node, including text and comment
		// nodes, is skipped.
		foreach (XmlNode childNode in childNodes) {
			
			if (OBJECT_ELEMENT.Equals(childNode.Name))
			{
				ParseChildObject(childNode);
			}
			else if (ATTRIBUTE_ELEMENT.Equals(childNode.Name))
			{
				ParseAttribute(childNode);
			}
			else if ("level".Equals(childNode.Name))
			{
				ParseLevel(childNode);
			}
			else if ("wave".Equals(childNode.Name))
			{
				ParseWaveLevel(childNode);
			}
		}
		// Runs only after every level element has been collected, because the inheritance pass
		// walks the finished list.
		AfterProcessLevelArray();
	}
	
	public ConfigType ConfigType {
		get { return configType; }
		set { configType = value; }
	}
	
	public Hashtable AttributeMap {
		get { return attributeMap; }
		set { attributeMap = value; }
	}
	
	public Hashtable ChildObjectMap {
		get { return childObjectMap; }
		set { childObjectMap = value; }
	}
	
	public ArrayList LevelArray {
		get { return levelArray; }
		set { levelArray = value; }
	}
	
	public Hashtable WaveLevelArray {
		get { return waveLevelArray; }
		set { waveLevelArray = value; }
	}
	
	// Parse to next object.
	public DefinitionParser ParseObject(string xmlText)
	{
		XmlDocument doc = new XmlDocument();
		// With no resolver, LoadXml fetches no external entities or DTDs that the text refers to.
		doc.XmlResolver = null;
		doc.LoadXml(xmlText);
		
		// The XPath matches only a root element named object.
		XmlNode objectNode = doc.SelectSingleNode(OBJECT_ELEMENT);
		Assertion.Assert(OBJECT_ELEMENT.Equals(objectNode.Name), "The root element must be '" + OBJECT_ELEMENT + "'.");
	
		// The new parser carries this parser's config type, which is then passed down to every
		// nested object and level.
		return new DefinitionParser(objectNode, configType);
	}
	
	private void ParseLevel(XmlNode node)
	{
		ObjectLevelDefinition levelDefinition = new ObjectLevelDefinition(node, configType);
		levelArray.Add(levelDefinition);
	}

	private void ParseWaveLevel(XmlNode node)
	{
		WaveLevelDefinition levelDefinition = new WaveLevelDefinition(node);
		// The wave's name attribute becomes the key, so two waves with the same name in one object
		// throw.
		waveLevelArray.Add(levelDefinition.WaveName, levelDefinition);
	}
	
	private void ParseAttribute(XmlNode node)
	{
		Assertion.Assert(ATTRIBUTE_ELEMENT.Equals(node.Name), "The specified node must be an '" + ATTRIBUTE_ELEMENT + "' node.");
		
		XmlAttributeCollection attributes = node.Attributes;
		
		string name = attributes.GetNamedItem("name").Value;
		Assertion.Assert(!Utils.IsEmpty(name), "name must not be null or empty.");
		
		string value = attributes.GetNamedItem("value").Value;
		Assertion.Assert(!Utils.IsEmpty(value), "value must not be null or empty.");
		
		// A duplicate name throws ArgumentException from Hashtable.Add, so each attribute name may
		// appear once per object.
		attributeMap.Add(name, value);
	}
	
	private void ParseChildObject(XmlNode node)
	{
		DefinitionParser childDefParser = new DefinitionParser(node, configType);
		
		// The child's name is the key, so two sibling objects with the same name throw.
		childObjectMap.Add(childDefParser.GetName(), ConvertToDefinition(childDefParser));
	}
	
	// convert DefinitionParser to Definition
	protected Definition ConvertToDefinition(DefinitionParser defParser)
	{
		// The Definition takes references to the parser's collections, so a change made through
		// either one is seen by both; the config type comes from this parser and matches the
		// child's, since it was passed down.
		Definition def = new Definition();
		def.Id = defParser.GetId();
		def.ConfigType = this.configType;
		def.Key = defParser.GetName();
		def.AttributeMap = defParser.AttributeMap;
		def.ChildObjectMap = defParser.ChildObjectMap;
		def.LevelArray = defParser.LevelArray;
		def.WaveArray = defParser.WaveLevelArray;
		return def;
	}
	
	private void AfterProcessLevelArray()
	{
		// Each level passes its keys to the next one unless that level already sets them, and the
		// change cascades. For example, levels [{hp:10, atk:5}, {hp:20}, {}] become [{hp:10,
		// atk:5}, {hp:20, atk:5}, {hp:20, atk:5}].
		for (int i = 0; i < levelArray.Count; i++) {
			ObjectLevelDefinition definition = (ObjectLevelDefinition) levelArray[i];
			// Min clamps the last index to itself, so the final level merges only with itself and
			// nothing changes.
			ObjectLevelDefinition nextDefinition = (ObjectLevelDefinition) levelArray[System.Math.Min(i + 1, levelArray.Count - 1)];
			foreach (string key in definition.AttributeMap.Keys) {
				if (!nextDefinition.AttributeMap.ContainsKey(key)) {
					nextDefinition.AttributeMap.Add(key, definition.AttributeMap[key]);
				}
			}
		}
	
	}
	
	public int GetId()
	{
		return id;
	}
	
	public string GetName()
	{
		return name;
	}
	
	//***************************************
	// Methods for child definition handling
	//***************************************	
	[System.ObsoleteAttribute("Use '.ChildObjectMap.Count'")]
	public int GetTotalChildren()
	{
		return childObjectMap.Count;
	}
	
	[System.ObsoleteAttribute("Use '.AttributeMap'")]
	public Hashtable GetAttributeMap()
	{
		return attributeMap;
	}
	
	[System.ObsoleteAttribute("Use '.ChildObjectMap'")]
	public Hashtable GetChildObjectMap()
	{
		return childObjectMap;
	}
	
	[System.ObsoleteAttribute("Use '.LevelArray'")]
	public ArrayList GetLevelArray()
	{
		Assertion.Assert(levelArray != null, "Level Array was not found.");
		return levelArray;
	}
	
	[System.ObsoleteAttribute("Use '.WaveLevelArray'")]
	public Hashtable GetWaveLevelArray()
	{
		Assertion.Assert(waveLevelArray != null, "Level Array was not found.");
		return waveLevelArray;
	}
	
	public ArrayList GetAttributeKeys()
	{
		// Copies the keys into a new list whose order follows the Hashtable, not the document.
		ArrayList keys = new ArrayList(attributeMap.Keys);
		return keys;
	}
	
	public string GetAttributeValue(string name)
	{
		// A missing key yields null from the Hashtable indexer, and the assertion reports that
		// null.
		string value = (string)attributeMap[name];
		Assertion.Assert(value != null, "Value for the specified attribute ," + name + " was not found.");
		return value;
	}
	
	public bool HasAttribute(string name)
	{
		// A missing name gives null and so false; parsed values are never null because
		// ParseAttribute asserts that they are non-empty.
		return (attributeMap[name] != null);
	}
	
	public void VerifyCheck()
	{
		Debug.Log("===== child object =====");
		if (childObjectMap != null)
		{
			Debug.Log("childobject size = " + childObjectMap.Count);
			// Recurses into each child Definition's own VerifyCheck, so the whole subtree gets
			// logged.
			foreach (string key in childObjectMap.Keys)
			{
				Debug.Log("childobject key " + key + " verify call");
				Definition childDef = (Definition)childObjectMap[key];
				childDef.VerifyCheck();
				Debug.Log("childobject key " + key + " verify end");
			}
		}
	}
}
