using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// A friend's help in battle: the troops of the friend picked before the stage (their own, made
	/// up to three by the game) are summoned on the player's side from the in-game friend button,
	/// once.
	/// </summary>
	public class FriendTroopTests : GameTest
	{
		[Fact]
		public void PressingTheFriendButtonSummonsThePickedFriendsTroopsOnThePlayersSideOnce()
		{
			Boot();
			Parse.ParseObject friend = SceneBuilder.ServerProfile("Bo", "BOB234", 4);
			friend["ProfilePic"] = "icon_hero01";
			Parse.ParseObject troop = new Parse.ParseObject("Troop");
			troop["UnitID"] = "G01";
			troop["Exp"] = 150;
			troop.SaveAsync().Wait();
			friend.GetRelation<Parse.ParseObject>("Troops").Add(troop);
			friend.SaveAsync().Wait();

			// What the select menu does when the stage starts with this friend as the helper.
			Manager.Parse.SelectFrdProfile = friend;
			Manager.Parse.StartCoroutine(Manager.Parse.ParseFriend.RetrieveFrdTroopsInfo(friend, Scene.PlayGame));
			SceneBuilder.FollowLoadingScreen("InGame");
			BattleScene scene = BattleScene.Build();
			UnitWithHealthBar(UnitManager.RESOURCE_ENEMY_DIR + "E01");
			UnitWithHealthBar(UnitManager.RESOURCE_ENEMY_DIR + "E08");
			GameObject button = scene.SlotBar().transform.parent.Find("FriendButton").gameObject;
			scene.StartGame();
			Player.RunFrames(4, 0.25f);
			Assert.Equal("Bo", button.transform.Find("lblName").GetComponent<UILabel>().text);

			UICamera.Press(button, true);
			UICamera.Press(button, false);

			Character[] troops = FriendTroops(scene);
			Assert.Equal(new[] { "E01", "E08", "G01" }, troops.Select(c => c.SummonKey).OrderBy(k => k).ToArray());
			Assert.All(troops, c => Assert.Equal("PlayerUnits", c.transform.parent.parent.name));
			// The friend's own G01 comes at its level (150 exp is level 2 of UnitExp); the two
			// the game adds are new.
			Assert.Equal(new[] { 1, 1, 2 }, troops.OrderBy(c => c.SummonKey).Select(c => c.SummonLevel).ToArray());

			Player.RunFrames(4, 0.25f);
			UICamera.Press(button, true);
			UICamera.Press(button, false);
			Assert.Equal(3, FriendTroops(scene).Length);
		}

		[Fact]
		public void AUnitAddedToTheTroopsTakenIntoTheNextStageReachesTheServerForFriends()
		{
			Boot();
			SceneBuilder.SignUp("Ann", 0);
			ParseFriendController friends = Manager.Parse.ParseFriend;

			// What the select menu sends as a stage starts: one unit, then the next stage that unit and one more.
			friends.SyncTroops(new List<UnitData> { new UnitData("G01", 0, 20) });
			SceneBuilder.RunUntil(() => SavedTroops().Length == 1);
			friends.SyncTroops(new List<UnitData> { new UnitData("G01", 0, 20), new UnitData("E01", 0, 20) });
			SceneBuilder.RunUntil(() => SavedTroops().Length == 2);

			Assert.Equal(new[] { "E01", "G01" }, SavedTroops());
		}

		/// <summary>The unit ids under the player's profile on the server, as a friend's device reads them.</summary>
		static string[] SavedTroops()
		{
			Parse.ParseObject mine = Parse.ParseObject.GetQuery("UserProfile").WhereEqualTo("ID", MunerisController.Instance.TinyID).FirstAsync().Result;
			return mine.GetRelation<Parse.ParseObject>("Troops").Query.FindAsync().Result.Select(t => t.Get<string>("UnitID")).OrderBy(k => k).ToArray();
		}

		/// <summary>
		/// Puts an enemy-type unit's prefab with its health bar in place of Build's plain one: an
		/// enemy-type unit fighting on the player's side is turned round, and its health bar with it.
		/// </summary>
		static void UnitWithHealthBar(string path)
		{
			GameObject root = SceneBuilder.UnitObject<Character>(path.Substring(path.LastIndexOf('/') + 1));
			GameObject hpBar = SceneBuilder.Child(SceneBuilder.Child(root, "HUD"), "HPBar");
			Character unit = root.GetComponentInChildren<Character>(true);
			SceneBuilder.Wire(unit, "hpSprite", SceneBuilder.Child<SkeletonAnimation>(hpBar, "HPBar_HP"));
			SceneBuilder.Wire(unit, "hpBGSprite", SceneBuilder.Child<SkeletonAnimation>(hpBar, "HPBar_Base"));
			SceneBuilder.Prefab(root, path);
		}

		static Character[] FriendTroops(BattleScene scene)
		{
			return scene.Units.UnitCounter.PlayerSpawnList.Values.Where(c => c.SummonKey != null && c.UnitType != UnitType.Hero && c.UnitType != UnitType.Base).ToArray();
		}
	}
}
