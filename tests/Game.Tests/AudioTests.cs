using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// The game's sound: AudioManager plays the stage's music, which EnvManager starts, on one
	/// looping source, and the scene's SoundControl effects on sources of their own, each at the
	/// volume the profile holds.
	/// </summary>
	public class AudioTests : GameTest
	{
		[Fact]
		public void TheBattleLoopsItsMusicAtTheSavedMusicVolumeAndEndsItWithTheVictorySoundAtTheEffectVolume()
		{
			Boot();
			// Set in the options after the game had read the first volumes.
			Manager.UserProfileManager.BackgroundMusicVolume = 0.3f;
			Manager.UserProfileManager.SoundEffectVolume = 0.6f;
			BattleScene scene = BattleScene.Build();
			// The battle scene's effect clips: victory and defeat, two seconds each.
			SceneBuilder.Wire(Object.FindObjectOfType<SoundControl>(), "SFXList", new[] {
				AudioClip.Create("Victory", 88200, 2, 44100, false, false), AudioClip.Create("Fail", 88200, 2, 44100, false, false) });
			scene.StartGame();
			Player.RunFrames(4, 0.25f);

			AudioSource music = GameObject.Find("Background Music").GetComponent<AudioSource>();
			Assert.True(music.isPlaying);
			Assert.True(music.loop);
			Assert.Equal(0.3f, music.volume);

			Character enemyBase = scene.Units.EnemyPortal;
			BattleScene.GiveDeathState(enemyBase);
			enemyBase.DealDamage(100000f);
			// The base falls in a second; the end sounds come 1.5 s after.
			Player.RunFrames(12, 0.25f);

			Assert.False(music.isPlaying);
			AudioSource victory = GameObject.Find("Audio: Victory").GetComponent<AudioSource>();
			Assert.True(victory.isPlaying);
			Assert.False(victory.loop);
			Assert.Equal(0.6f, victory.volume);
			Assert.Null(GameObject.Find("Audio: Fail"));

			// The effect's object goes once the clip is over.
			Player.RunFrames(8, 0.25f);
			Assert.Null(GameObject.Find("Audio: Victory"));
		}
	}
}
