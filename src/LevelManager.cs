using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;

/// <summary>
/// The level manager.
/// </summary>
public class LevelManager : MonoBehaviour
{
    /// <summary>
    /// Game end event name.
    /// </summary>
    private const string GAME_END_EVENT_NAME = "GameCore/GAME_END";

    /// <summary>
    /// Event name finished.
    /// </summary>
    private const string EVENT_NAME_FINISHED = "FINISHED";

    /// <summary>
    /// Gets or sets the player win lose.
    /// </summary>
    /// <value>
    /// The player win lose.
    /// </value>
    public PlayerWinLose playerWinLose;

    public UnitManager unitManager;

    // victory timer duration
    public float endGameWaitTime = 3;

    MPGenerator mpGenerator;

    // Game Core FSM
    PlayMakerFSM gameCoreFsm;
    GameTimer gameTimer;
    AudioClip winVO;
    AudioClip loseVO;
    bool trigger = false;
    float pauseTimeScale = 1;
    int retryPopupTicket;
    GamePlayMode currentGameMode;
    bool pendingStartGame;

    /// <summary>
    /// Gets or sets the player win lose.
    /// </summary>
    /// <value>
    /// The player win lose.
    /// </value>
    public PlayerWinLose PlayerWinLose
    {
        get
        {
            return playerWinLose;
        }
        set
        {
            playerWinLose = value;
        }
    }

    /// <summary>
    /// Gets or sets the retry popup ticket.
    /// </summary>
    /// <value>
    /// The retry popup ticket.
    /// </value>
    public int RetryPopupTicket
    {
        get
        {
            return retryPopupTicket;
        }

        set
        {
            retryPopupTicket = value;
        }
    }

    public bool PendingStartGame
    {
        get { return pendingStartGame; }
    }

    public bool IsClickEndGameCancelButton { get; set; }

    /// <summary>
    /// Gets the current level.
    /// </summary>
    /// <value>
    /// The current level.
    /// </value>
    public static int CurrentLevel { get; private set; }

    private int pvpAwardPoint = 0;

    public int PvpAwardPoint
    {
        get
        {
            return pvpAwardPoint;
        }
        set
        {
            pvpAwardPoint = value;
        }
    }

    /// <summary>
    /// Awake this instance.
    /// </summary>
    public void Awake()
    {
        // Reads the selected profile once here, so the game mode and stage level stay fixed for
        // the life of this component even if the profile changes later.
        UserProfileManager profileManager = Manager.UserProfileManager;
        UserProfile profile = profileManager.GetSelectedProfile();

        currentGameMode = profile.GameMode;

        gameTimer = GetComponentInChildren<GameTimer>();
        mpGenerator = GetComponent<MPGenerator>();

        // Gets playmaker Fsm component
        gameCoreFsm = GetComponent<PlayMakerFSM>();

        // Set before the mode switch, so CurrentLevel is updated in every mode, while the timer
        // and voice clips are loaded only for PVE.
        CurrentLevel = ConfigGroup.DungeonConfig.GetStageLevel(profile.CurrentDungeon, profile.CurrentStage);

        // Only PVE has a case, so in other modes the timer keeps its default limit, winVO
        // and loseVO stay null, and pendingStartGame keeps its field default.
        switch (currentGameMode)
        {
            case GamePlayMode.PVE:
                pendingStartGame = false;


                Debug.Log("****** [PVE] " + profile.CurrentDungeon.ToString("00") + "-" + profile.CurrentStage.ToString("00") + " A Start of stage ");

                LevelDefinition currentLevelDef = ConfigGroup.LevelConfig.GetLevel(CurrentLevel);

                // If there is no "timeLimit" entry, the timer keeps whatever limit it already had.
                // Single.Parse throws on text it cannot parse, so a bad value stops Awake here.
                if (currentLevelDef.LevelSetting.ContainsKey("timeLimit"))
                {
                    gameTimer.TimeLimit = Single.Parse(currentLevelDef.LevelSetting["timeLimit"], System.Globalization.CultureInfo.InvariantCulture);
                }

                // M3 trace
                Hashtable hashtable = new Hashtable();
                hashtable.Clear();
                hashtable.Add("Hero", profile.SelectedHeroKey);
                M3Wrapper.Report("[PVE] " + profile.CurrentDungeon.ToString("00") + "-" + profile.CurrentStage.ToString("00") + " A Start of stage ", hashtable);

                //Load victory VO
                string unitKey = profile.SelectedHeroKey;
                Definition def = ConfigGroup.ArmyUnitConfig.GetDefinitionByInternalKey(unitKey);
                string path = null;

                if (def != null && def.AttributeMap.ContainsKey("VictoryVOCount"))
                {
                    // Random.Range with int arguments excludes the upper bound, so with
                    // VictoryVOCount 3 the clip is one of Victory00, Victory01 or Victory02. A
                    // count of 0 gives Range(0,0), which returns 0, so Victory00 is requested.
                    int maxVictoryVO = System.Int32.Parse((string)def.AttributeMap["VictoryVOCount"]);
                    path = "Sound/VO/Victory/" + def.Key + "/Victory" + UnityEngine.Random.Range(0, maxVictoryVO).ToString("00");
                    // Resources.Load returns null when no asset exists at the path, and the cast
                    // passes the null through, so a missing clip leaves winVO null instead of
                    // throwing.
                    this.winVO = (AudioClip)Resources.Load(path);
                }

                path = "Sound/VO/Victory/Lose";
                this.loseVO = (AudioClip)Resources.Load(path);
                break;
        }
    }

