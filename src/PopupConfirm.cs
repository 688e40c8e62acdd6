/*
 * Forwards OnClick to the assigned popup's OnClickConfirm, passing this GameObject.
 */
using UnityEngine;
public class PopupConfirm:MonoBehaviour
{
    public  BasicPopup popController;

    public void OnClick() {
        popController.OnClickConfirm(this.gameObject);
    }
}
