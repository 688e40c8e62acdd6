using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;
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
			GameObject camera = new GameObject("Main Camera");
			camera.tag = "MainCamera";
			camera.AddComponent<Camera>();
			camera.AddComponent<CameraMove>();
			SceneBuilder.PopupRoot(SceneBuilder.DialogPopup());
			// The director looks for the game core when a level has loaded; told again once it is built.
			Manager.DramaDirector.OnLevelWasLoaded(Application.loadedLevel);
			SceneBuilder.Wire(Manager.DramaDirector, "actorFSMPrefab", ActorPrefab());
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

		/// <summary>
		/// The actor FSM prefab the director puts on each actor: on ACTION it talks (TriggerDialog
		/// with the action's dialog), and when the dialog is closed it stops acting, which tells the
		/// director the action is over.
		/// </summary>
		static GameObject ActorPrefab()
		{
			GameObject prefab = new GameObject("ActorFSM");
			prefab.AddComponent<PlayMakerFSM>();
			prefab.AddComponent<FSMEnentTransporter>();
			prefab.AddComponent<ActorGraph>();
			return prefab;
		}

		/// <summary>The actor FSM's graph, which the prefab holds and each copy gets on Awake.</summary>
		class ActorGraph : MonoBehaviour
		{
			void Awake()
			{
				Fsm fsm = GetComponent<PlayMakerFSM>().Fsm;
				TriggerDialog talk = new TriggerDialog();
				talk.actionID = fsm.GetFsmInt("actionID");
				talk.sendEvent = FsmEvent.GetFsmEvent("DIALOG_END");
				StopActing stop = new StopActing();
				stop.ownerObject = new FsmOwnerDefault();
				stop.scriptObject = fsm.Variables.GetFsmGameObject("script");
				stop.actionID = fsm.GetFsmInt("actionID");
				fsm.AddState("Wait");
				fsm.AddState("Talk", talk);
				fsm.AddState("Stop Acting", stop);
				fsm.AddTransition("Wait", "ACTION", "Talk");
				fsm.AddTransition("Talk", "DIALOG_END", "Stop Acting");
				fsm.SetState("Wait");
			}
		}
	}
}
