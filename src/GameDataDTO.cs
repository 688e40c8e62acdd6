/*
 * Serializable data holder that bundles a force-sync flag, elapsed time, an MPData value and
 * hashtables of player and enemy unit info. Each field is exposed as a plain get/set property with
 * no checks.
 */
using UnityEngine;
using System;
using System.Diagnostics;
using System.Collections;
using Debug = UnityEngine.Debug;

[Serializable()]
public class GameDataDTO
{
	private bool forceSync;
	private Hashtable playerUnitInfo;
	private Hashtable enemyUnitInfo;
	private float timePassed;
	private MPData mpData;

	public bool ForceSync
	{
		get { return forceSync; }
		set { forceSync = value; }
	}
	public float TimePassed
	{
		get { return timePassed; }
		set { timePassed = value; }
	}

	public MPData MPData
	{
		get { return mpData; }
		set { mpData = value; }
	}

	public Hashtable EnemyUnitInfo
	{
		get { return enemyUnitInfo; }
		set { enemyUnitInfo = value; }
	}

	public Hashtable PlayerUnitInfo
	{
		get { return playerUnitInfo; }
		set { playerUnitInfo = value; }
	}
}
