/*
 * Unlock ignores its resource counts and returns an empty string.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnlockManager : MonoBehaviour {

	public string Unlock(Dictionary<string, int> appliedRes){
		return string.Empty;
	}
}
