/*
 * Holds an inspector-assigned array of popups and has no behavior of its own.
 */
using UnityEngine;

public class PopupRoot : MonoBehaviour
{
    public BasicPopup[] preloadPopupList;
}
