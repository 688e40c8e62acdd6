/*
 * Moves a bullet in a straight line by the inherited distance at a fixed speed. When the tween
 * ends, it spawns an explosion prefab mirrored to match the flight direction and then removes
 * itself.
 */
using UnityEngine;

public class Bullet : Ammo {
	#region asset references
	[SerializeField]
	private GameObject explosion;
	#endregion
	
	public float speed = 10f;
	
	protected override void Awake () {
		base.Awake();
	}
	
	protected override void Fire () {
		IsFlying = true;

		RefreshFlyingDirection();

		// MoveAdd offsets the object relative to where it starts. iTween calls Explode by name
		// once the move completes, so the flight time is the length of distance divided by speed.
		iTween.MoveAdd(gameObject, iTween.Hash(
			"x", distance.x,
			"y", distance.y,
			"speed", speed,
			"easetype", iTween.EaseType.linear,
			"oncomplete", "Explode"
		));
	}
	
	protected override void Explode () {
		IsFlying = false;

		if (explosion != null) {
			GameObject obj = Instantiate(explosion, ammoTransform.position, ammoTransform.rotation) as GameObject;
			// A left-flying bullet gets a negative x scale so the explosion art faces the other
			// way. Right-flying bullets force a positive scale, whatever sign the prefab has.
			if( obj != null && FlyingDirection == Character.Direction.Left ) {
				obj.transform.localScale = new Vector3( -Mathf.Abs(explosion.transform.localScale.x), explosion.transform.localScale.y, explosion.transform.localScale.z);
			}
			else if( FlyingDirection == Character.Direction.Right ) {
				obj.transform.localScale = new Vector3( Mathf.Abs(explosion.transform.localScale.x), explosion.transform.localScale.y, explosion.transform.localScale.z);
			}
		}
		
		SelfDestroy();
	}
	
}
