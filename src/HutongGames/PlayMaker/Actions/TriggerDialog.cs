/*
 * Shows a dialog popup for a drama action and waits for it to close. On entry the definition's
 * dialogID attribute is parsed as an integer and used to fetch the popup settings. The handler
 * sends sendEvent on confirm, cancel or close and ignores any other response.
 */
using UnityEngine;
using System.Xml.Serialization;
using System.Collections;
using HutongGames.PlayMaker;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory(ActionCategory.GUIControl)]
	public class TriggerDialog:FsmStateAction
	{
		public FsmInt actionID;
		public FsmEvent sendEvent;
		LevelManager levelManager;

		public TriggerDialog()
		{
		}

		public override void OnEnter()
		{
			base.OnEnter();

			Definition d=Manager.DramaDirector.getActionDefinition(actionID.Value);

			int dialogID=int.Parse(d.GetAttributeValue("dialogID"));

			Hashtable setting=ConfigGroup.PopupConfig.GetDialogSettingHash(dialogID);
			
			Manager.PopupManager.ShowPopup(new BasicPopup.PopupHandler(DialogPopupHandler), setting);
		}

		private void DialogPopupHandler(PopupResponse response)
		{
			switch(response)
			{
			case PopupResponse.Confirm:
			case PopupResponse.Cancel:
			case PopupResponse.Close:
				Fsm.Event(sendEvent);
				break;
			}
		}
	}
}
