/*
 * Checks the delay, sideways shake and return of the machine's shake.
 */
using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>The gacha machine's shake: waits its delay, shakes over frames, then settles back.</summary>
	public class GotchaShakeTests : GameTest
	{
		[Fact]
		public void ShakesAfterItsDelayAndReturnsToItsStartWhenTheDurationEnds()
		{
			GameObject machine = new GameObject("GotchaMachine");
			machine.transform.position = new Vector3(2f, 3f, 0f);
			GotchaShakePosition shake = machine.AddComponent<GotchaShakePosition>();
			shake.shakeFrequency = 2f;
			shake.shakeRadius = 0.1f;
			shake.duration = 1f;
			shake.startDelay = 0.5f;
			shake.shakeDirection = Vector3.right;
			shake.playOnStart = true;

			Player.RunFrames(20, 0.02f);
			// 20 frames of 0.02 s is 0.4 s, still inside the 0.5 s delay.
			Assert.Equal(new Vector3(2f, 3f, 0f), machine.transform.position);

			Player.RunFrames(10, 0.02f);
			Assert.NotEqual(2f, machine.transform.position.x);
			// At 0.6 s it shakes along x only.
			Assert.Equal(3f, machine.transform.position.y);

			Player.RunFrames(60, 0.02f);
			// At 2.2 s, past delay plus duration (1.5 s), it is back at its start.
			Assert.Equal(new Vector3(2f, 3f, 0f), machine.transform.position);
		}
	}
}
