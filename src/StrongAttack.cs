/*
 * Deals the strong hit of a combo, either directly to every current target or through ammo spawned
 * for each combo step. Each entry point resets the cooldown first and advances the combo last.
 * currentCombo picks the hit effect, bullet prefab and start offset from their arrays. Bullets
 * carry this action's power, critical rate, knockback, owner and buffs, and are mirrored when the
 * owner faces the inverse way.
 */
using UnityEngine;

public class StrongAttack : PlayerAction
{
	public GameObject[] bulletPrefabs;
	public bool overrideUnitPositionX = false;
	public Vector2[] startPositions;
    public bool CheckAirUnit;
	[SerializeField] bool fireInAirOnly;
	
	#region Properties
	public virtual bool NeedToUse
	{
		// The action is ready when the cooldown has run out, the owner's in-air state equals
		// fireInAirOnly, and there is at least one target. With fireInAirOnly false, it can be
		// used only on the ground.
		get { return cooldown <= 0 && ( fireInAirOnly == OwnerCharacter.InAir )&& targets.Count > 0; }
	}
	#endregion
	
	protected void DoStrongDamage()
	{
		ResetCooldown();
		// Power is split evenly among targets. For example, power 90 over 3 targets deals 30 to
		// each.
		float damage = power / targets.Count;
		foreach (Unit u in targets) 
		{
			if (hitEffects.Length > currentCombo) 
			{
				Instantiate(hitEffects[currentCombo], CalculateEffectPosition(u), Quaternion.identity);
			}
		    // Buffs are applied to every target except heroes.
		    if (BuffDataList != null && u.UnitType != UnitType.Hero) 
		    {
		    	foreach (BuffData buff in BuffDataList)
		    	{
					BuffManager.AddBuff(buff, u); 	
				}
		    }
			
			u.DealDamage(damage, criticalRate, knockbackDistance);
		}

		// The combo advances even when the current step has no hit effect.
		AccumulateCombo();
	}
	
	protected void FireStrongShot()
	{
		ResetCooldown();
		if (bulletPrefabs.Length > currentCombo) 
		{
			Vector3 position;
			// Without an offset for this step, the bullet starts at this object's position.
			if (startPositions.Length > currentCombo)
			{				
				if (!OwnerCharacter.InverseDirection) {
					// With overrideUnitPositionX, the offset's x is an absolute coordinate. For
					// example, offset x 2 from a unit at x 10 gives 2, or -2 when inverted,
					// instead of 12 or 8.
					if (overrideUnitPositionX)
					position = new Vector3(startPositions[currentCombo].x, 
						transform.position.y + startPositions[currentCombo].y, 
						transform.position.z);
					else
					position = new Vector3(transform.position.x + startPositions[currentCombo].x, 
						transform.position.y + startPositions[currentCombo].y, 
						transform.position.z);
				}
				else
				{
					if (overrideUnitPositionX)
					position = new Vector3(-startPositions[currentCombo].x, 
					                       transform.position.y + startPositions[currentCombo].y, 
					                       transform.position.z );
					else
					position = new Vector3(transform.position.x - startPositions[currentCombo].x, 
					                       transform.position.y + startPositions[currentCombo].y, 
					                       transform.position.z );
				}
			}
			else
			{
				position = transform.position;
			}

			
			GameObject bulletObject = (GameObject)Instantiate(bulletPrefabs[currentCombo], position, bulletPrefabs[currentCombo].transform.rotation);
			Ammo ammo = SetupAmmo(bulletObject);
			ammo.TriggerFire();
		}
		AccumulateCombo();
	}
	
	protected void FireTargetedShot()
	{
		ResetCooldown();
		if (bulletPrefabs.Length > currentCombo && targets.Count > 0) {
			Vector3 position;
			if (startPositions.Length > currentCombo)
			{
				if (!OwnerCharacter.InverseDirection) {
					position = new Vector3(transform.position.x + startPositions[currentCombo].x, 
						transform.position.y + startPositions[currentCombo].y, 
						transform.position.z + bulletPrefabs[currentCombo].transform.position.z);
				}
				else
				{
					position = new Vector3(transform.position.x - startPositions[currentCombo].x, 
						transform.position.y + startPositions[currentCombo].y, 
						transform.position.z + bulletPrefabs[currentCombo].transform.position.z);
				}
			}
			else
			{
				position = new Vector3(transform.position.x,
				                       transform.position.y, 
				                       transform.position.z + bulletPrefabs[currentCombo].transform.position.z);
			}
			// Targeted bullets come from the "bullets" pool rather than from Instantiate. Their z
			// is this object's z plus the prefab's z.
			GameObject bulletObject = PoolManager.Pools["bullets"].Spawn(bulletPrefabs[currentCombo].transform, position, bulletPrefabs[currentCombo].transform.rotation).gameObject;
			Ammo ammo = SetupAmmo(bulletObject);

			// Aims at the first target's collider center. The prefab's Ammo must be a
			// TargetedAmmo, or the cast throws.
			BoxCollider targetCollider = targets[0].BodyCollider;
			((TargetedAmmo)ammo).targetPosition = targetCollider.transform.position + targetCollider.center;
			ammo.TriggerFire();
		}
		AccumulateCombo();
	}
	
	Ammo SetupAmmo(GameObject bulletObject)
	{
		Ammo ammo = bulletObject.GetComponent<Ammo>();
		ammo.AttackPower = Power;
		ammo.CriticalRate = criticalRate;
		ammo.KnockbackDistance = knockbackDistance;
		ammo.AmmoOwner = OwnerCharacter;
		ammo.BuffDataList = BuffDataList;
		FlipAmmo(ammo);
		
		// Scale is written after FlipAmmo, and the signs of x and z both follow the facing.
		if (OwnerCharacter.InverseDirection) {
			ammo.transform.localScale = new Vector3(-1, 1, -2);
		} else {
			ammo.transform.localScale = new Vector3(1, 1, 2);
		}

		// With more hit effects than combo steps, the ammo gets the whole array. Otherwise it gets
		// only the current step's effect, or none if that index is out of range.
		if (hitEffects.Length > numberOfCombo)
		{
			ammo.hitEffects = hitEffects;
		} 
		else if (hitEffects.Length > currentCombo)
		{
			ammo.hitEffects = new GameObject[]{hitEffects[currentCombo]};
		}

		return ammo;
	}
	
	protected void TriggerStrongEffect(int index)
	{
		AddEffect (OwnerCharacter, index);
	}
	
	protected void PlayStrongSfx(int index)
	{
		PlaySfx(index);
	}

}
