/*
 * Pairs a definition with a quantity, both set by the caller after construction.
 */
using UnityEngine;

public class GachaMaterial {
	public Definition def;
	public int qty;      
		
	public GachaMaterial(){
	}
}
