/*
 * Keeps a stack of on-screen popups, cloned from prefabs registered by popup type and found under
 * a scene object named "PopupRoot". Every ShowPopup overload ends in the Hashtable version. That
 * version clones the prefab, gives it a ticket and records the ticket in two places: a dictionary
 * for lookup and a list whose last entry is the top popup. A ticket encodes the popup type and its
 * stack depth, and that depth also sets the UI panel depth. A flag blocks new popups from a
 * successful show until OnPopupShowFinished or OnPopupHideFinished clears it. Loading a level
 * rebinds to the new root and forgets every tracked popup.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;

public class PopupManager : MonoBehaviour
{
    #region Public Const Strings
    //============================
    public const string KEY_POPUP_TYPE = "PopupType";
    public const string POPUP_RESOURCE_PATH = "Popup/";
    //============================
    #endregion

    #region Prefab List
    //============================
    private Dictionary<int, BasicPopup> popupPrefabs;

    /// <summary>
    /// Live popups by ticket. It holds the same tickets as popupListSequence: the list keeps show
    /// order, and the dictionary gives lookup. The prefab table above it has one prefab per type,
    /// keyed by the enum's int value.
    /// </summary>
    private Dictionary<int, BasicPopup> popupSequence;
    /// <summary>
    /// Tickets in show order. The last element is the topmost popup, and GetLastPopupZ,
    /// HideLastPopup and HandleBackButtonDown all read it.
    /// </summary>
    private List<int> popupListSequence;

    private GameObject popupRoot;
    private PopupRoot popupMono;
    private Camera popupCam;
    private InGameObjectCollector uiCollector;
    //============================
    #endregion

    #region UI Components
    //============================
    bool isPopping = false;
    public UIRoot uiRoot
    {
        get
        {
            // Reads the UIRoot component from the current root on every call, and returns null
            // when no root was found.
            if (popupRoot)
                return popupRoot.GetComponent<UIRoot>();
            else
                return null;
        }
    }
    public Camera PopupCamera
    {
        get
        {
            return popupCam;
        }
    }
    public InGameObjectCollector UICollector
    {
        get
        {
            return uiCollector;
        }
    }
    //============================
    #endregion


    #region System UI Flags
    //============================
    public bool IsShowing
    {
        // Counts the ordered list, while NumOfPopupOnTop counts the dictionary. ShowPopup and
        // HidePopup update both together, so they normally agree.
        get
        {
            return popupListSequence.Count > 0;
        }
    }
    /// <summary>
    /// True from a successful ShowPopup until an animation-finished callback clears it. While it is
    /// true, ShowPopup refuses and returns null, so a second popup cannot start while one is being
    /// shown.
    /// </summary>
    public bool IsPopping
    {
        get
        {
            return isPopping;
        }
    }

    //============================
    #endregion


    public int NumOfPopupOnTop()
    {
        return popupSequence.Count;
    }
    #region Mono Process
    //============================
    public void Awake()
    {
        popupPrefabs = new Dictionary<int, BasicPopup>();
        popupSequence = new Dictionary<int, BasicPopup>();
        popupListSequence = new List<int>();

        // The root is found by name. Without it the component disables itself, and every entry
        // point that checks enabled returns early.
        popupRoot = GameObject.Find("PopupRoot");
        if (popupRoot == null)
        {
            this.enabled = false;
            return;
        }
        this.enabled = true;
        popupMono = popupRoot.GetComponent<PopupRoot>();
        foreach (BasicPopup tPopPc in popupMono.preloadPopupList)
        {
            // Dictionary.Add throws if two preloaded prefabs report the same popup type.
            popupPrefabs.Add((int)tPopPc.GetPopupType(), tPopPc);
        }

        uiCollector = popupRoot.GetComponent<InGameObjectCollector>();
        popupCam = popupRoot.GetComponentInChildren<Camera>();
    }
    /// <summary>
    /// Unity calls this after a scene loads. It rebinds to the new scene's PopupRoot, drops every
    /// tracked popup without calling Hide, and rebuilds the prefab table from the new preload list,
    /// so prefabs added through AddPopController are lost. When no root exists it returns before
    /// the clears, and the old tickets stay in the collections.
    /// </summary>
    public void OnLevelWasLoaded(int level)
    {
        popupRoot = GameObject.Find("PopupRoot");
        if (popupRoot == null)
        {
            this.enabled = false;
            return;
        }
        this.enabled = true;
        popupMono = popupRoot.GetComponent<PopupRoot>();


        uiCollector = popupRoot.GetComponent<InGameObjectCollector>();
        popupCam = popupRoot.GetComponentInChildren<Camera>();


        try
        {
            popupSequence.Clear();
        }
        catch (Exception e)
        {
            Debug.Log("Exception on clear popupSequence " + e.Message);
        }
        try
        {
            popupListSequence.Clear();
        }
        catch (Exception e)
        {
            Debug.Log("Exception on clear popupSequence " + e.Message);
        }
        if (popupPrefabs != null)
            popupPrefabs.Clear();
        else
        {
            popupPrefabs = new Dictionary<int, BasicPopup>();
        }
        foreach (BasicPopup tPopPc in popupMono.preloadPopupList)
        {
            popupPrefabs.Add((int)tPopPc.GetPopupType(), tPopPc);
        }
        // Reset so that a show started in the previous scene cannot block ShowPopup in the new
        // one.
        isPopping = false;
    }
    /// <summary>
    /// Registers a prefab at runtime. The first prefab for a type wins, and later ones for the same
    /// type are ignored.
    /// </summary>
    public void AddPopController(BasicPopup pc)
    {
        if (popupPrefabs == null)
        {
            popupPrefabs = new Dictionary<int, BasicPopup>();
        }

        if (!popupPrefabs.ContainsKey((int)pc.GetPopupType()))
        {
            popupPrefabs.Add((int)pc.GetPopupType(), pc);
        }
    }
    //============================
    #endregion

    #region Show Popup
    //============================
    /// <summary>
    /// 無回呼
    /// </summary>
    public BasicPopup ShowPopup(PopupType pType)
    {
        return ShowPopup(pType, null);
    }
    /// <summary>
    /// 有回呼
    /// </summary>
    public BasicPopup ShowPopup(PopupType pType, BasicPopup.PopupHandler pReceiver)
    {
        return ShowPopup(pType, pReceiver, null);
    }
    /// <summary>
    /// The type is nullable, so a null type returns null. The type is written into the hash only
    /// when the hash lacks KEY_POPUP_TYPE, so a type already in the caller's hash takes precedence
    /// over pType.
    /// </summary>
    public BasicPopup ShowPopup(PopupType? pType, BasicPopup.PopupHandler pReceiver, Hashtable pAttributeHash)
    {
        if (pType == null)
        {
            return null;
        }
        if (pAttributeHash == null)
        {
            pAttributeHash = new Hashtable();
        }
        if (!pAttributeHash.ContainsKey(KEY_POPUP_TYPE))
        {
            pAttributeHash.Add(KEY_POPUP_TYPE, pType);
        }

        return ShowPopup(pReceiver, pAttributeHash);

    }
    /// <summary>
    /// Hashtable.Add throws if a receiver is given and the hash already has a "PopupHandler" entry,
    /// so callers passing a handler must not pre-fill that key.
    /// </summary>
    public BasicPopup ShowPopup(BasicPopup.PopupHandler pReceiver, Hashtable pAttributeHash)
    {
        if (pAttributeHash == null)
        {
            pAttributeHash = new Hashtable();
        }
        if (pReceiver != null)
            pAttributeHash.Add("PopupHandler", pReceiver);
        return ShowPopup(pAttributeHash);
    }
    /// <summary>
    /// Shows nothing and returns null when the component is disabled, a show is still in progress,
    /// the hash is null or has no type, or no prefab is registered for the type.
    /// </summary>
    public BasicPopup ShowPopup(Hashtable pAttributeHash)
    {
        if (!this.enabled)
        {
            return null;
        }
        if (isPopping)
        {
            return null;
        }
        if (pAttributeHash == null)
        {
            return null;
        }
        if (!pAttributeHash.ContainsKey(KEY_POPUP_TYPE))
        {
            return null;
        }

        PopupType tType;
        // The type may be the enum value itself or its name as a string, parsed ignoring case. An
        // unknown name makes Enum.Parse throw, and any other value type fails the string cast.
        if (pAttributeHash[KEY_POPUP_TYPE].GetType() == typeof(PopupType))
            tType = (PopupType)pAttributeHash[KEY_POPUP_TYPE];
        else
            tType = (PopupType)Enum.Parse(typeof(PopupType), (string)pAttributeHash[KEY_POPUP_TYPE], true);
        // The ticket is computed before it joins the list, so the panel depth below gets the same
        // depth value. Example: with an empty stack, a type-3 popup gets ticket 300 and depth 0. A
        // type-5 popup shown over it gets z = 300 % 100 + 1 = 1, ticket 501 and depth 100.
        int ticket = GetNewTicket(tType);

        if (popupPrefabs.ContainsKey((int)tType))
        {
            isPopping = true;
            // Add throws if the caller's hash already holds "PopupShowTicket". The ticket reaches
            // the popup only through this hash, which is passed to SetupPopUp below.
            pAttributeHash.Add("PopupShowTicket", ticket);
            BasicPopup tPopPc = (BasicPopup)Instantiate(popupPrefabs[(int)tType]);
            Radical.SetParent(tPopPc.gameObject, popupCam.gameObject);
            // Scale is reset right after parenting, and position is reset further down, after
            // SetupPopUp has run.
            tPopPc.transform.localScale = Vector3.one;

            tPopPc.SetupPopUp(pAttributeHash);
            UIPanel panel = tPopPc.GetComponent<UIPanel>();
            if (panel != null)
            {
                panel.depth = GetLastPopupZ() * 100;
            }
            tPopPc.transform.localPosition = Vector3.zero;
            tPopPc.Show();

            // Both collections must receive the ticket together, or IsShowing and NumOfPopupOnTop
            // disagree.
            popupSequence.Add(ticket, tPopPc);
            popupListSequence.Add(ticket);

            return tPopPc;
        }

        return null;
    }

    public int GetNewTicket(PopupType pType)
    {
        // popupType*100 + zOrder
        return (int)pType * 100 + GetLastPopupZ();
    }
    /// <summary>
    /// Returns one above the top popup's depth, read from the last two digits of its ticket, or 0
    /// when nothing is shown. Only the top ticket is read, so hiding a lower popup does not change
    /// the next depth.
    /// </summary>
    public int GetLastPopupZ()
    {
        if (popupListSequence.Count < 1)
        {
            return 0;
        }
        int lastTicket = popupListSequence[popupListSequence.Count - 1];
        return ((lastTicket % 100) + 1);
    }
    //============================
    #endregion

    #region Hide Popup
    //============================
    public void HidePopup(int ticket)
    {
        if (!this.enabled)
        {
            return;
        }
        // Calls Hide and stops tracking the popup at once. isPopping is not set here;
        // OnPopupHideFinished clears it later.
        if (popupSequence.ContainsKey(ticket))
        {
            BasicPopup pc = popupSequence[ticket];
            pc.Hide();
            popupSequence.Remove(ticket);
            for (int i = 0; i < popupListSequence.Count; i++)
            {
                if (popupListSequence[i] == ticket)
                {
                    popupListSequence.Remove(popupListSequence[i]);
                }
            }
        }
        // Runs on every enabled call, even when the ticket is unknown.
        Manager.M3Wrapper.GetCreditsAndMessages();
    }
    public BasicPopup GetPopupByTicket(int ticket)
    {
        if (popupSequence.ContainsKey(ticket))
        {
            return popupSequence[ticket];
        }
        return null;
    }

    /// <summary>
    /// Hides whatever was shown last. Returns false when disabled, when nothing is shown, or when
    /// the top ticket has no matching popup.
    /// </summary>
    public bool HideLastPopup()
    {
        if (!this.enabled)
        {
            return false;
        }
        if (popupSequence.Count < 1 || popupListSequence.Count < 1)
        {
            
            return false;
        }
        int tTicket = popupListSequence[popupListSequence.Count - 1];
        if (popupSequence.ContainsKey(tTicket))
        {
            HidePopup(tTicket);
            return true;
        }
        return false;
    }
    public BasicPopup GetPopupByType(PopupType pType)
    {
        if (!this.enabled)
        {
            return null;
        }
        if (popupSequence.Count < 1 || popupListSequence.Count < 1)
        {
            return null;
        }
        // Dictionary order is not show order, so when several popups share a type, any one of them
        // may be returned.
        foreach (BasicPopup t_pc in popupSequence.Values)
        {
            if (t_pc.GetPopupType() == pType)
            {
                return t_pc;
            }
        }
        return null;
    }
    public bool ForceHidePopup(PopupType pType)
    {
        BasicPopup t_pc = GetPopupByType(pType);
        if (t_pc == null)
        {
            return false;
        }
        // The popup's own showTicket is the hide key, so it must match the ticket the popup was
        // registered under.
        HidePopup(t_pc.showTicket);
        return true;
    }
    //============================
    #endregion

    #region Animation Callback
    //============================
    public void OnPopupShowFinished(BasicPopup sender)
    {
        // Called when a popup's show or hide animation ends. It re-enables ShowPopup before
        // handing control back to the popup.
        isPopping = false;
        sender.FinishShow();
    }
    public void OnPopupHideFinished(BasicPopup sender)
    {
        isPopping = false;
        sender.FinishHide();
    }
    //============================
    #endregion

    public bool HandleBackButtonDown()
    {
        // Only the topmost popup gets to consume the back button. False means no popup handled it.
        if (!this.enabled)
        {
            return false;
        }
        if (popupSequence.Count < 1 || popupListSequence.Count < 1)
        {
            return false;
        }
        int tTicket = popupListSequence[popupListSequence.Count - 1];
        if (popupSequence.ContainsKey(tTicket))
        {
            BasicPopup bpopc = popupSequence[tTicket];
            return bpopc.HandleBackButtonDown();
        }
        return false;
    }
}
