/*
 * Lets code end a buff effect by sending a named event to its PlayMaker state machine.
 */
using UnityEngine;

public class BuffEffect : MonoBehaviour
{
    private const string FINISH_EFFECT_EVENT_NAME = "FINISH_EFFECT";

    [SerializeField]
    private PlayMakerFSM fsm;

    /// <summary>
    /// Play finising animation
    /// </summary>
    public void Finish()
    {
        fsm.SendEvent(FINISH_EFFECT_EVENT_NAME);
    }
}
