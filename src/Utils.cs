/*
 * Holds static helpers for seeding Unity's random generator, checking for null or empty strings,
 * joining ArrayList items with a delimiter, and building a Hashtable from alternating keys and
 * values.
 */
using UnityEngine;
using System.Collections;

public class Utils
{
	const string DELIMITER = "\\";
	
	public Utils ()
	{
	}
	
	public static void SeedRandomizer ()
	{
		// Scales elapsed seconds, so a call at 1.5 s seeds with 15000.
		Random.seed = (int) (Time.time * 10000);
	}
	
	public static bool IsEmpty (string str)
	{ 
		return (str == null || str.Length == 0); 
	}
	
	public static string CombineArrayListToString (ArrayList convertArray)
	{
		Assertion.Assert (!(convertArray == null), "Array cannot be null");
		
		return CombineArrayListToString (convertArray, DELIMITER);
	}
	
	public static string CombineArrayListToString (ArrayList convertArray, string delimiter)
	{    
		Assertion.Assert (!(convertArray == null), "Array cannot be null");
	    string mergedString = string.Empty;
	    
	    for (int i = 0; i < convertArray.Count; i++)
	    {
	        // The delimiter goes only between items, so {a,b,c} with the default single backslash
	        // gives a\b\c.
	        mergedString += convertArray [i];
	    	if (i != convertArray.Count - 1)
	    	{
	        	mergedString += delimiter;
	    	}
		}
	
		return mergedString; 
	}
	
	// http://answers.unity3d.com/questions/283624/what-is-the-correct-usage-of-the-h-tool-from-object-1.html
	public static Hashtable Hash (params object[] args)
	{
		// An odd argument count returns null, and a repeated key throws from Add.
		Hashtable hashTable = new Hashtable (args.Length / 2);
		if (args.Length % 2 != 0) 
		{
        	Assertion.Assert (false, "Hash requires an even number of arguments!");
        	return null;
    	} 
    	else
    	{
        	int i;
        	for (i = 0; i < args.Length - 1; i += 2) 
	        hashTable.Add (args[i], args[i + 1]);
    	} 
  		return hashTable;  
	}
}
