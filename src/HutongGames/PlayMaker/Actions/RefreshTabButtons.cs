/*
 * Moves the highlighted tab within one button list of a UIEventCollecter. On entry it deactivates
 * the button at storeTab, activates the one at targetTab, records targetTab as the new storeTab
 * and finishes.
 */
using System.Xml.Serialization;


namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("UI")]
	public class RefreshTabButtons : FsmStateAction
	{
		[RequiredField]
		[Tooltip("The GameObject that owns the UIEventCollecter.")]
		public FsmOwnerDefault unitCollecterObject;
		[RequiredField]
		public FsmInt unitListIndex;
		[RequiredField]
		public FsmInt targetTab;
		[RequiredField]
		public FsmInt storeTab;

		public RefreshTabButtons()
		{
		}

		public override void OnEnter()
		{
			UIEventCollecter collecter=Fsm.GetOwnerDefaultTarget(unitCollecterObject).GetComponent<UIEventCollecter>();

			UnityEngine.GameObject[] buttons=collecter.ClickEventList[unitListIndex.Value].ClickEventObject;

			if(buttons.Length>storeTab.Value)
			{
				buttons[storeTab.Value].GetComponent<UITweenButton>().SetButtonActive(false);
			}
			if(buttons.Length>targetTab.Value)
			{
				buttons[targetTab.Value].GetComponent<UITweenButton>().SetButtonActive(true);
			}
			// Stored even when targetTab is past the end of the list, so the next refresh then
			// skips the deactivation step.
			storeTab.Value=targetTab.Value;
			
			Finish();
		}
	}
}
