/*
 * Collects markers with a matching id as they touch the marker tracker. On StartSummon, it spawns
 * one unit per summon key through the scene's UnitManager. summonKeys and summonLevels are read by
 * the same index, so they must stay the same length, and AddSummonKey appends to both.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SummoningSpell : PlayerAction
{
	[SerializeField]	private PhysicsEventDispatcher markerTracker;
	[SerializeField]	private int markerId;
	[SerializeField]	private List<string> summonKeys;
	[SerializeField]	private List<int> summonLevels;

	private UnitManager unitManager;
	private UnitOwner unitOwner;
	private List<Marker> markers;

	public int MarkerId
	{
		get
		{
			return markerId;
		}
		set
		{
			markerId = value;
		}
	}

	public bool ReachedMarker
	{
		get
		{
			return markers.Count > 0;
		}
	}

	public void AddSummonKey(string summonKey, int level)
	{
		summonKeys.Add(summonKey);
		summonLevels.Add(level);
	}

	protected override void Awake()
	{
		GameObject gameCore = GameObject.Find("GameCore");
		if (gameCore != null)
		{
			unitManager = gameCore.GetComponent<UnitManager>();
		}
		
		markers = new List<Marker>();
		
		unitOwner = GetComponent<Unit>().UnitOwner;
	}
	
	protected override void OnEnable()
	{
		// Markers are collected only while this component is enabled, since the handler is added
		// here and removed on disable.
		markerTracker.TriggerEnterHandler += HandleMarkerTrackerEnter;
	}

	protected override void OnDisable()
	{
		markerTracker.TriggerEnterHandler -= HandleMarkerTrackerEnter;
	}

	void HandleMarkerTrackerEnter(Collider other)
	{
		Marker otherMarker = other.attachedRigidbody.GetComponent<Marker>();
		// Duplicates and markers with other ids are ignored. ReachedMarker turns true on the first
		// match.
		if (otherMarker != null && otherMarker.Id == markerId && !markers.Contains(otherMarker))
		{
			markers.Add(otherMarker);
		}
	}

	public void StartSummon()
	{
		StartCoroutine(Summon());
	}

	IEnumerator Summon()
	{
		// If no GameCore object held a UnitManager, summoning does nothing.
		if (unitManager != null)
		{
			Vector3 unitOwnerPosition = transform.parent.position;
			float summonPositionX = unitOwnerPosition.x;
			
			int index = 0;
			foreach (string summonKey in summonKeys)
			{
				// The waits total 0.667 seconds across all keys. For example, with two keys it
				// waits 0.3335 seconds before each spawn.
				yield return new WaitForSeconds(0.667f / summonKeys.Count);
				
				Definition unitDef = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(summonKey);
				// get summon position
				Vector3 summonPosition = unitManager.GetNextSpawnPosition(unitDef, unitOwner);
				// Every unit spawns at the x the owner had when summoning began, keeping the
				// manager's y and z.
				summonPosition.x = summonPositionX;
				string spawnName = unitManager.GetNextSummonUnitName(unitOwner, summonKey);
				unitManager.UnitSpawn(spawnName, unitDef, summonPosition,
				                      unitOwner, summonLevels[index], true);
				unitManager.ProgressBar.AddStageEnemies(1);
				index ++;
			}

		}
	}
}
