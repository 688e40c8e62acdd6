/*
 * Routes damage, shot, heal and laser calls to the SpecialAttack at PendingSpecialAttack, so that
 * index must be set before any of them runs. Effects are spawned separately from effectPrefabs,
 * offset from this object and mirrored when the owner faces the inverse way.
 */
using UnityEngine;

public class SpecialAttackPool : MonoBehaviour
{
	[SerializeField] SpecialAttack[] specialAttacks;
	[SerializeField] GameObject[] effectPrefabs;
	int pendingSpecialAttack;
	int pendingSPAnimationIndex;
	protected Character ownerCharacter;
	
	#region Properties
	public int PendingSPAnimationIndex
	{
		get { return pendingSPAnimationIndex; }
		set { pendingSPAnimationIndex = value; }
	}
	
	public int PendingSpecialAttack
	{
		get { return pendingSpecialAttack; }
		set { pendingSpecialAttack = value; }
	}
	
	public SpecialAttack[] SpecialAttacks
	{
		get { return specialAttacks; }
		set { specialAttacks = value; }
	}
	
	public Character OwnerCharacter
	{
		get
		{
			if (ownerCharacter == null)
				ownerCharacter = GetComponent<Character>();
			return ownerCharacter;
		}
		
		set { ownerCharacter = value; }
	}
	#endregion
	
	
	void DoSpecialMeleeDamage(int index)
	{
		// Index 3 selects area damage, and any other value selects single melee damage on the
		// pending attack.
		if (index == 3)
			specialAttacks[pendingSpecialAttack].DoAOEDamage();
		else 
		    specialAttacks[pendingSpecialAttack].DoMeleeDamage();
		
	}
	
	
	void FireSpecialShot(int index)
	{
		// The owner is passed to the attack on every shot, so it stays current even if
		// OwnerCharacter was reassigned.
		specialAttacks[pendingSpecialAttack].OwnerCharacter = OwnerCharacter;
		specialAttacks[pendingSpecialAttack].FireShot();
	}
	
	void DoSpecialHeal(int index)
	{
		specialAttacks[pendingSpecialAttack].Heal();
	}
	
	
	void TriggerSpecialAttackEffect(int index)
	{
		// An index past the end of effectPrefabs spawns nothing.
		if (effectPrefabs.Length > index) 
		{
			if (!OwnerCharacter.InverseDirection) 
			{
				Effect e = effectPrefabs[index].GetComponent<Effect>();
				
				// The prefab's own position is an offset from this object. For example, an owner
				// at x 10 with a prefab at x 2 gives x 12.
				Vector3 pos = transform.position + effectPrefabs[index].transform.position;
				if (e != null) 
				{
					// A fixed axis uses the prefab's position as an absolute coordinate instead of
					// as an offset.
					if (e.fixPositionX)
					{
						pos.x = effectPrefabs[index].transform.position.x;
					}
					
					if (e.fixPositionY)
					{
						pos.y = effectPrefabs[index].transform.position.y;
					}
					
					if (e.fixPositionZ)
					{
						pos.z = effectPrefabs[index].transform.position.z;
					}
				}
				
				Instantiate(effectPrefabs[index], pos, Quaternion.identity);
			} 
			else 
			{
				// When facing the inverse way, the x offset is subtracted (x 10 with prefab x 2
				// gives 8), and the axis fixes are not applied.
				GameObject effectObject = (GameObject)Instantiate(effectPrefabs[index], 
				                             new Vector3(transform.position.x - effectPrefabs[index].transform.position.x,
				                                        transform.position.y + effectPrefabs[index].transform.position.y, 
				                                        transform.position.z + effectPrefabs[index].transform.position.z), 
				                             Quaternion.identity);
				// Negating the x scale mirrors the spawned effect horizontally.
				effectObject.transform.localScale = Vector3.Scale(effectObject.transform.localScale, new Vector3(-1, 1, 1));
			}
		}
	}
	
	public void StartRotateLaserAttack(float duration)
	{
		Debug.Log(">>>> Start Rotate Laser Attack>>>>>");
		specialAttacks[pendingSpecialAttack].DoRotateLaser(duration);
	
	}
	
	public void EndRotateLaserAttack()
	{
		specialAttacks[pendingSpecialAttack].EndLaserRotate();
	}
}
