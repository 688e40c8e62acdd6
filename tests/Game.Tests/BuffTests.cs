using UnityEngine;
using Xunit;

namespace Game.Tests
{
	/// <summary>
	/// Buffs: a hit that carries a buff (here the hero's slowing skill) puts it on the unit through
	/// BuffManager, which changes the unit's stat for the buff's duration and puts it back when the
	/// buff runs out.
	/// </summary>
	public class BuffTests : GameTest
	{
		[Fact]
		public void TheSlowingSkillsHitSlowsTheEnemyForTheSkillsDurationThenItsSpeedIsBack()
		{
			Boot();
			BattleScene scene = BattleScene.HeroSkillAgainstAnEnemy("HEROSP03", out Character enemy);
			Hero hero = scene.Units.SummonedHero;
			Player.RunFrame(0.02f);

			// The skill at level 1 (as its slot button fires it), then its clip's first hit event.
			hero.DoHeroSPAttack(2, 1);
			hero.SendMessage("DoSpecialMeleeDamage", 1);
			Assert.Equal(150f - 80f, enemy.Hp);
			Assert.Equal(0.9f * (1f - 0.4f), enemy.MoveSpeed, 4);

			Player.RunFrames(145, 0.02f);
			Assert.Equal(0.9f * (1f - 0.4f), enemy.MoveSpeed, 4);

			Player.RunFrames(10, 0.02f);
			Assert.Equal(0.9f, enemy.MoveSpeed);
			Assert.Null(enemy.GetComponent<MoveSpeedBuff>());
		}
	}
}
