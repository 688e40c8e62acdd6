/*
 * Splits at once into several pooled bullets on firing. Each is spawned from the "bullets" pool at
 * a preset offset from this object and given this ammo's attack power, critical rate and
 * knockback.
 */
using UnityEngine;

public class FissionBullet : Ammo {
	#region debug variables
	[SerializeField]
	private int fissionCount;
	[SerializeField]
	private Vector2[] bulletPositions;
	[SerializeField]
	private GameObject bullet;
	#endregion
	
	public float speed = 10f;
	
	protected override void Fire () {
		IsFlying = true;

		Fission();
	}
	
	protected override void Explode () {
		// Explode only clears the flag; nothing here removes the object.
		IsFlying = false;
	}
	
	private void Fission() {
		GameObject bulletObj = null;
		for( int i = 0; i < fissionCount; i++ ) {
			bulletObj = PoolManager.Pools["bullets"].Spawn( bullet.transform).gameObject;
			// bulletPositions is read by spawn index, so it needs at least fissionCount entries.
			bulletObj.transform.position = transform.position + new Vector3( bulletPositions[i].x, bulletPositions[i].y, 0);
			Ammo bulletAmmo = bulletObj.GetComponent<Ammo>();
			bulletAmmo.AttackPower = AttackPower;
			bulletAmmo.CriticalRate = CriticalRate;
			bulletAmmo.KnockbackDistance = KnockbackDistance;
		}
	}
}
