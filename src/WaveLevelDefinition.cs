/*
 * Parses one "wave" element into its name, a string attribute map and per-unit data. Each unit
 * child appends its name to unitKey and appends to unitDetail and unitInfo, and its "childUnit"
 * pairs go into childUnitMap under a key built from the unit name and running unit count.
 * DefinitionParser builds one of these per wave element and stores it under WaveName.
 */
using System.Collections;
using System.Collections.Generic;
using System.Xml;
using UnityEngine;
using System;

public class WaveLevelDefinition
{
	private static string OBJECT_ELEMENT = "level";
	
	private static string UNIT_ELEMENT = "unit";
	
	private static string WAVE_ELEMENT = "wave";

	private static string ATTRIBUTE_ELEMENT = "attribute";
	
	private static string NODE_NAME_LEVEL = "level";
	
	private static string NODE_NAME_COUNT = "count";
	
	private static string NODE_NAME_AIR = "air";
	
	private Hashtable attributeMap;
	
	private string waveName;
	
	private List<Dictionary<string,string>>unitInfo;

	private List<string>unitKey;
	
	private List<string>unitDetail;
	
	private Dictionary<string, Dictionary<string,string>>childUnitMap;

	public WaveLevelDefinition (string level)
	{
		
	}
	
	public WaveLevelDefinition (XmlNode node)
	{
		attributeMap = new Hashtable();
		unitInfo = new List<Dictionary<string,string>>();
		unitKey = new List<string>();
		unitDetail = new List<string>();
		childUnitMap = new Dictionary<string, Dictionary<string,string>>();
		
	
		// The name attribute is required, because DefinitionParser keys waves by it.
		waveName =  node.Attributes.GetNamedItem("name").Value;
		
		XmlNodeList childNodes = node.ChildNodes;
		for (int i=0;i<childNodes.Count;i++)
		{
			// Only unit and attribute children are read, and all other nodes are skipped.
			if (UNIT_ELEMENT.Equals(childNodes[i].Name))
				ParseUnit(childNodes[i]);
			else if (ATTRIBUTE_ELEMENT.Equals(childNodes[i].Name))
				ParseAttribute(childNodes[i]);
		}
	}
	
	public string WaveName {
		get {return waveName;}
		set{waveName = value;}
	}
	
	public List<string> UnitDetail {
		get {return unitDetail;}
		set{unitDetail = value;}
	}
	
	public List<string> UnitKey {
		get{return unitKey;}
		set{unitKey = value;}
	}
	
	public Dictionary<string,string> GetUnitInfo(int index)
	{
		return unitInfo[index];
	}
	
	public Dictionary<string, Dictionary<string,string>> ChildUnitMap {
		get{return childUnitMap;}
		set{childUnitMap = value;}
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
	
	private void ParseUnit(XmlNode node)
	{
		Assertion.Assert(UNIT_ELEMENT.Equals(node.Name), "The specified node must be an '" + UNIT_ELEMENT + "' node.");
		XmlAttributeCollection attributes = node.Attributes;
		// The name is added before any details, so unitKey grows by exactly one entry per unit.
		string name =  node.Attributes.GetNamedItem("name").Value;
		Assertion.Assert(!Utils.IsEmpty(name), "name must not be null or empty.");
		unitKey.Add(name);
		// A value attribute adds an entry to both unitDetail and unitInfo here, on top of the pair
		// the end of the method always adds. Such a unit therefore gets two entries in each list
		// and other units get one, so indexes there need not line up with unitKey.
		if (node.Attributes.GetNamedItem("value")!=null)
		{
			string unitvalue =  node.Attributes.GetNamedItem("value").Value;
			Assertion.Assert(!Utils.IsEmpty(unitvalue), "value must not be null or empty.");
			unitDetail.Add(unitvalue);
			
			Dictionary<string,string> tempDictionary = new Dictionary<string,string>();
			tempDictionary.Add(NODE_NAME_COUNT, unitvalue);
			unitInfo.Add(tempDictionary);
		}
		XmlNodeList childNodes = node.ChildNodes;
		Dictionary<string,string> childTempInfo = new Dictionary<string,string>();
		Dictionary<string,string> tempInfo = new Dictionary<string,string>();

		// A running index across all childUnit values of this unit; it prefixes keys so repeated
		// child names stay distinct.
		int index = 0;
		
		tempInfo = new Dictionary<string,string>();
		
		// Level and count fall back to "1" when no child node sets them.
		string defaultLevel = "1";
		string defaultCount = "1";
		
		for (int i=0;i<childNodes.Count;i++)
		{
			XmlAttributeCollection childAttributes = childNodes[i].Attributes;
			//each xml's childNode there are two XmlAttributes(count/level or air/level or childUnit/value)
			for (int j=0; j<childAttributes.Count;j+=2)
			{
				if (childAttributes[j].Value == NODE_NAME_LEVEL)
				{
					defaultLevel = childAttributes[j+1].Value;
				}
				else if (childAttributes[j].Value == NODE_NAME_COUNT)
				{
					defaultCount = childAttributes[j+1].Value;
				}
				else if (childAttributes[j].Value =="childUnit")
				{
					string theValue =childAttributes[j+1].Value;
					// The value is a ':'-separated list of alternating names and values, so it
					// must hold an even number of parts.
					string[] tempChild = theValue.Split(new char[] {':'});
					for (int k=0;k<tempChild.Length;k+=2)
					{
						string childName = tempChild[k];
						string childValue = tempChild[k+1];
						// For example, "orc:2:elf:1" stores "00orc" as "2" and "01elf" as "1".
						childTempInfo.Add(index.ToString("00")+childName,childValue);
						index ++;
					}
				}
				// Every pair, including level, count and childUnit, is also kept in tempInfo, and
				// a key repeated within one unit throws from Dictionary.Add.
				tempInfo.Add(childAttributes[j].Value, childAttributes[j+1].Value);
			}
		}
		// Combines the last count and level seen into "count,level", for example "2,3", the same
		// format WaveDefinition's string AddArmy reads.
		unitDetail.Add(defaultCount+","+defaultLevel);
		unitInfo.Add(tempInfo);
		// The key is the unit name plus the unitKey count padded to three digits, so the third
		// unit "orc" becomes "orc003"; the count grows with each call, so keys differ even when
		// unit names repeat.
		childUnitMap.Add(name+unitKey.Count.ToString("000"), childTempInfo);	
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
	
	public void VerifyCheck() {
		Debug.Log("keys size " + GetAttributeKeys().Count);
		
		foreach (string key in GetAttributeKeys()) {
			Debug.Log("Key = " + key + " , Value = " + GetAttributeValue(key));
		}
	}
}
