using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The menus' sprite effects: a sprite that travels a route of points, turning and scaling on its
	/// way.
	/// </summary>
	public class UIEffectTests : GameTest
	{
		[Fact]
		public void ASpriteOnItsFirstLegTurnsTowardsThePointsAngleAsItGoes()
		{
			GameObject point = new GameObject("Point");
			point.transform.position = new Vector3(10f, 0f, 0f);
			point.transform.eulerAngles = new Vector3(0f, 0f, 90f);
			GameObject go = new GameObject("Hand");
			go.SetActive(false);
			go.AddComponent<UISprite>();
			MoveAlongRoute move = go.AddComponent<MoveAlongRoute>();
			move.duration = 2f;
			SceneBuilder.Wire(move, "route", new[] { point.transform });
			go.SetActive(true);

			Player.RunFrames(10, 0.1f);

			Assert.Equal(5f, go.transform.position.x, 3);
			Assert.Equal(45f, go.transform.eulerAngles.z, 3);
		}
	}
}
