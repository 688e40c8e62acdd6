/*
 * Registers popup prefabs with PopupRoot and shows them through PopupManager. Buttons are pressed
 * with UICamera. Each PopupResponse the manager sends is added to a list, so the order of
 * responses can be checked.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Popups: PopupManager shows the popup prefabs a scene's PopupRoot lists, a click on a popup's
	/// button reaches the handler of the screen that opened it, and the popup hides.
	/// </summary>
	public class PopupTests : GameTest
	{
		[Fact]
		public void ConfirmingTheExitMessageOfThePauseMenuClosesBothPopupsAndLeavesForTheMap()
		{
			Boot();
			Player.LoadLevel("InGame");
			SceneBuilder.PopupRoot(SceneBuilder.PausePopup(), SceneBuilder.MessagePopup(PopupType.Message));
			List<PopupResponse> pauseResponses = new List<PopupResponse>();

			// What the pause button does.
			PausePopup pause = (PausePopup)Manager.PopupManager.ShowPopup(PopupType.Pause, pauseResponses.Add, null);
			// 30 frames let the pause popup finish growing; a click during that time is ignored,
			// as the second test shows.
			Player.RunFrames(30);
			UICamera.Click(pause.transform.Find("Exit").gameObject);
			Player.RunFrames(30);
			MessagePopup exitMessage = (MessagePopup)Manager.PopupManager.GetPopupByType(PopupType.Message);
			UICamera.Click(exitMessage.ConfirmBtn);

			// The pause callback sees FinishShow and then Close, with no FinishHide.
			Assert.Equal(new[] { PopupResponse.FinishShow, PopupResponse.Close }, pauseResponses);
			Assert.False(Manager.PopupManager.IsShowing);
			Assert.True(Manager.UserProfileManager.isPassedTutorial);
			SceneBuilder.FollowLoadingScreen("Map");
			Assert.Equal("Map", Application.loadedLevelName);
		}

		[Fact]
		public void AClickWhileThePopupIsStillGrowingIsIgnored()
		{
			Boot();
			SceneBuilder.PopupRoot(SceneBuilder.MessagePopup(PopupType.Message));
			List<PopupResponse> responses = new List<PopupResponse>();

			MessagePopup popup = (MessagePopup)Manager.PopupManager.ShowPopup(responses.Add, ConfigGroup.PopupConfig.GetMessageSettingHash("exit"));
			// Five frames are too few for the show animation to end, so this click gets no
			// response.
			Player.RunFrames(5);
			UICamera.Click(popup.ConfirmBtn);
			Assert.Empty(responses);

			Player.RunFrames(30);
			UICamera.Click(popup.ConfirmBtn);
			Player.RunFrames(30);
			Assert.Equal(new[] { PopupResponse.FinishShow, PopupResponse.Confirm, PopupResponse.FinishHide }, responses);
			// Unity's overloaded == reports a destroyed object as null, so this checks that the
			// popup was destroyed after hiding.
			Assert.True(popup == null);
		}
	}
}
