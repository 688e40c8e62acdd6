using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The story: a battle's cut-scene, which DramaDirector plays from the storyboard, its actor
	/// talking through the dialog popup; and the opening story, which goes on to the first battle.
	/// </summary>
	public class StoryTests : GameTest
	{
		[Fact]
		public void TheFirstShotHasTheHeroSayTheStoryboardsDialogLineByLineThenEndsTheShot()
		{
			Boot();
			BattleScene scene = BattleScene.Build();
			scene.Story();
			Player.RunFrames(2);
			int shotsEnded = 0;

			// What a story wave does.
			Manager.DramaDirector.StartShot(1, () => shotsEnded++);
			Player.RunFrames(60, 1f / 30f);

			DialogPopup dialog = (DialogPopup)Manager.PopupManager.GetPopupByType(PopupType.Dialog);
			UILabel line = dialog.transform.Find("Message").GetComponent<UILabel>();
			Assert.Equal(Localization.instance.Get("txt_Dialog001_1"), line.text);
			Assert.False(scene.MP.TriggerTimer);
			Assert.False(scene.Units.SummonedHero.Fsm.enabled);
			GameObject confirm = dialog.transform.Find("Confirm").gameObject;
			UICamera.Click(confirm);
			Player.RunFrames(60, 1f / 30f);
			Assert.Equal(Localization.instance.Get("txt_Dialog001_2"), line.text);
			Assert.Equal(0, shotsEnded);

			UICamera.Click(confirm);
			Player.RunFrames(30);
			Assert.Equal(1, shotsEnded);
			Assert.True(scene.MP.TriggerTimer);
			Assert.True(scene.Units.SummonedHero.Fsm.enabled);
			Assert.False(Manager.PopupManager.IsShowing);
		}

		[Fact]
		public void SkippingTheOpeningScrollShowsNextWhichSavesItAsWatchedAndGoesToTheFirstBattle()
		{
			Boot();
			Player.LoadLevel("Opening");
			OpeningEventListener opening = SceneBuilder.ScrollScreen<OpeningEventListener>(null, "openingScroller");
			opening.gameObject.SetActive(true);
			GameObject next = opening.transform.Find("NextButton").gameObject;
			Transform scroller = opening.transform.Find("Scroller");

			// The opening animation's events: the story scrolls up, and may then be skipped.
			opening.SendMessage("StartScroll");
			opening.EnableSkip();
			Player.RunFrames(30);
			UICamera.Press(opening.transform.Find("SkipButton").gameObject, true);

			Assert.Equal(new Vector3(0f, 2080f, 0f), scroller.localPosition);
			Assert.True(next.activeSelf);
			UICamera.Click(next);
			Assert.True(Manager.UserProfileManager.isWatchedOpening);
			SceneBuilder.FollowLoadingScreen("InGame");
			Assert.Equal("InGame", Application.loadedLevelName);
		}
	}
}
