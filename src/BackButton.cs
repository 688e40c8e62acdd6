/*
 * Goes back a scene on click, or on Escape when no popup is on top. Visible switches this
 * component and the child sprite found in Start together, so a hidden button also stops checking
 * for Escape.
 */
using UnityEngine;

public class  BackButton : MonoBehaviour
{
	private UISprite backgoundImage;
	private bool isVisible;

	public bool Visible
	{
		get
		{
			return isVisible;
		}
		set
		{
			if (this != null){
				this.enabled = value;
			}
			if (backgoundImage != null){
				backgoundImage.enabled = value;
			}
			isVisible = value;
		}
	}
	
	public void Start()
	{
		backgoundImage = this.GetComponentInChildren<UISprite>();
	}
	void Update(){
		if (InputControl.TryKeyDown(KeyCode.Escape) && Manager.PopupManager.NumOfPopupOnTop() == 0){
            Manager.SceneManager.OnClickBack();
        }
	}

	public virtual void OnClick()
	{
		Manager.SceneManager.OnClickBack();
	}
}
