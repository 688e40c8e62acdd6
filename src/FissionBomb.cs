/*
 * Launches a physics bomb toward its flying direction and explodes it when the sprite animation
 * runs past its length. Fission spawns one DropMissle per entry in bullets, each with its own
 * target and drop time, plus shell bombs with randomized velocities. It then flattens this bomb's
 * vertical speed.
 */
using UnityEngine;

public class FissionBomb : Ammo {
	// sprite animation
	private exSpriteAnimState fissionAnimation;
	
	// attributes
	public Vector2 initialVelocity = new Vector2(10, 8);
	/// <summary>
	/// Indexed in parallel with bullets, so targetLocations and dropDurations need at least as many
	/// entries as bullets.
	/// </summary>
	public Vector2[] targetLocations;
	public float[] dropDurations;
	public GameObject[] bullets;
	public GameObject[] shells;
	
	protected override void Awake () {
		base.Awake();
	}
	
	protected override void Fire () {
		IsFlying = true;
		RefreshFlyingDirection();
	 
		if( FlyingDirection == Character.Direction.Left ) {
			// Only the sign is changed, from the stored magnitude. For example, 10 becomes -10 for
			// Left, and a stored -10 becomes 10 for Right.
			initialVelocity.x = Mathf.Abs( initialVelocity.x ) * -1;
		}
		else if( FlyingDirection == Character.Direction.Right ) {
			initialVelocity.x = Mathf.Abs( initialVelocity.x );
		}
		
		ammoRigidbody.velocity = initialVelocity;
		ammoRigidbody.WakeUp();
	}
	
	protected override void Explode () {
		IsFlying = false;
		ammoRigidbody.Sleep();
		
		Destroy(gameObject);
	}
	
	protected void Update() {
		// 分裂
		if( spriteAnimation.state.Time > spriteAnimation.state.Animation.Duration ) {
			Explode();
		}
	}
	
	void Fission() {
		// 子彈
		for( int i = 0; i < bullets.Length; i++ ) {
			// The spawn z is taken from the target's y component.
			GameObject obj = Instantiate( bullets[i], new Vector3(transform.position.x, transform.position.y, targetLocations[i].y), Quaternion.identity) as GameObject;
			DropMissle ammo = obj.GetComponent<DropMissle>();
			ammo.AttackPower = AttackPower;
			ammo.CriticalRate = CriticalRate;
			ammo.KnockbackDistance = KnockbackDistance;
			ammo.targetLocation = targetLocations[i];
			ammo.dropDuration = dropDurations[i];
			ammo.FlyingDirection = FlyingDirection;
		}

		// 炸彈
		foreach( GameObject shell in shells ) {
			GameObject obj = Instantiate( shell, transform.position, Quaternion.identity ) as GameObject;
			Rigidbody bombRigidbody = obj.GetComponent<Rigidbody>();
			// Each shell gets a random spin about z between -10 and 10.
			bombRigidbody.angularVelocity = new Vector3(0, 0, Random.Range(-10f, 10f));
			Bomb bomb = bombRigidbody.GetComponent<Bomb>();
			// Shell velocity is scattered around this bomb's motion. x is its x speed plus a value
			// in [-2, 1]. With an upward speed of 8, y is drawn from [-8, 6].
			bomb.initialVelocity = 
				new Vector3( 
					ammoRigidbody.velocity.x + Random.Range(-2f, 1f), 
					Random.Range(-ammoRigidbody.velocity.y, ammoRigidbody.velocity.y - 2f ),
					0
				);
			bomb.FloorHeight = FloorHeight;
			bomb.FlyingDirection = FlyingDirection;
		}
		
		// Keeps the horizontal speed but removes vertical motion once the pieces have been
		// released.
		ammoRigidbody.velocity = new Vector3( ammoRigidbody.velocity.x, 0, 0 );
	}
}
