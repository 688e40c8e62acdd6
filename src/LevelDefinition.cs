/*
 * Holds one level's waves and its string-keyed settings, and steps through the waves with a
 * cursor. HasNextWave and MoveToNextWave form the iteration pair, and ResetIterator starts it
 * over. MoveToNextWave also resets the wave's own army cursor and fills in an unset interval.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelDefinition
{
	private int level;
	private IList waveList;
	/// <summary>
	/// Index of the next wave MoveToNextWave will return; it starts at 0.
	/// </summary>
	private int waveCursor;
	private Dictionary<string, string> levelSetting = new Dictionary<string, string>();
	private Dictionary<string, string> limitedItem = new Dictionary<string, string>();
	/// <summary>
	/// Starts null, unlike the other dictionaries, until a caller assigns it.
	/// </summary>
	private Dictionary<string, string> awardItem;
	private Dictionary<string, string> displayEnemy = new Dictionary<string, string>();
	private Dictionary<string, string> stageBackgrounds = new Dictionary<string, string>();
	
	public LevelDefinition ()
	{
		waveList = new ArrayList();
		ResetIterator();
	}

	public int Level {
		get{ return level;}
		set{ level = value;}
	}
	
	public IList WaveList {
		get {
			return waveList;
		}
		set {
			waveList = value;		
		}
	}
	
	public Dictionary<string, string> LevelSetting {
		get{ return levelSetting; }
		set{ levelSetting = value; }
	}
	
	public Dictionary<string, string> LimitedItem {
		get{ return limitedItem; }
		set{ limitedItem = value; }
	}
	
	public Dictionary<string, string> AwardItem {
		get{ return awardItem; }
		set{ awardItem = value; }
	}
	
	public Dictionary<string, string> DisplayEnemy {
		get{ return displayEnemy; }
		set{ displayEnemy = value; }
	}
	
	public Dictionary<string, string> StageBackgrounds {
		get{ return stageBackgrounds; }
		set{ stageBackgrounds = value; }
	}

	public void AddWave(WaveDefinition wave)
	{
		waveList.Add(wave);
	}
	
	public void AddWaveList(ArrayList waveList)
	{
		for (int i = 0 ; i < waveList.Count ; i++) {
			AddWave((WaveDefinition)waveList[i]);
		}
	}

	public bool HasNextWave()
	{
		// Check this before MoveToNextWave, which indexes the list without a bounds check of its
		// own.
		return waveCursor < waveList.Count;	
	}
	
	public WaveDefinition MoveToNextWave()
	{
		// The wave's army cursor is reset so each pass over the level replays the wave from its
		// first army.
		WaveDefinition waveDef = (WaveDefinition) waveList[waveCursor];
		waveDef.ResetIteration();
		if (waveDef.WaveInterval == -1)
		{
			// An interval of -1 means unset. The first wave gets 0 and later waves get
			// levelSetting "waveTimeInterval", so a setting of "5" gives 0, 5, 5 and so on. The
			// value is written into the wave, so later passes keep it, and the key must exist once
			// a second wave is reached.
			waveDef.WaveInterval = (waveCursor == 0)? 0 : int.Parse(levelSetting["waveTimeInterval"]); 
		}
		waveCursor++;
		return waveDef;
	}
	
	public WaveDefinition GetCurrentWave()
	{
		// After MoveToNextWave this is the wave after the one just returned, not the same one.
		return (WaveDefinition)waveList[waveCursor];
	}
	
	public int GetCursor()
	{
		return waveCursor;
	}
	
	public void ResetIterator()
	{
		waveCursor = 0;
	}
}