    /// <summary>
    /// Called when the <see cref="LevelManager"/> instance is disabled.
    /// </summary>
    public void OnDisable()
    {
    }

    /// <summary>
    /// Start this instance.
    /// </summary>
    public void Start()
    {
        if (unitManager == null)
        {
            unitManager = GetComponent<UnitManager>();
        }
        // Subscribes once per Start. Nothing here unsubscribes, so unitManager keeps a reference
        // to this handler after the object is disabled.
        unitManager.winLoseHandler += CheckWinLose;
    }

    /// <summary>
    /// Checks the win lose.
    /// </summary>
    /// <param name="sender">Sender.</param>
    public void CheckWinLose(object sender)
    {
        // A sender that is not a UnitManager leaves the result at Normal, so the call does
        // nothing.
        PlayerWinLose result = PlayerWinLose.Normal;
        if (sender is UnitManager)
        {
            UnitManager checkObj = (UnitManager)sender;

            result = checkObj.CheckWinLose();
        }

        // Ignores Normal and any result once one is already stored, so repeated checks after
        // the end do not restart the end sequence.
        if (playerWinLose == PlayerWinLose.Normal && result != PlayerWinLose.Normal)
        {
            ProcessGameEnd(result);
        }
    }

    /// <summary>
    /// Processes the game end.
    /// </summary>
    /// <param name="playerWinLose">Player win lose.</param>
    public void ProcessGameEnd(PlayerWinLose playerWinLose)
    {
        // Only the first decided result is stored. A later call with a different result still
        // rebroadcasts and restarts the coroutine, but keeps the stored outcome.
        if (this.playerWinLose == PlayerWinLose.Normal)
        {
            this.playerWinLose = playerWinLose;
            if (this.playerWinLose == PlayerWinLose.Draw)
            {
                // Set time to Time Limit
                gameTimer.EllapsedTime = gameTimer.TimeLimit;
            }
            else if (this.playerWinLose == PlayerWinLose.Win)
            {
                endGameWaitTime = 1.5f;
            }
            else
            {
                endGameWaitTime = 1.5f;
            }
        }

        switch (currentGameMode)
        {
            case GamePlayMode.PVE:
                // Broadcasts the parameter, not the stored field, so callers that skip
                // CheckWinLose can broadcast a result that differs from the stored one.
                unitManager.BroadcastWinLoseEvent(UnitOwner.Player, playerWinLose);
                // For PVE, every result other than Win sends Win to the enemy, so a Draw
                // reports the enemy as the winner here.
                unitManager.BroadcastWinLoseEvent(UnitOwner.Enemy, playerWinLose == PlayerWinLose.Win ? PlayerWinLose.Lose : PlayerWinLose.Win);
                unitManager.StopWaveResolver();
                break;
            default:
                unitManager.BroadcastWinLoseEvent(UnitOwner.Player, playerWinLose);


                // For the other modes, Draw falls into the last branch and the enemy is also told
                // Win.
                if (playerWinLose == PlayerWinLose.Win)
                {
                    unitManager.BroadcastWinLoseEvent(UnitOwner.Enemy, PlayerWinLose.Lose);
                }
                else if (playerWinLose == PlayerWinLose.Lose)
                {
                    unitManager.BroadcastWinLoseEvent(UnitOwner.Enemy, PlayerWinLose.Win);
                }
                else
                {
                    unitManager.BroadcastWinLoseEvent(UnitOwner.Enemy, PlayerWinLose.Win);
                }
                Debug.Log("local cal " + pvpAwardPoint);
                break;
        }
        // Stopping by name first keeps only one end sequence running when ProcessGameEnd is called
        // more than once. This only works because the coroutine is started by its string name.
        StopCoroutine("WaitForSecondsGameEnd");
        StartCoroutine("WaitForSecondsGameEnd");
    }

