/*
 * Runs a lobby countdown popup. After the show animation finishes, an iTween value tween counts
 * from 0 up to countDownLimit over that many seconds and refreshes the label on each update. At
 * the end the popup hides itself and, once hidden, reports Timesup to the response handler.
 */
using System;
using UnityEngine;

public class LobbyPopup : BasicPopup
{
	
    private const float COUNT_DOWN_LIMIT = 60;
    private Definition def;
    private Configuration config;
	
    [SerializeField]
    protected UILabel countDownMessage;
    private float countDownLimit;
    private bool isCompleteCountDown = false;
    public TimesUpHandler timesupHandler;
    public delegate void TimesUpHandler();
	
    public override void FinishShow()
    {
        base.FinishShow();
        if (countDownLimit > 0)
        {
            // The duration equals the range, so the tweened value is elapsed seconds; iTween calls
            // both named methods on this GameObject.
            iTween.ValueTo(gameObject, iTween.Hash("from", 0, "to", countDownLimit, "time", countDownLimit, "easetype", iTween.EaseType.linear, "onupdate", "UpdateCountDown", "oncomplete", "CompleteCountDown"));
        }

    }
	
    public override void FinishHide()
    {
        base.FinishHide();
        if (isCompleteCountDown && responseHandler != null)
        {
            responseHandler(PopupResponse.Timesup);
        }
    }
	
    void UpdateCountDown(float value)
    {
        // The label shows countDownLimit minus elapsed seconds, clamped at 0; with a limit of 60,
        // after 12.4 s it reads "48".
        countDownMessage.text = Math.Max(0, (countDownLimit - value)).ToString("0");
    }
	

	
    public void CompleteCountDown()
    {
        this.Hide();
        isCompleteCountDown = true;
    }
}
