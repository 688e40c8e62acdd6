/*
 * Describes one wave as a flat list of armies that is walked with a cursor. Each AddArmy call
 * appends the same Definition once per unit counted, with a matching entry in the level list. The
 * dictionary overload also adds one entry per unit to a detail list, and CurrentArmyLv and
 * CurrentArmySummonWithFlying read from that detail list. LevelDefinition resets the cursor and
 * fills the interval when it hands the wave out.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;

public class WaveDefinition
{
	/// <summary>
	/// Marks a level that was not given; -10 lies outside the levels parsed from settings.
	/// </summary>
	private const int UNDEFINED_LV = -10;

	private int criticalWave;
	/// <summary>
	/// -1 means unset, and LevelDefinition.MoveToNextWave replaces it.
	/// </summary>
	private int waveInterval;
	private ArrayList armyList;
	private List<int> armyLvList;
	private List<Dictionary<string, string>> armyDetailList;
	private int cursor;
	private bool storyWave;
	private int shotID;

	public WaveDefinition()
	{
		waveInterval = -1;
		criticalWave = 0;
		armyList = new ArrayList();
		armyLvList = new List<int>();
		armyDetailList = new List<Dictionary<string, string>>();
	}

	public int WaveInterval {
		get{ return waveInterval;}
		set{ waveInterval = value;}
	}
	
	public int CriticalWave {
		get{ return criticalWave;}
		set{ criticalWave = value;}
	}
	
	public ArrayList ArmyList {
		get{ return armyList; }
		set{ armyList = value; }
	}
	
	public bool StoryWave {
		get{ return storyWave; }
		set{ storyWave = value; }
	}
	
	public int ShotID {
		get{ return shotID; }
		set{ shotID = value; }
	}

	public void AddArmy(global::Definition army, string armySetting)
	{
		string[] setting = armySetting.Split(new char[] {','});
		// The setting is "count[,level]": "3,5" adds three copies at level 5, and "2" adds two at
		// -10; int.Parse throws on non-numeric parts.
		int count = int.Parse(setting[0]);
		int level = UNDEFINED_LV;
		if (setting.Length > 1)
		{
			level = int.Parse(setting[1]);
		}
		
		for (int i=0; i<count; i++)
		{
			armyList.Add(army);
			armyLvList.Add(level);
		}
	}

	public void AddArmy(global::Definition army, Dictionary<string, string> unitInfo)
	{
		Dictionary<string, string> useInfo = unitInfo;
		int count = 1;
		int level = UNDEFINED_LV;
		
		string value;
		// The count defaults to 1 when the key is absent.
		if (useInfo.TryGetValue(LevelConfiguration.KEY_COUNT, out value)) {
			count = int.Parse(value);
		}
		
		// The defaults are written into the caller's dictionary itself, so level "-10" and air
		// "False" become visible to whoever passed it in.
		if (!useInfo.ContainsKey(LevelConfiguration.KEY_LEVEL)) {
			useInfo.Add(LevelConfiguration.KEY_LEVEL, UNDEFINED_LV.ToString());
		}
		if (!useInfo.ContainsKey(LevelConfiguration.KEY_AIR)) {
			useInfo.Add(LevelConfiguration.KEY_AIR, false.ToString());
		}
		
		for (int i=0; i<count; i++)
		{
			armyList.Add(army);
			armyLvList.Add(level);
			// Every copy shares the same dictionary instance, and armyLvList gets -10 here
			// whatever the dictionary says.
			armyDetailList.Add(useInfo);
		}	
	}

	public bool HasNextArmy()
	{
		return (cursor < armyList.Count);
	}
	
	public global::Definition CurrentArmyDef()
	{
		global::Definition def = (global::Definition)armyList[cursor];
		return def;
	}
	
	public int CurrentArmyLv()
	{
		// Reads the level from the detail entry at the cursor, which gives -10 when the level was
		// defaulted.
		return int.Parse(armyDetailList[cursor][LevelConfiguration.KEY_LEVEL]);
	}
	
	public bool CurrentArmySummonWithFlying()
	{
		return bool.Parse(armyDetailList[cursor][LevelConfiguration.KEY_AIR]);
	}
	
	public void MoveToNextArmy()
	{
		cursor++;
	}
	
	public void ResetIteration()
	{
		cursor = 0;
	}
	
	public int GetCursor()
	{
		return cursor;
	}
	
	public int ArmyCount()
	{
		return armyList.Count;
	}
}
