/*
 * Holds two constant state-name strings and has no behaviour.
 */
using UnityEngine;

public class DataSyncManagerClient : MonoBehaviour {
	
	public const string STATE_NAME_KNOCKDOWN = "Knockdown";
	
	public const string STATE_NAME_SPECIALATTACK = "Special Attack";
}
