/*
 * Delegate signatures for game events: critical waves, mana rate per owner, item events and picks,
 * unit events, win or lose, and an ID lookup result.
 */
using System.Collections;

public delegate void CriticalWaveEvent(int criticalWave);

public delegate void GenMPRateChangeHandler(UnitOwner unitOwner, float genMPRate);

public delegate void ItemEventHandler(GameEventType eventType, object sender, Hashtable args);

public delegate void ItemPickHandler(Item sender);

public delegate void UnitEventHandler(object sender);

public delegate void WinLoseHandler(object sender);

/// <summary>
/// The id parameter is optional, so a callback can be invoked with only the success flag.
/// </summary>
public delegate void tinyIDCallback(bool success, string id = "");