    /// <summary>
    /// Wait count down before calling the method to change state
    /// </summary>
    /// <returns>
    /// The for seconds game end.
    /// </returns>
    IEnumerator WaitForSecondsGameEnd()
    {
        // Only PVE waits endGameWaitTime before the end sounds. Other modes go straight to
        // stopping the music.
        if (currentGameMode == GamePlayMode.PVE)
        {
            yield return new WaitForSeconds(endGameWaitTime);
        }

        Manager.Audio.StopBackgroundMusic();
        float waitTime = 1f;
        // Any result other than Win, including Draw, plays the defeat effect.
        if (playerWinLose == PlayerWinLose.Win)
        {
            // Victory sound effect
            Manager.Audio.SoundControl.PlaySFX(0, false);

            if (winVO != null)
            {
            }
        }
        else
        {
            // Defeated sound effect
            Manager.Audio.SoundControl.PlaySFX(1, false);

            if (loseVO != null)
            {
            }
        }

        // unitManager.GameFinish is called before the 1 second wait, while the timer and MP
        // generator are stopped only after it.
        unitManager.GameFinish();
        // WaitForSeconds uses scaled time, so if the game is paused with timeScale 0 here, the
        // game end event is held back until the game is unpaused.
        yield return new WaitForSeconds(waitTime);

        // wavecounter stop trigger
        mpGenerator.TriggerTimer = trigger;
        // stop timer
        gameTimer.StopTimer();
        if (gameCoreFsm != null)
        {
            gameCoreFsm.SendEvent(GAME_END_EVENT_NAME);
        }
    }

    public void SendGameEndRequest()
    {
    }

    /// <summary>
    /// Update this instance.
    /// </summary>
    public void Update()
    {
        switch (currentGameMode)
        {
            case GamePlayMode.PVE:
                // A TimeLimit of 0 means no time limit. The check on playerWinLose stops time-up
                // from firing again every frame after a result is set.
                if (gameTimer.IsTimeUp() && gameTimer.TimeLimit != 0 && playerWinLose == PlayerWinLose.Normal)
                {
                    unitManager.ProcessTimeUp();
                    // If CheckWinLose still returns Normal after time-up, this block runs again on
                    // the next frame.
                    CheckWinLose(unitManager);
                }
                break;
        }
    }

    public void OnDestroy()
    {
        Debug.Log("levelManager destroy");
    }

    /// <summary>
    /// To check if the game is paused or not.
    /// </summary>
    /// <returns>
    /// If the game is paused will return true.
    /// </returns>
    public bool isGamePaused()
    {
        return trigger;
    }

    /// <summary>
    /// function for pausing and unpausing the game, 
    /// use in conjunction with checking if the game is pause in a certain object or class
    /// </summary>
    public void PauseInGame()
    {
        // Each call toggles the pause state, so calls must come in pause and resume pairs.
        trigger = !trigger;
        if (trigger)
        {
            // Saves the time scale in use before pausing so that resuming restores it, not a fixed
            // 1.
            pauseTimeScale = Time.timeScale;
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = pauseTimeScale;
        }
    }

    public void PressQuitMessage(PopupResponse response)
    {
        switch (response)
        {
            case PopupResponse.Confirm:
                // gameCoreFsm is not checked for null here, unlike in the game end coroutine.
                gameCoreFsm.SendEvent(EVENT_NAME_FINISHED);
                break;
            case PopupResponse.Cancel:
                break;
            case PopupResponse.Close:
                break;
        }
    }
}
