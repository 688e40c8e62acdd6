/*
 * Runs the Ending level by hand-built parts and checks what the player sees and where the game
 * goes next. Each test boots, loads "Ending", then builds one piece: the ending panel with its
 * pan, labels and tap area, a PlayMaker state holding the ending actions, or the credits scroll.
 * Private fields are set through SceneBuilder.Wire. Frames advance through Player and taps through
 * UICamera. Each of the first three tests ends with the loading screen followed to "Title".
 */
using System.Linq;
using HutongGames.PlayMaker.Actions;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The ending, shown once the last stage is cleared: its messages, then the credits scroll,
	/// go on through the scene manager to the title.
	/// </summary>
	public class EndingTests : GameTest
	{
		[Fact]
		public void AfterThePanTheEndingShowsItsMessagesTapByTapThenGoesToTheTitle()
		{
			Boot();
			// Set before the level loads; the first two tests then find it false, so reaching the
			// ending clears it.
			Manager.UserProfileManager.GetSelectedProfile().IsGameEnded = true;
			Player.LoadLevel("Ending");
			EndingPanel ending = EndingPanel();
			GameObject screen = ending.transform.Find("Screen").gameObject;
			UILabel title = ending.transform.Find("Title").GetComponent<UILabel>();
			UILabel message = ending.transform.Find("Message").GetComponent<UILabel>();
			Player.RunFrames(2);
			// Two frames into the two-second pan, the message label is still off.
			Assert.False(message.enabled);

			// The pan's end counts as the first tap.
			Player.RunFrames(90, 1f / 30f);
			// The pan lasts 2 s and 90 frames of 1/30 s make 3 s, so the pan has reached its end
			// and its finish has run EndTween, bringing up the title and first message.
			Assert.Equal(new Vector3(0f, 500f, 0f), ending.transform.Find("Pan").localPosition);
			Assert.True(title.enabled && message.enabled);
			Assert.Equal(Localization.instance.Get("txt_EndGameTitle"), title.text);
			Assert.Equal(Localization.instance.Get("txt_EndGameMsg1"), message.text);
			Assert.Equal(1f, message.alpha);
			UICamera.Click(screen);
			// One tap moves the message on from the first text to the second, with no frames run
			// in between.
			Assert.Equal(Localization.instance.Get("txt_EndGameMsg2"), message.text);
			Assert.False(Manager.UserProfileManager.GetSelectedProfile().IsGameEnded);

			UICamera.Click(screen);
			// The second tap leaves; the level change goes through the loading screen, which is
			// followed until "Title" is loaded.
			SceneBuilder.FollowLoadingScreen("Title");
			Assert.Equal("Title", Application.loadedLevelName);
		}

		[Fact]
		public void TheEndingStateShowsTheSelectedHeroAndTheMessageAndItsButtonGoesToTheTitle()
		{
			Boot();
			Manager.UserProfileManager.GetSelectedProfile().IsGameEnded = true;
			Player.LoadLevel("Ending");
			// The state's hero renderers start hidden; its first button goes on.
			PlayMakerFSM fsm = new GameObject("EndingUI").AddComponent<PlayMakerFSM>();
			UpdateEndingScene scene = new UpdateEndingScene();
			// Three renderers named Hero01 to Hero03, all hidden so the state's choice shows.
			scene.heroRenderers = Enumerable.Range(1, 3).Select(i => SceneBuilder.Child<MeshRenderer>(fsm.gameObject, "Hero0" + i)).ToArray();
			foreach (Renderer hero in scene.heroRenderers)
				hero.enabled = false;
			scene.messageLabel = SceneBuilder.Child<UILabel>(fsm.gameObject, "Message");
			HandleEndingButtons buttons = new HandleEndingButtons();
			buttons.buttonEventDispatchers = new[] { SceneBuilder.Button(fsm.gameObject, "Next").AddComponent<UIButtonEventDispatcher>() };
			fsm.Fsm.AddState("Ending", scene, buttons);
			// Entering the state runs both actions at once, so the asserts need no frames.
			fsm.Fsm.SetState("Ending");

			// For a freshly booted profile only the first hero renderer is turned on.
			Assert.Equal(new[] { true, false, false }, scene.heroRenderers.Select(hero => hero.enabled));
			Assert.Equal(Localization.instance.Get("txt_EndGameMsg"), scene.messageLabel.text);
			Assert.False(Manager.UserProfileManager.GetSelectedProfile().IsGameEnded);
			UICamera.Click(buttons.buttonEventDispatchers[0].gameObject);
			SceneBuilder.FollowLoadingScreen("Title");
			Assert.Equal("Title", Application.loadedLevelName);
		}

		[Fact]
		public void SkippingTheCreditsScrollShowsNextWhichGoesToTheTitle()
		{
			Boot();
			Player.LoadLevel("Ending");
			EndingEventListener credits = Credits();
			GameObject next = credits.transform.Find("NextButton").gameObject;
			GameObject skip = credits.transform.Find("SkipButton").gameObject;

			// The scroll may not be skipped until its animation allows it.
			credits.SendMessage("StartScroll");
			Player.RunFrames(30);
			UICamera.Press(skip, true);
			// Before EnableSkip the press does nothing, and Next stays hidden.
			Assert.False(next.activeSelf);
			credits.EnableSkip();
			UICamera.Press(skip, true);

			// The allowed skip puts the scroller at its end point at once, with no frames run.
			Assert.Equal(new Vector3(0f, 2080f, 0f), credits.transform.Find("Scroller").localPosition);
			Assert.True(next.activeSelf);
			UICamera.Click(next);
			SceneBuilder.FollowLoadingScreen("Title");
			Assert.Equal("Title", Application.loadedLevelName);
		}

		[Fact]
		public void ASkipPressedBeforeSkippingIsAllowedLeavesTheCreditsScrolling()
		{
			Boot();
			Player.LoadLevel("Ending");
			EndingEventListener credits = Credits();
			Transform scroller = credits.transform.Find("Scroller");

			credits.SendMessage("StartScroll");
			Player.RunFrames(30);
			UICamera.Press(credits.transform.Find("SkipButton").gameObject, true);
			float pressedAt = scroller.localPosition.y;
			Player.RunFrames(30);

			// The refused press leaves the scroll moving upward through the next 30 frames.
			Assert.True(scroller.localPosition.y > pressedAt);
			Assert.False(credits.transform.Find("NextButton").gameObject.activeSelf);
		}

		/// <summary>
		/// The ending panel: the pan over the picture (its tween ends by calling EndTween), the fade
		/// and message tweens, the title and message labels and the full-screen tap area.
		/// </summary>
		static EndingPanel EndingPanel()
		{
			GameObject go = new GameObject("EndingPanel");
			// Kept inactive while its fields are wired, so the components' Awake does not run
			// until they are set.
			go.SetActive(false);
			EndingPanel ending = go.AddComponent<EndingPanel>();
			UILabel title = SceneBuilder.Child<UILabel>(go, "Title");
			UILabel message = SceneBuilder.Child<UILabel>(go, "Message");
			// Title comes first and message second in this array.
			SceneBuilder.Wire(ending, "messageLabel", new[] { title, message });
			TweenPosition pan = SceneBuilder.Child<TweenPosition>(go, "Pan");
			pan.to = new Vector3(0f, 500f, 0f);
			pan.duration = 2f;
			// The pan's finish calls EndTween on the panel by name, which is how the ending learns
			// the pan is over.
			pan.onFinished.Add(new EventDelegate(ending, "EndTween"));
			SceneBuilder.Wire(ending, "panTransfrom", pan.transform);
			SceneBuilder.Wire(ending, "panScreen", pan);
			UISprite fade = SceneBuilder.Child<UISprite>(go, "Fade");
			SceneBuilder.Wire(ending, "fadeoutSprite", fade);
			TweenAlpha[] fades = { fade.gameObject.AddComponent<TweenAlpha>(), title.gameObject.AddComponent<TweenAlpha>(), message.gameObject.AddComponent<TweenAlpha>() };
			foreach (TweenAlpha tween in fades)
				tween.enabled = false;
			SceneBuilder.Wire(ending, "fadeAlpha", fades);
			SceneBuilder.Wire(ending, "buttonEventDispatchers", SceneBuilder.Button(go, "Screen").AddComponent<UIButtonEventDispatcher>());
			go.SetActive(true);
			return ending;
		}

		/// <summary>The credits under the UI root: the scroll screen, whose scroller also turns.</summary>
		static EndingEventListener Credits()
		{
			GameObject root = new GameObject("UI Root");
			root.AddComponent<UIRoot>();
			EndingEventListener credits = SceneBuilder.ScrollScreen<EndingEventListener>(root, "scroller");
			// The scroller gets a disabled rotation tween for the scroll screen to use.
			credits.transform.Find("Scroller").gameObject.AddComponent<TweenRotation>().enabled = false;
			credits.gameObject.SetActive(true);
			return credits;
		}
	}
}
