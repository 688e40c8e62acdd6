/*
 * Gives the animation event messages of a hero model empty handlers, so they run with no effect.
 */
using UnityEngine;

public class DummyHeroReceiver : MonoBehaviour
{
	/* Animation messages */
	void PlayUnitSfx(int index)
	{
	}
	
	void FireMightyShot()
	{
	}

	void TriggerSpecialAttackEffect(int index)
	{
	}

	void DoSpecialMeleeDamage(int index)
	{
	}

	void DoMeleeDamage()
	{
	}

	void FireSpecialShot(int index)
	{
	}

	void FireShot(int index)
	{
	}
}
