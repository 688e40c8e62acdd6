/*
 * Forwards OnClick to the assigned popup's OnClickClose, passing this GameObject.
 */
using UnityEngine;

public class PopupCancel:MonoBehaviour
{
    public  BasicPopup popController;
    public void OnClick() {
        popController.OnClickClose(this.gameObject);
    }
}
