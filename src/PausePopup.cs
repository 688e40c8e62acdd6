/*
 * Drives the in-game pause menu with continue, restart and exit buttons, whose labels can be
 * replaced from the attribute hash. Restart and exit do not act at once: each opens a Message
 * confirmation through PopupManager, sets isShowingAlert, and acts only when its callback receives
 * Confirm. Escape closes an open confirmation by hiding the last popup, or otherwise resumes.
 * Every path that closes this popup reports a response to responseHandler first and then hides it
 * by showTicket.
 */
using System;
using System.Collections;
using UnityEngine;

public class PausePopup : BasicPopup
{
    public const string ATTKEY_POPUP_CONTINUE_BTN_LABLE = "ContinueButtonLabel";
    public const string ATTKEY_POPUP_EXIT_BTN_LABLE = "ExitButtonLabel";
    public const string ATTKEY_POPUP_RESTART_BTN_LABLE = "RestartButtonLabel";


    [SerializeField]
    private UILabel continueButtonLabel;
    [SerializeField]
    private UILabel restartButtonLabel;
    [SerializeField]
    private UILabel exitButtonLabel;

    [SerializeField]
    private GameObject continueButtonGO;
    [SerializeField]
    private GameObject restartButtonGO;
    [SerializeField]
    private GameObject exitButtonGO;

    private Definition def;

    private bool isShowingAlert = false;
    private bool pressWin = false;

    /// <summary>
    /// Each button is wired only if it is assigned in the inspector.
    /// </summary>
    protected override void OnEnable()
    {
        if (continueButtonGO)
        {
            UIEventListener.Get(continueButtonGO).onClick += onResumeGame;
        }

        if (restartButtonGO)
        {
            UIEventListener.Get(restartButtonGO).onClick += onRestartPressed;
        }

        if (exitButtonGO)
        {
            UIEventListener.Get(exitButtonGO).onClick += onExitPressed;
        }
    }

    protected override void Update()
    {
        // Escape is read only while the popup is both showing and ready; with an alert open, it
        // hides the topmost popup instead of resuming.
        if (isShowing && isReady && InputControl.TryKeyDown(KeyCode.Escape))
        {
            if (isShowingAlert)
            {
                isShowingAlert = false;
                Manager.PopupManager.HideLastPopup();
            }
            else
            {
                onResumeGame(null);
            }
        }
    }


    public override void SetupUI(Hashtable pAttributeHash)
    {
        base.SetupUI(pAttributeHash);
        if (continueButtonLabel && pAttributeHash.ContainsKey(ATTKEY_POPUP_CONTINUE_BTN_LABLE))
        {
            continueButtonLabel.text = (string)pAttributeHash[ATTKEY_POPUP_CONTINUE_BTN_LABLE];
        }

        if (exitButtonLabel && pAttributeHash.ContainsKey(ATTKEY_POPUP_EXIT_BTN_LABLE))
        {
            exitButtonLabel.text = (string)pAttributeHash[ATTKEY_POPUP_EXIT_BTN_LABLE];
        }

        if (restartButtonLabel && pAttributeHash.ContainsKey(ATTKEY_POPUP_RESTART_BTN_LABLE))
        {
            restartButtonLabel.text = (string)pAttributeHash[ATTKEY_POPUP_RESTART_BTN_LABLE];
        }
    }

    public void onRestartPressed(GameObject go)
    {
        Debug.Log("onRestartPressed");
        // Clicks are ignored unless the popup is both ready and showing.
        if (isReady && isShowing)
        {
            // ConfirmRestart receives the answer from the message popup built from the "restart"
            // message settings.
            Manager.PopupManager.ShowPopup(PopupType.Message, ConfirmRestart, ConfigGroup.PopupConfig.GetMessageSettingHash("restart"));
            isShowingAlert = true;
        }
    }

    public void onResumeGame(GameObject go)
    {
        Debug.Log("onResumeGame");
        if (isReady && isShowing)
        {
            if (responseHandler != null)
            {
                // Resuming reports Cancel to the caller before hiding.
                responseHandler(PopupResponse.Cancel);
            }
            Manager.PopupManager.HidePopup(showTicket);
        }
    }

