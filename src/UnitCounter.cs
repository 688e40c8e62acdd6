/*
 * Tracks the units summoned on each side of a battle: who is alive, how many of each summon key
 * the player has out, which units have died, and which unit stands at each whole-number z
 * position. AddSummonCounter records a unit when it spawns, and ReduceSummonCounter moves it from
 * the spawn records to a kill list when it dies. IsValidSpwan checks the player's live counts
 * against per-key limits before a summon. CalculatePVPAward compares the two kill lists.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;
using System;

public class UnitCounter
{
    #region Field
    private string[] summonHeroKey;
    private Dictionary<string, int> restrictSummonDict;
    private Dictionary<string, int> playerSummonDict;
    private Dictionary<string, Character> playerSpawnList;
    private Dictionary<string, Character> enemySpawnList;
    private Dictionary<string, Character> playerKillList;
    private Dictionary<string, Character> enemyKillList;
    private Dictionary<int, Character> posZDict;
    private int playerSummonCount;
    private int enemySummonCount;
    #endregion

    #region Constructor
    /// <summary>
    /// This constructor leaves summonHeroKey null and the limits empty, so IsValidSpwan returns
    /// true for every key.
    /// </summary>
    public UnitCounter()
    {
        restrictSummonDict = 
            new Dictionary<string, int>();
        playerSummonDict = 
            new Dictionary<string,int>();
        playerSpawnList = 
            new Dictionary<string, Character>();
        enemySpawnList = 
            new Dictionary<string, Character>();
        playerKillList = 
            new Dictionary<string, Character>();
        enemyKillList =
            new Dictionary<string, Character>();
        playerSummonCount = 0;
        enemySummonCount = 0;
        posZDict = new Dictionary<int, Character>();
    }

    /// <summary>
    /// Constructor with summonHeroKey ex.{"A01","A02"...}
    /// </summary>
    public UnitCounter(string[] summonHeroKey)
        : this()
    {
        // SetupRestrictSummonDict iterates this array, so it must be assigned first.
        this.summonHeroKey = summonHeroKey;
        SetupRestrictSummonDict();
    }
    #endregion

    #region Property
    /// <summary>
    /// These accessors hand out and replace the field references themselves, so changes made
    /// through them are seen by the counting methods.
    /// </summary>
    public Dictionary<string, Character> EnemyKillList
    {
        get { return enemyKillList; }
        set { enemyKillList = value; }
    }

    public Dictionary<string, Character> PlayerKillList
    {
        get { return playerKillList; }
        set { playerKillList = value; }
    }

    public int EnemySummonCount
    {
        get { return enemySummonCount; }
        set { enemySummonCount = value; }
    }
    public int PlayerSummonCount
    {
        get { return playerSummonCount; }
        set { playerSummonCount = value; }
    }
    public string[] SummonHeroKey
    {
        get { return summonHeroKey; }
        set { summonHeroKey = value; }
    }
    public Dictionary<string, Character> EnemySpawnList
    {
        get { return enemySpawnList; }
        set { enemySpawnList = value; }
    }
    public Dictionary<string, Character> PlayerSpawnList
    {
        get { return playerSpawnList; }
        set { playerSpawnList = value; }
    }
    public Dictionary<string, int> PlayerSummonDict
    {
        get { return playerSummonDict; }
        set { playerSummonDict = value; }
    }
    public Dictionary<string, int> RestictSummonDict
    {
        get { return restrictSummonDict; }
        set { restrictSummonDict = value; }

    }
    #endregion

    #region Method

    /// <summary>
    /// The lookup key is z truncated toward zero, so 2.7 and 2.2 both map to 2 and -0.5 maps to 0;
    /// returns null when no unit is indexed there.
    /// </summary>
    public Character GetUnitByPositionZ(float z)
    {
        var posKey = (int)z;
        if (posZDict.ContainsKey(posKey))
            return posZDict[posKey];
        return null;
    }

    /// <summary>
    /// Setup Restrict Summon Key For Each Player 1 Ea
    /// </summary>
    private void SetupRestrictSummonDict()
    {
        //Normal Hero
       

        foreach (string key in summonHeroKey)
        {
            // Each key is limited to one live copy; the keys here and the three gacha keys below
            // must all be distinct, or Dictionary.Add throws ArgumentException.
            restrictSummonDict.Add(key, 1);
        }
        //Gacha Hero
        restrictSummonDict.Add("G07", 1);
        restrictSummonDict.Add("G08", 1);
        restrictSummonDict.Add("G09", 1);
    }

    /// <summary>
    /// Check Is Spawn Valid by Summon Key's Restriction
    /// </summary>
    public bool IsValidSpwan(string summonKey)
    {
        var isValid = true;
        // A spawn is refused only when the key has a limit and the player already has that many
        // alive. With limit 1 and one live unit, 1 <= 1 gives false. Keys without a limit, or with
        // no live units, pass.
        if (restrictSummonDict.ContainsKey(summonKey) &&
            playerSummonDict.ContainsKey(summonKey) && 
            restrictSummonDict[summonKey] <= playerSummonDict[summonKey])
            isValid = false;
        return isValid;
    }

    public bool AddSummonCounter(Character character)
    {
        if (character.UnitOwner == UnitOwner.Player)
        {
            // Spawn lists are keyed by SummonName, so a repeated name on the same side makes Add
            // throw.
            playerSpawnList.Add(character.SummonName, character);

            if (playerSummonDict.ContainsKey(character.SummonKey))
                playerSummonDict[character.SummonKey]++;
            else
              playerSummonDict.Add(character.SummonKey,1);

            playerSummonCount++;
        }
        else
        {
            // Enemy summons never touch playerSummonDict, so only player units count toward the
            // limits.
            enemySpawnList.Add(character.SummonName, character);
            
            enemySummonCount++;
        }
        try
        {
            // When two units truncate to the same z, Add throws, the warning below is logged, and
            // the unit already indexed keeps that slot.
            posZDict.Add((int)character.transform.position.z, character);
        }
        catch (ArgumentException ae)
        {
            var key = (int)character.transform.position.z;
            Debug.LogWarning(ae.Message + "\n" + key + ":new -> "+ character.SummonName + ":exist -> " + posZDict[key].SummonName);
        }
        return true;
    }

    public bool ReduceSummonCounter(Character character)
    {
        //ReduceSummonList
        if (character.UnitOwner == UnitOwner.Player)
        {
            //Kill List
            enemyKillList.Add(character.SummonName, character);
            //Spawn List
            if (playerSpawnList.ContainsKey(character.SummonName))
            {
                // The per-key count is lowered only when the unit was still in the spawn list,
                // which keeps a second removal from lowering it twice.
                playerSpawnList.Remove(character.SummonName);
                

                //Summon Dict
                if (playerSummonDict.ContainsKey(character.SummonKey))
                {
                    playerSummonDict[character.SummonKey]--;

                    // Dropping the entry at zero makes IsValidSpwan find no live count for the
                    // key.
                    if (playerSummonDict[character.SummonKey] == 0)
                        playerSummonDict.Remove(character.SummonKey);
                }
                else
                    Assertion.Assert(false, "Dead Unit " + character.SummonName + " cant find in Summon Dict");

                
            }
        }
        else //Enemy
        {
            //Kill List
            playerKillList.Add(character.SummonName, character);
            //Spawn List
            if (enemySpawnList.ContainsKey(character.SummonName))
            {
                enemySpawnList.Remove(character.SummonName);
            }
            
        }

        if (posZDict.ContainsValue(character))
        {
            // The entry is found by value rather than by the unit's current z, so it is removed
            // even if the unit has moved since it was indexed.
            var key = posZDict.FirstOrDefault(x => x.Value == character).Key;
            posZDict.Remove(key);


        }


        return true;
    }

    public int CalculatePVPAward(UnitOwner unitOwner)
    {
        var listInt =new List<int>();
        int killPoint = 0;
        //Player Kill List
        killPoint = playerKillList.Count;
        listInt.Add(killPoint);
        killPoint = 0;
        killPoint = enemyKillList.Count;
        
        listInt.Add(killPoint);
        
        // Each side's award is its kills minus its losses, floored at zero. With 5 enemies killed
        // and 3 player units lost, the player gets 2 and the enemy gets max(0, 3-5) = 0.
        if (unitOwner == UnitOwner.Player)
            return Math.Max(0, listInt[0] - listInt[1]);
        else
            return Math.Max(0, listInt[1] - listInt[0]);
    }

   
    #endregion

}
