/*
 * Registers itself with the panel manager under its GameObject name on Awake. Show and Hide toggle
 * every child UIPanel and collider together, while EnablePanel and DisablePanel toggle only the
 * colliders, blocking or allowing input without hiding anything.
 */
using UnityEngine;

public class UIPanelGroup:MonoBehaviour{
	private bool visible=false;
    private Collider[] mColliders;

	public void Awake(){
		Manager.PanelManager.AddPanel(this.name, this);
        mColliders = this.GetComponentsInChildren<Collider>();
    }

    public bool Visible
    {
        get { return visible; }
    }

    public void EnablePanel()
    {
        foreach (Collider c in mColliders)
        {
            c.enabled = true;
        }
    }

    public void DisablePanel()
    {
        foreach (Collider c in mColliders)
        {
            Debug.Log(NGUITools.GetHierarchy(c.gameObject));
            c.enabled = false;
        }
    }

    public void Hide()
    {
        visible = false;
        VisiblePanel();
    }

    public void Show()
    {
        visible = true;
        VisiblePanel();
    }

	private void VisiblePanel(){
		UIPanel[] panels = this.GetComponentsInChildren<UIPanel>();
		foreach(UIPanel panel in panels){
			panel.enabled = visible;
		}


        // Colliders are fetched again here rather than taken from the list cached in Awake, so
        // children added since Awake are included.
        Collider[] colliders = this.GetComponentsInChildren<Collider>();
		foreach(Collider c in colliders){
			c.enabled = visible;
		}
	}
}