    public void onExitPressed(GameObject go)
    {
        Debug.Log("onExitPressed");
        if (isReady && isShowing)
        {
            Manager.PopupManager.ShowPopup(PopupType.Message, ConfirmExit, ConfigGroup.PopupConfig.GetMessageSettingHash("exit"));
            isShowingAlert = true;
        }
    }


    /// <summary>
    /// Cancel and Close only clear isShowingAlert; any other response besides Confirm is ignored
    /// and leaves the flag set.
    /// </summary>
    private void ConfirmExit(PopupResponse response)
    {
        switch (response)
        {
            case PopupResponse.Cancel:
                isShowingAlert = false;
                break;
            case PopupResponse.Close:
                isShowingAlert = false;
                break;
            case PopupResponse.Confirm:
                Manager.UserProfileManager.ActiveTutorial = false;
                Manager.Audio.StopBackgroundMusic();
                // The pause popup is closed only while it is still ready and showing, but the
                // tutorial save and the scene load below run either way.
                if (isReady && isShowing)
                {
                    if (responseHandler != null)
                    {
                        responseHandler(PopupResponse.Close);
                    }
                    Manager.PopupManager.HidePopup(showTicket);
                }
                // The profile is saved only the first time, while isPassedTutorial is still false.
                if (!Manager.UserProfileManager.isPassedTutorial)
                {
                    Manager.UserProfileManager.isPassedTutorial = true;
                    Manager.UserProfileManager.GetSelectedProfile().SaveUserProfile();
                }
                Debug.Log("ConfirmExit - LastScene :" + Enum.GetName(typeof(Scene), Manager.SceneManager.LastScene));
                // Returns to Option when that was the last scene; any other last scene leads to
                // MapSelection.
                if (Manager.SceneManager.LastScene == Scene.Option)
                {
                    Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.Option);
                }
                else
                {
                    Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.MapSelection);
                }

                break;
        }
    }

    private void ConfirmRestart(PopupResponse response)
    {

        switch (response)
        {
            case PopupResponse.Cancel:
                isShowingAlert = false;
                break;
            case PopupResponse.Close:
                isShowingAlert = false;
                break;
            // Confirm reports Confirm, not Close, to the caller, then reloads PlayGame.
            case PopupResponse.Confirm:
                if (isReady && isShowing)
                {
                    if (responseHandler != null)
                    {
                        responseHandler(PopupResponse.Confirm);
                    }
                    Manager.PopupManager.HidePopup(showTicket);
                }
                Manager.SceneManager.LoadSceneWithLoadingScreen(Scene.PlayGame);
                break;
        }
    }

    /// <summary>
    /// Draws debug Win and Lose buttons during the tutorial; a GUI.color alpha of 0 makes them
    /// invisible yet still clickable. Both are 100x100 at mid-height, Win on the right edge and
    /// Lose on the left; on a 1920x1080 screen Win spans x 1820 to 1920 and y 490 to 590.
    /// </summary>
    public void OnGUI2()
    {
        if (Manager.UserProfileManager.ActiveTutorial)
        {
            GUI.color = new Color(0, 0, 0, 0);
            if (GUI.Button(new Rect(Screen.width - 100, Screen.height / 2 - 50, 100, 100), "Win"))
            {
                pressWin = true;
                LevelManager manager = GameObject.Find("GameCore").GetComponent<LevelManager>();
                // Win ends the level through the LevelManager on the GameObject named GameCore.
                manager.ProcessGameEnd(PlayerWinLose.Win);
            }
            if (GUI.Button(new Rect(0, Screen.height / 2 - 50, 100, 100), "Lose"))
            {
                UnitManager manager = GameObject.Find("GameCore").GetComponent<UnitManager>();
                // Lose deals damage equal to the home portal's MaxHp.
                manager.HomePortal.DealDamage(manager.HomePortal.MaxHp);
            }


            if (pressWin)
            {
                // After Win has been pressed, the reminder is drawn opaque over Win's hidden area.
                GUI.color = new Color(1, 1, 1, 1);
                GUI.Label(new Rect(Screen.width - 100, Screen.height / 2 - 50, 100, 100), "Pressed \"Win\"\nPress continue and wait to win");
            }
        }
    }
}
