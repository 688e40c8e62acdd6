/*
 * Declares a PlayMaker state action for level selection whose single inspector field must point at
 * a GameObject carrying a UserProfileManager.
 */
using UnityEngine;

namespace HutongGames.PlayMaker.Actions
{
	[ActionCategory("Game Logic - Level Selection")]
	[Tooltip("Select level from UI")]
	public class LoadGameLevel : FsmStateAction
	{
		[CheckForComponent(typeof(UserProfileManager))]
		[RequiredField]
		[Tooltip("UserProfileManager")]
		public FsmOwnerDefault userProfileMgrObject;
		
		public override void Reset()
		{
		}
		
		public override void OnEnter()
		{
		}
		
	}
}
