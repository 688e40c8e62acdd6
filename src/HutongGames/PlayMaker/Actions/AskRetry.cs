/*
 * Holds, as a PlayMaker action with no behaviour of its own, a LevelManager owner, a cached
 * LevelManager and retry popup, an FsmInt playerDisconnect and an FsmBool receiveRetryRequest.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[Tooltip("Ask Retry")]
	[ActionCategory("Game Logic - Main Game")]
	public class AskRetry : FsmStateAction
	{
		const string EVENT_NAME_GO_TO_MAINPAGE = "GameCore/GO_TO_MAIN_PAGE";
		const string EVENT_NAME_FINISHED = "FINISHED";

		[RequiredField]
		[CheckForComponent(typeof(LevelManager))]
		[Tooltip("Level Manager")]
		public FsmOwnerDefault gameObject;

		private LevelManager levelManager;
		private MessagePopup retryPopup;

		public FsmInt playerDisconnect;
		public FsmBool receiveRetryRequest;
	}
}
