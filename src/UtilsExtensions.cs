using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;
using UnityEngine;

public static class UtilsExtensions
{
	public static List<T> ArrayToList<T>(this ArrayList arrayList) 
    {
        List<T> list = new List<T>(arrayList.Count);
        
        // Each element is cast to T, and an element of another type throws InvalidCastException.
        foreach (T item in arrayList)
        	list.Add (item);
        
        return list;
    }
        
	public static T DeepClone<T>(this T a)
    {
        MemoryStream stream = new MemoryStream();
        BinaryFormatter formatter = new BinaryFormatter();
        // Every object reachable from a must be serializable, or BinaryFormatter throws.
        formatter.Serialize(stream, a);
        // The stream must be rewound before reading back what was just written.
        stream.Position = 0;
        return (T) formatter.Deserialize(stream);
    }
	
	/// <summary>
	/// Merge IDictionary object using value from KeyPair.
	/// </summary>
	public static void MergeKeyPair<TKey, TValue> ( this IDictionary target, KeyValuePair<TKey, TValue> keyPair)
    {
		if (keyPair.Equals(null))
			return;
		
		// An existing key is overwritten, and a new key is added.
		if (target.Contains (keyPair.Key))
        	target[keyPair.Key] = keyPair.Value;
		else
			target.Add (keyPair.Key, keyPair.Value);
    }
	
	/// <summary>
	/// Merge Hashtable object using values from source; a key in both takes the source's value.
	/// </summary>
	public static void Merge (this Hashtable target, Hashtable source)
	{
		foreach (DictionaryEntry entry in source)
			target[entry.Key] = entry.Value;
	}
	
	/// <summary>
	/// Convert Hashtable object to Dictionary
	/// Set Dictionary<string, object> to TKey and TValue
	/// </summary>
	public static Dictionary<TKey, TValue> ToDictionary<TKey, TValue> (this Hashtable target)
	{
		Dictionary<TKey, TValue> dictionary = new Dictionary<TKey, TValue> ();
		foreach (var key in target.Keys)
		{
 			// Every key and value must cast to TKey and TValue, and Hashtable keys are unique, so
 			// Add never meets a duplicate.
 			dictionary.Add((TKey)key, (TValue)target[key]);
		}
		return dictionary;
	}
	 
	public static string Ordinal (this int number)
	{
    	String ones = number.ToString();
    	
    	// Only the last two digits decide the suffix: 111 gives "111th", 22 gives "22nd" and 101
    	// gives "101st".
    	number %= 100;
    	if ( number >= 11 && number <= 13 )
        	return ones + "th";
    
    	switch ( number % 10 )
    	{
        	case 1: return ones + "st";
        	case 2: return ones + "nd";
        	case 3: return ones + "rd";
        	default: return ones + "th";
    	}
	}
}
