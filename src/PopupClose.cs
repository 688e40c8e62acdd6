/*
 * Forwards Onclick to the assigned popup's OnClickClose, passing this GameObject.
 */
using UnityEngine;
public class PopupClose:MonoBehaviour
{
    public  BasicPopup popController;
    public void Onclick() {
        popController.OnClickClose(this.gameObject);
    }
}
