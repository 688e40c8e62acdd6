/*
 * Shows one selection slot. SetupSlot fills it from a definition: for the Ally tab it shows a
 * frozen unit model playing an idle loop, and for other tabs it shows an icon. It also decides
 * whether clicks are passed on. ClearSlot empties the slot again and destroys any model it
 * created. A click on the slot button reaches clickHandler only when the slot is clickable and
 * holds a definition.
 */
using UnityEngine;

public class Slot : MonoBehaviour
{
	public delegate void ClickSlotHandler(Slot sender);

	public ClickSlotHandler clickHandler;
	public bool clickable;

	//判斷是左右的邊 0 - hero 1 - skill 2 - summon
	public readonly Color[] BG_COLOR = { new Color(193/255f, 24/255f, 54/255f)
										,new Color(41/255f, 162/255f, 154/255f)
										,new Color(41/255f, 97/255f, 162/255f)};
	//slotid
	public int slotId = -1;

	//current tab window
	private SelectionTab currentTab;

	//slot action
	public Animation slotAnimation;
	[SerializeField]
	private UISprite cancel;
	[SerializeField]
	private Transform slotButton;
	[SerializeField]
	private UISprite slotIcon;
	[SerializeField]
	private UISprite arrow;
	[SerializeField]
	private UISprite window;

	// content
	private GameObject unit;

	private Definition def;
	public Definition Def
	{
		get { return def; }
		set { def = value; }
	}

	void Start()
	{
		var dispatcherButton = slotButton.GetComponent<UIButtonEventDispatcher>();
		if (dispatcherButton != null)
			dispatcherButton.ClickHandler += HandleSlotButtonClick;
	}

	/// <summary>
	/// Re-runs the full setup with the stored tab, id and handler; it does nothing until the full
	/// overload has set a handler.
	/// </summary>
	public void SetupSlot(Definition def)
	{
		if (clickHandler != null)
		SetupSlot(this.currentTab, def, this.slotId, clickHandler);
	}
	public void SetupSlot(SelectionTab currentTab, Definition def, int slotId, ClickSlotHandler clickDelegate)
	{
		this.slotId = slotId;
		this.def = def;
		clickHandler = clickDelegate;
		this.currentTab = currentTab;

		// A null definition shows an empty slot with the icon and cancel mark hidden.
		if (def == null)
		{
			slotIcon.enabled = false;
			cancel.enabled = false;
		}
		else
		{
			if (currentTab == SelectionTab.Ally)
			{
				slotIcon.enabled = false;
				// The model is placed under the slot button at 0.7 scale, and its character is
				// frozen on a looping "Idle" animation.
				unit = Manager.UpgradeManager.SetUpModel(def);
				unit.transform.parent = slotButton;
				unit.transform.localPosition = Vector3.zero;
				unit.transform.localScale = Vector3.one * 0.7f;
				Character ch = unit.GetComponentInChildren<Character>();
				if (ch != null)
				{
					ch.TriggerFreezeUnit(true);
					ch.CharAnimation.animationName = "Idle";
					ch.CharAnimation.useAnimationName = true;
					ch.CharAnimation.loop = true;
					ch.CharAnimation.state.SetAnimation(ch.CharAnimation.animationName, true);
				}

				clickable = true;
				arrow.enabled = true;
			}
			else
			{

				slotIcon.spriteName = def.GetAttributeValue("icon");
				
				slotIcon.MakePixelPerfect();
				slotIcon.enabled = true;
				if (currentTab == SelectionTab.Hero)
				{
					cancel.gameObject.SetActive(false);
					clickable = false;
					arrow.enabled = false;
				}
				else
				{
					clickable = true;
					if (window != null)
						window.enabled = true;
				}
			}
			// Enabled for every filled slot; on Hero the cancel object was already deactivated
			// above, so it stays hidden.
			cancel.enabled = true;
			ActiveAnimation.Play(slotAnimation, AnimationOrTween.Direction.Forward);
		}
	}





	/// <summary>
	/// Clears the slot.
	/// </summary>
	/// <returns><c>true</c>, if slot was cleared, <c>false</c> otherwise.</returns>
	public bool ClearSlot()
	{
		Debug.Log("ClearSlot:"+slotId);
		// An already empty slot returns false and leaves its visuals unchanged.
		if (def == null)
		{
			
			return false;
		}
		slotIcon.enabled = false;
		cancel.enabled = false;
		if (arrow != null)
			arrow.enabled = true;
		if (window != null)
			window.enabled = false;
		def = null;
		if (unit != null)
		{
			Destroy(unit);
		}
		return true;
	}

	private void HandleSlotButtonClick(GameObject sender)
	{
		// Empty slots and unclickable slots (Hero) never call the handler.
		if (!clickable) return;
		if (clickHandler != null && def != null)
			clickHandler(this);
	}
}
