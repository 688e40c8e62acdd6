/*
 * Keeps this GameObject only when the current store's name matches the Amazon enum member,
 * destroying it at Start otherwise. It also destroys the object when a service-not-ready handler
 * receives one of five reason strings. The remaining handlers only log what they receive. OnGUI2
 * is not one of Unity's callback names, so its buttons are drawn only if something calls it
 * directly.
 */
using UnityEngine;
using System.Collections.Generic;

public class GameCircleController : MonoBehaviour
{

    private static Dictionary<string, int> lu;

    void Start()
    {
        // Any other store removes the whole GameObject, so none of its handlers keep running
        // there.
        if (Manager.CurrentStore == System.Enum.GetName(typeof(Manager.Store), Manager.Store.Amazon))
        {
            Debug.Log("Initializing GameCircle");
        }
        else
        {
            Destroy(this.gameObject);
        }
    }
    
    void ServiceReadyHandler() {
        Debug.Log("ServiceReadyHandler receive");
    }

    void ServiceNotReadyHandler(string param) {
        Debug.Log("GameCircleController ServiceNotReadyHandler receive "+param);

        // These five reasons remove the GameObject. Any other reason string is only logged and the
        // object stays.
        switch (param)
        {
            case "CANNOT_AUTHORIZE":
            case "CANNOT_BIND":
            case "NOT_AUTHENTICATED":
            case "NOT_AUTHORIZED":
            case "SERVICE_NOT_OPTED_IN":
                Destroy(this.gameObject);
                break;
            default:
                break;
        }
    }

    void SyncFailHandler(string err) {
        Debug.Log("SyncFailHandler receive " + err);
    }

    void NewGameDataHandler() {
        Debug.Log("NewGameDataHandler receive");
    }


    /// <summary>
    /// Lays the buttons out in a right-aligned column 320 wide. x is Screen.width - 325, and y is
    /// pre-incremented by 60 (height 50 plus a 10 gap) before each button, so the first sits at y
    /// 65 and the second at 125. The initial x of 5 is overwritten.
    /// </summary>
    void OnGUI2() {
        float x = 5;
        float y = 5;
        float width = 320;
        float height = 50;
        float spacing = height + 10;

        x = Screen.width - width - 5;    // right side
        y = 5;

        if (GUI.Button(new Rect(x, y += spacing, width, height), "Show Achievements Overlay"))
        {
        }

        if (GUI.Button(new Rect(x, y += spacing, width, height), "Set Popup Location"))
        {
        }

        if (GUI.Button(new Rect(x, y += spacing, width, height), "Load Icon"))
        {
        }
        if (GUI.Button(new Rect(x, y += spacing, width, height), "Whisper Sync Synchronize Progress"))
        {
        }
        if (GUI.Button(new Rect(x, y += spacing, width, height), "Dump Sync Directory To Log")) {
        }
        if (GUI.Button(new Rect(x, y += spacing, width, height), "Whisper Sync Synchronize"))
        {
        }

        if (GUI.Button(new Rect(x, y += spacing, width, height), "Whisper Sync Request Revert"))
        {
        }
    }
}
