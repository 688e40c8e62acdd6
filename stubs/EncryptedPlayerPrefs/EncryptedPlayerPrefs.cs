// Stand-in for the EncryptedPlayerPrefs helper: typed key/value storage kept as plain UnityEngine.PlayerPrefs entries under the same keys (no encryption).
using System;
using UnityEngine;

/// <summary>
/// Passes each call straight to UnityEngine.PlayerPrefs, and the getters with no default argument
/// use 0 or 0f as the fallback.
/// </summary>
public static class EncryptedPlayerPrefs
{
	public static bool HasKey(string key) { return PlayerPrefs.HasKey(key); }
	public static void DeleteKey(string key) { PlayerPrefs.DeleteKey(key); }

	public static void SetInt(string key, int value) { PlayerPrefs.SetInt(key, value); }
	public static int GetInt(string key) { return PlayerPrefs.GetInt(key, 0); }
	public static int GetInt(string key, int defaultValue) { return PlayerPrefs.GetInt(key, defaultValue); }

	public static void SetFloat(string key, float value) { PlayerPrefs.SetFloat(key, value); }
	public static float GetFloat(string key) { return PlayerPrefs.GetFloat(key, 0f); }
	public static float GetFloat(string key, float defaultValue) { return PlayerPrefs.GetFloat(key, defaultValue); }

	public static void SetString(string key, string value) { PlayerPrefs.SetString(key, value); }
	public static string GetString(string key) { return PlayerPrefs.GetString(key, ""); }
	public static string GetString(string key, string defaultValue) { return PlayerPrefs.GetString(key, defaultValue); }
}
