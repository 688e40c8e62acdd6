/*
 * Runs a combat unit: it holds hp, defense and critical resistance, and drives a PlayMaker FSM
 * through named events for idle, knockdown, death and game over. Awake finds the colliders, the
 * FSM on a sibling under the parent, the animation and the body collider, and records reset
 * positions. Start finds the HP bar and shadow sprites under the parent when they are not
 * assigned. ResetUnit restores color, position, facing and collider layers for the current owner.
 * Damage and healing go through the Hp setter, which clamps at zero and rescales the bar. A death
 * is sent to the FSM, and GoToHell fades the unit and ends in DestroySelf, which despawns it to a
 * pool named after the owner or destroys the parent.
 */
using UnityEngine;
using System.Collections;

public class Unit : MonoBehaviour
{
	public delegate void DamageDelegate();
	
	/// <summary>
	/// These strings are sent to the FSM as events, so they must match event names defined in its
	/// state machine.
	/// </summary>
	public const string KNOCKDOWN_EVENT_NAME = "START_KNOCKDOWN";
	public const string DEATH_EVENT_NAME = "GO_TO_HELL";
	protected const string GAME_OVER_EVENT_NAME = "GAME_OVER";
	
	public event UnitEventHandler unitDeadEvent;
	public event UnitEventHandler unitDestroyEvent;
	
	/// <summary>
	/// Minimum knockback for a critical hit on a non-Hero unit; a larger requested distance
	/// replaces it.
	/// </summary>
	public const float CRITICAL_KNOCKBACK_DISTANCE = 225.0f;

	protected SkeletonAnimation charAnimation;
	protected string summonKey;
	protected string summonName;
	protected int summonLevel;
	protected UnitType unitType;
	protected float resistCritical;
	protected float defense;
	[SerializeField]
	protected UnitOwner unitOwner;

	[SerializeField]
	protected PlayMakerFSM fsm;
	[SerializeField]
	protected SkeletonComponent hpSprite;
	[SerializeField]
	protected SkeletonComponent hpBGSprite;
	[SerializeField]
	protected SkeletonComponent shadowSprite;
	public GamePlayMode gameMode;
	
	public bool syncPosition;

	public bool InAir {
		get;
		set;
	}
	
	public Lanes Lane {
		get;
		set;
	}
	
	/// <summary>
	/// Largest knockback requested by DealDamage; this class only raises it through Mathf.Max and
	/// never lowers it.
	/// </summary>
	protected float maxKnockbackDistance = 0;
	
	protected string lastAnimationName;
	
	public AudioClip[] sfxClips;
	
	[SerializeField]
	protected Material material;
	public DamageDelegate dealDamageDelegate = null;
	public DamageDelegate healDamageDelegate = null;

	[SerializeField]
	protected Transform colliderParent = null;
	
	private BoxCollider bodyCollider = null;
	
	/// <summary>
	/// Captured in Awake; ResetColliderPosition and ResetUnit put the body collider and the unit
	/// back to these local positions.
	/// </summary>
	Vector3 resetColliderPosition;
	Vector3 resetBodyPosition;

	/// <summary>
	/// ResetUnit turns the unit whenever its owner/type test disagrees with this flag, and then
	/// sets the flag to true.
	/// </summary>
	private bool flippedDirection = false;
	
/// <summary>
/// Awake this instance.
/// </summary>
	protected virtual void Awake()
	{
		// Assigned first because ResetUnit, Start and the shake coroutine all use unitTransform.
		unitTransform = transform;
		if ( colliderParent == null )
		{
			colliderParent = unitTransform.Find("Colliders");
		}
		
		if ( fsm == null )
		{
			// The FSM is looked up on a child named "FSM" of the unit's parent, not on the unit
			// itself.
			fsm = unitTransform.parent.Find("FSM").GetComponent<PlayMakerFSM>();
		}
		
		if ( charAnimation == null )
			charAnimation = GetComponent<SkeletonAnimation>();
		
		Transform bodyChild = colliderParent.Find("Body");
		if ( bodyChild != null )
		{
			bodyCollider = bodyChild.GetComponent<BoxCollider>();
			// Recorded so that ResetColliderPosition can undo moves of the body collider, such as
			// GoToHell sending it far away.
			resetColliderPosition = bodyCollider.transform.localPosition;
		}

		resetBodyPosition = transform.localPosition;

	}
	
	/// <summary>
	/// Resets the unit.
	/// </summary>
	public void ResetUnit()
	{
		if ( charAnimation != null && charAnimation.skeleton != null )
		{
			charAnimation.skeleton.R = Color.white.r;
			charAnimation.skeleton.G = Color.white.g;
			charAnimation.skeleton.B = Color.white.b;
			charAnimation.skeleton.A = 1.0f;
		}
			
		// Puts the FSM back to idle before colors, positions and layers are restored.
		fsm.SendEvent("IDLE");


		SetSpriteAlpha(1.0f);
		ResetColliderPosition();
		transform.localPosition = resetBodyPosition;
		
		// The test is true for an Enemy-owned SummonUnit or a Player-owned EnemyUnit. For example,
		// an Enemy SummonUnit with flippedDirection false gives true != false, so the unit turns
		// and its bar is mirrored.
		if( ( unitOwner == UnitOwner.Enemy && unitType == UnitType.SummonUnit ||
										unitOwner == UnitOwner.Player && unitType == UnitType.EnemyUnit ) != flippedDirection )
		{
			// Sets world angles to the local y angle plus 180 degrees, with x and z at zero.
			unitTransform.eulerAngles = new Vector3(0.0f, unitTransform.localEulerAngles.y + 180, 0.0f);
			if ( shadowSprite != null )
			{
				// A shadow outside the unit's own children is mirrored on x; a direct child, which
				// already turns with the unit, has its z negated instead.
				if ( shadowSprite.transform.parent != unitTransform )
				{
					shadowSprite.transform.localPosition = Vector3.Scale(shadowSprite.transform.localPosition, new Vector3(-1.0f, 1.0f, 1.0f));
				}
				else
				{
					shadowSprite.transform.localPosition = Vector3.Scale(shadowSprite.transform.localPosition, new Vector3(1.0f, 1.0f, -1.0f));
				}
			}
			
			hpSprite.transform.parent.parent.localScale = new Vector3(-1.0f, 1.0f, -2.0f);
			hpSprite.transform.localPosition = Vector3.Scale(hpSprite.transform.localPosition, new Vector3(0.0f , 0.0f, -1.0f));
			// Moves the mirrored bar back into place by 120 plus twice its parent's local x. For
			// example, a parent local x of -40 gives a shift of 40.
			hpSprite.transform.parent.parent.Translate(new Vector3(120 + 2 * hpSprite.transform.parent.localPosition.x, 0, 0));
			
			flippedDirection = true;
		}
		
		// Layers are rewritten on every reset, so each collider's side follows the current
		// unitOwner.
		Collider[] colliders = colliderParent.GetComponentsInChildren<Collider>();
		foreach ( Collider collider in colliders ) {
			collider.gameObject.layer = FlipDirection(unitOwner, collider.gameObject.layer);
		}
		
		// A heal sight is given the layer for the owner's own side.
		HealingSpell healingSpell = GetComponent<HealingSpell>();
		if ( healingSpell != null )
		{
			if ( unitOwner == UnitOwner.Player ) {
				healingSpell.Sight.gameObject.layer = (int)CustomLayer.AllyHealSight;
			}
			else {
				healingSpell.Sight.gameObject.layer = (int)CustomLayer.EnemyHealSight;
			}
		}
	}
	
	/// <summary>
	/// For a Player owner, Enemy sight and body layers become their Ally counterparts; for any
	/// other owner, Ally layers become Enemy ones. Layers that are not listed, or already on the
	/// right side, come back unchanged. For example, Player with EnemyBody gives AllyBody, and
	/// Player with AllyBody stays AllyBody.
	/// </summary>
	public static int FlipDirection( UnitOwner owner, int layer )
	{
		int flippedLayer = layer;
		if ( owner == UnitOwner.Player )
		{
			switch ( (CustomLayer)layer )
			{
				case CustomLayer.EnemySight:
					flippedLayer = (int)CustomLayer.AllySight;
					break;
				case CustomLayer.EnemyPortalSight:
					flippedLayer = (int)CustomLayer.AllyPortalSight;
					break;
				case CustomLayer.EnemyWildSight:
					flippedLayer = (int)CustomLayer.AllyWildSight;
					break;
				case CustomLayer.EnemyBody:
					flippedLayer = (int)CustomLayer.AllyBody;
					break;
				case CustomLayer.EnemyAirBody:
					flippedLayer = (int)CustomLayer.AllyAirBody;
					break;
			}
		}
		else
		{
			switch ( (CustomLayer)layer )
			{
				case CustomLayer.AllySight:
					flippedLayer = (int)CustomLayer.EnemySight;
					break;
				case CustomLayer.AllyPortalSight:
					flippedLayer = (int)CustomLayer.EnemyPortalSight;
					break;
				case CustomLayer.AllyWildSight:
					flippedLayer = (int)CustomLayer.EnemyWildSight;
					break;
				case CustomLayer.AllyBody:
					flippedLayer = (int)CustomLayer.EnemyBody;
					break;
				case CustomLayer.AllyAirBody:
					flippedLayer = (int)CustomLayer.EnemyAirBody;
					break;
			}
		}
		return flippedLayer;
	}
	
	public void ResetColliderPosition()
	{
		if ( bodyCollider != null )
		{
			bodyCollider.transform.localPosition = resetColliderPosition;
		}
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	protected virtual void Start() 
	{
		// If any one of the three sprites is missing, every matching child of HUD/HPBar is
		// reassigned. The HP and base bars are reset to DEFAULT_HP_WIDHT on x.
		if ( hpSprite == null || hpBGSprite == null || shadowSprite == null ) {
			Transform hpBar = unitTransform.parent.FindChild("HUD/HPBar");
			if ( hpBar != null )
			{
				SkeletonComponent[] sprites = hpBar.GetComponentsInChildren<SkeletonComponent>();
				foreach ( SkeletonComponent component in sprites ) {
					if ( component.gameObject.name.Equals("HPBar_HP") ) {
						hpSprite = component;
						Vector3 scale = component.transform.localScale;
						scale.x = DEFAULT_HP_WIDHT;
						component.transform.localScale = scale;
					} else if ( component.gameObject.name.Equals("HPBar_Base") ) {
						hpBGSprite = component;
						Vector3 scale = component.transform.localScale;
						scale.x = DEFAULT_HP_WIDHT;
						component.transform.localScale = scale;
					} else if ( component.gameObject.name.Equals("Shadow") ) {
						shadowSprite = component;
					}
				}
			}
		}
	}
	
	
	/// <summary>
	/// Deals the damage.
	/// </summary>
	/// <param name="damage">Damage.</param>
	public virtual void DealDamage(float damage)
	{
		// Defaults to no critical chance and no knockback.
		DealDamage(damage, 0.0f);
	}

	/// <summary>
	/// Deals the damage.
	/// </summary>
	/// <param name="damage">Damage.</param>
	/// <param name="criticalRate">Critical rate.</param>
	public virtual void DealDamage(float damage, float criticalRate)
	{
		DealDamage(damage, criticalRate, 0.0f);
	}
	
	/// <summary>
	/// Deals the damage.
	/// </summary>
	/// <param name="damage">Damage.</param>
	/// <param name="criticalRate">Critical rate.</param>
	/// <param name="knockbackDistance">Knockback distance.</param>
	public virtual void DealDamage(float damage, float criticalRate, float knockbackDistance)
	{
		// The delegate runs before any calculation, even for hits that end up dealing zero.
		if(dealDamageDelegate != null)
			dealDamageDelegate();
		// The critical chance is the attacker's rate minus this unit's resistance. For example,
		// 0.3 - 0.1 = 0.2 gives a 20% roll; a value of 1 or more always crits, and 0 or less never
		// does.
		float totalCriticalRate = criticalRate - resistCritical;
		if ( totalCriticalRate >= 1.0f || (totalCriticalRate > 0.0f && Random.Range(0.0f, 1.0f) <= totalCriticalRate) ) {
			//criticalRate - 상대 크리티컬방어력(resistCritical) 을 //계산해서 "상대편" 크리 방어력을 참조해서 입히는거
			if ( defense > 9000.0f ) {	// 부대원 방어력이 9000 이상이면 항상 무력
				damage = 0.0f;
			}
			
			// Below the 9000 cutoff, a critical ignores defense and deals 1.5 times the damage: 40
			// becomes 60.
			Hp -= damage * 1.5f;
			
			// Death is checked first, so a fatal hit sends no knockdown, shake or bleed.
			if ( IsDead ) {
				SendDeathEvent();
			}else if ( fsm != null ) {
				// A critical shakes units of type Hero instead of knocking them down; every
				// other type is knocked back at least CRITICAL_KNOCKBACK_DISTANCE.
				if (unitType == UnitType.Hero)
				{
					ShakeSprite();
				}
				else
				{
			if ( knockbackDistance > CRITICAL_KNOCKBACK_DISTANCE )
			{
				maxKnockbackDistance = Mathf.Max(knockbackDistance, maxKnockbackDistance);
			}
			else
			{
				maxKnockbackDistance = Mathf.Max(CRITICAL_KNOCKBACK_DISTANCE, maxKnockbackDistance);
			}
					// Only non-Hero units get the knockdown event and the red bleed flash on a
					// critical.
					fsm.SendEvent(KNOCKDOWN_EVENT_NAME);
					Bleed();
				}
			}
		} else {
			// A normal hit subtracts defense but deals at least 1% of MaxHp. For example, MaxHp
			// 200, damage 10 and defense 15 gives max(2, -5) = 2.
			damage = System.Math.Max(MaxHp / 100.0f, damage - defense);
			
			// Checked after the 1% floor, so very high defense still brings damage to exactly
			// zero.
			if ( defense > 9000.0f ) {	// 부대원 방어력이 9000 이상이면 항상 무력
				damage = 0.0f;
			}
			
			Hp -= damage;
			if ( IsDead ) {
				SendDeathEvent();
			} else {
			// A positive knockback sends the knockdown event; otherwise the sprite shakes. Bleed
			// follows in both non-fatal cases.
			if ( knockbackDistance > 0.0f )
			{
				maxKnockbackDistance = Mathf.Max(knockbackDistance, maxKnockbackDistance);    //제일높은 판단
					if ( fsm != null ) {
				fsm.SendEvent(KNOCKDOWN_EVENT_NAME);
					}
			}
			else
			{
					ShakeSprite();
			}
				
				Bleed();
			}
		}
	}
	
	/// <summary>
	/// Heals the damage.
	/// </summary>
	/// <param name="amount">Amount.</param>
	public void HealDamage(float amount)
	{
		HealDamage(amount, 0.0f);
	}
	
	/// <summary>
	/// Heals the damage.
	/// </summary>
	/// <param name="amount">Amount.</param>
	/// <param name="criticalRate">Critical rate.</param>
	public void HealDamage(float amount, float criticalRate)
	{
		// A heal critical uses the raw rate, with no resistance subtracted. It multiplies the
		// amount by 1.5, and the result is clamped to 0..maxHp through the Hp setter so the bar
		// updates.
		if ( criticalRate >= 1.0f || (criticalRate > 0.0f && Random.Range(0.0f, 1.0f) <= criticalRate) ) {		// 회복에 대한 치명타
			Hp = Mathf.Clamp(hp + amount * 1.5f , 0.0f, maxHp);
		} else {
			Hp = Mathf.Clamp(hp + amount, 0.0f, maxHp);
		}
	}
	
	/// <summary>
	/// Gets whether this instance is dead.
	/// </summary>
	public bool IsDead {
		get {
			// The Hp setter never stores a value below zero, so a dead unit reads exactly 0.
			return hp <= 0.0f; 
		}
	}
	
	/// <summary>
	/// Sends the death event.
	/// </summary>
	public virtual void SendDeathEvent()
	{
		// Skipped while the FSM is already in the "Death" state, so further hits do not resend the
		// death event.
		if ( fsm != null && ( fsm.ActiveStateName != "Death" ) )
		{
			fsm.SendEvent(DEATH_EVENT_NAME);
		}
	}
	
	public void SendGameOverEvent()
	{
		if ( fsm != null )
		{
			fsm.SendEvent(GAME_OVER_EVENT_NAME);
		}
	}
	
	public void TriggerFreezeUnit(bool trigger)
	{
		// The this != null test uses Unity's overloaded equality, which is false for a destroyed
		// component. Freezing disables the FSM, except in the "Death" state.
		if ( this != null && fsm != null && ( fsm.ActiveStateName != "Death" ) )
		{
			fsm.enabled = ! trigger;
		}
	}
	
	public virtual void GoToHell()
	{
		// Defaults to a one-second fade.
		GoToHell(1);
	}
	
	/// <summary>
	/// Goes to hell.
	/// </summary>
	public virtual void GoToHell(float durationTime)
	{
		Transform objectRoot = transform;
		
		Transform collider = objectRoot.Find("Colliders");
		
		if ( collider != null && bodyCollider != null )
		{
			// ResetColliderPosition puts the body collider back from this far-off position.
			bodyCollider.transform.position = new Vector3(32767f, 32767f, 32767f);	// 멀리 숨기기
		}
		
		transform.position = transform.position; // 네트워크에 보내지게 한번 셋 해주기
	
		// Fades alpha from 1 to 0.2 over durationTime. iTween calls SetSpriteAlpha and DestroySelf
		// by name, so renaming either method breaks the fade and the cleanup.
		iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0.2f, "time", durationTime, "easetype", iTween.EaseType.linear, "onupdate", "SetSpriteAlpha", "oncomplete", "DestroySelf"));
		
		// Raised at once, before the fade and DestroySelf complete.
		TriggerUnitDeadEvent();
	}
	
	public void TriggerUnitDeadEvent()
	{
		if ( unitDeadEvent != null ) {
			unitDeadEvent(this);
		}
	}
	
	/// <summary>
	/// Handles the bond unit dead.
	/// </summary>
	/// <param name="sender">Sender.</param>
	public virtual void HandleBondUnitDead(object sender)
	{
	}
	
	/// <summary>
	/// Sets the sprite alpha.  죽었을떄 서서히 투명하게 사라진다.
	/// </summary>
	/// <param name="value">Value.</param>
	private void SetSpriteAlpha(float value)
	{
		// The material fades only while the unit is visible; the HP bar alphas are set either way.
		if ( material != null && isVisible )
		{
			material.color = new Color(material.color.r, material.color.g, material.color.b, value);
		}
		
		// Exceptions from the bar skeletons are logged, not rethrown, so a tween update cannot
		// stop on them.
		try {
			if ( hpSprite != null ) {
				hpSprite.skeleton.A = value;
		}
			
			if ( hpBGSprite != null ) {
				hpBGSprite.skeleton.A = value;
		}
		} catch ( System.Exception e ){
			Debug.Log(e.Message);
		}
	}
	
	/// <summary>
	/// Sets the sprite color.
	/// </summary>
	/// <param name="value">Value.</param>
	private void SetSpriteColor(float value)
	{
		// Sets an equal grey level on all channels; the three-argument Color leaves alpha at 1.
		if ( material != null && isVisible )
		{
			material.color = new Color(value, value, value);
		}
	}
	
	/// <summary>
	/// Fades the out sprite.
	/// </summary>
	private void FadeOutSprite()
	{
		// Same fade as GoToHell, but down to fully transparent over one second.
		iTween.ValueTo(gameObject, iTween.Hash("from", 1, "to", 0, "time", 1f, "easetype", iTween.EaseType.linear, "onupdate", "SetSpriteAlpha", "oncomplete", "DestroySelf"));
	}
	
	/// <summary>
	/// Destroys the self.
	/// </summary>
	protected void DestroySelf()
	{
		// The destroy event is raised even for the Hero/PVE case that returns early below.
		if ( unitDestroyEvent != null )
		{
			unitDestroyEvent(this);
		}
		
		// A Hero-type unit in PVE mode is never despawned or destroyed here; only the destroy
		// event is raised.
		if ( unitType == UnitType.Hero && gameMode == GamePlayMode.PVE ) {
			return;
		}
		
		BuffManager.RemoveAllBuff(this);

		// The pool key is the owner's enum name, and the whole parent object is what gets
		// despawned or destroyed.
		string poolName = System.Enum.GetName(typeof(UnitOwner), unitOwner);
		if ( PoolManager.Pools.ContainsKey(poolName) && PoolManager.Pools[poolName].IsSpawned(unitTransform.parent) ) {
			// Subscribers are cleared before despawning, so a reused instance does not call
			// handlers from its previous life.
			unitDeadEvent = null;
			unitDestroyEvent = null;
			PoolManager.Pools[poolName].Despawn(unitTransform.parent);
		} else {
			UnityEngine.Object.Destroy(transform.parent.gameObject);
		}
	}

	/// <summary>
	/// Bleed this instance.
	/// </summary>
	public void Bleed()
	{
		// Starting the coroutine by name lets StopCoroutine(string) cancel a running flash, so
		// repeated hits restart the 0.3 second tint.
		StopCoroutine("DoBleed");
		StartCoroutine("DoBleed");
	}
	
	/// <summary>
	/// Dos the bleed.
	/// </summary>
	/// <returns>The bleed.</returns>
	IEnumerator DoBleed()
	{
		// Nothing happens while the unit is hidden or has no animation.
		if ( charAnimation != null && isVisible )
		{
			charAnimation.skeleton.R = Color.red.r;
			charAnimation.skeleton.G = Color.red.g;
			charAnimation.skeleton.B = Color.red.b;
			charAnimation.skeleton.A = 0.8f;
			
			yield return new WaitForSeconds(0.3f);
			
			charAnimation.skeleton.R = Color.white.r;
			charAnimation.skeleton.G = Color.white.g;
			charAnimation.skeleton.B = Color.white.b;
			charAnimation.skeleton.A = 1.0f;
		}
	}
	
	private void ShakeSprite()
	{
		StopCoroutine("DoShakeSprite");
		StartCoroutine("DoShakeSprite");
	}
	
	IEnumerator DoShakeSprite()
	{
		// The shake lasts about 0.5 seconds. The x offset is direction * 20 * t * (sin(20πt) + 1),
		// which shrinks as t falls; at t = 0.5, sin(10π) = 0, giving 10 units.
		float time = 0.5f;
		
		while ( time > 0 )
		{
			int direction = 1;
			Character charScript = GetComponent<Character>();
			if ( charScript != null && charScript.MoveDirection == Character.Direction.Left ) {
				direction = -1;
			}
			unitTransform.localPosition = new Vector3(direction * 20.0f * time * (Mathf.Sin(20*Mathf.PI*time) + 1), unitTransform.localPosition.y, 0 );			
			
			// The colliders are moved by the opposite offset, divided by scale, so the hit area
			// stays put while the sprite shakes.
			colliderParent.localPosition = new Vector3( -unitTransform.localPosition.x / unitTransform.localScale.x, colliderParent.localPosition.y / colliderParent.localScale.y, 0 );
			
			yield return new WaitForEndOfFrame();
			
			time -= Time.deltaTime;
		}
		
		// Only the colliders are zeroed here; the unit keeps its last shake offset.
		colliderParent.localPosition = Vector3.zero;
	}
	
	private bool isVisible = true;
	public bool IsVisible {
		get {
			return isVisible;
		}
		set {
			// Changes only on a real toggle: any bleed flash is stopped, and the material is set
			// to white or clear.
			if ( value != isVisible ) {
				isVisible = value;
				StopCoroutine("DoBleed");
				if ( material != null ) {
					if ( isVisible ) {
						material.color = Color.white;
					} else {
						material.color = Color.clear;
					}
				}
			}
		}
	}
	
	public SkeletonAnimation CharAnimation {
		get {
			return charAnimation;
		}
		set {
			charAnimation = value;
		}
	}
	
	public string SummonKey {
		get {
			return summonKey;
		}
		set {
			summonKey = value;
		}
	}
	
	public string SummonName {
		get {
			return summonName;
		}
		set {
			summonName = value;
		}
	}
	
	public int SummonLevel {
		get {
			return summonLevel;
		}
		set {
			summonLevel = value;
		}
	}
	
	public UnitType UnitType {
		get {
			return unitType;
		}
		set {
			unitType = value;
		}
	}
	
	public float Hp {
		get {
			return hp;
		}
		set {
			// Hp is clamped at zero, and the bar's x scale becomes the hp fraction of the base
			// bar's width, with a floor of 0.1. For example, 25 of 100 with a base width of 1
			// gives 0.25, and 0 hides the bar. This step reads hpBGSprite, so it needs that sprite
			// whenever hpSprite is set.
			hp = Mathf.Max(value, 0.0f);
			if ( hpSprite != null ) {
				Vector3 scale = hpSprite.transform.localScale;
				scale.x = Mathf.Max(0.1f, Mathf.Clamp01(hp / maxHp) * hpBGSprite.transform.localScale.x);
				hpSprite.transform.localScale = scale;
				if ( hp <= 0 ) {
					hpSprite.renderer.enabled = false;
				} else {
					hpSprite.renderer.enabled = true;
				}
			}
		}
	}
	
	public float MaxHp {
		get {
			return maxHp;
		}
		set {
			// Lowering MaxHp clamps hp through the Hp setter so the bar updates; raising it does
			// not refill hp.
			if ( value != maxHp ) {
				maxHp = value;
				if ( hp > maxHp ) {
					Hp = maxHp;
				}
			}
		}
	}
	
	public float ResistCritical {
		get {
			return resistCritical;
		}
		set {
			resistCritical = value;
		}
	}
	
	public float Defense {
		get {
			return defense;
		}
		set {
			defense = value;
		}
	}

	public UnitOwner UnitOwner {
		get {
			return unitOwner;
		}
		set {
			unitOwner = value;
			// The bar color is applied only if hpSprite is already set when the owner is assigned.
			if ( hpSprite != null ) {
				if ( unitOwner == UnitOwner.Player ) {
					hpSprite.overridedColor = Color.green;
				} else {
					hpSprite.overridedColor = Color.red;
				}
			}
		}
	}

	protected Transform unitTransform = null;
	public Transform UnitTransform {
		get {
			return unitTransform;
		}
	}
	
	public PlayMakerFSM Fsm {
		get {
			return fsm;
		}
		set {
			fsm = value;
		}
	}
	
	public GamePlayMode GameMode {
		get {
			return gameMode;
		}
		set {
			gameMode = value;
		}
	}
	
	public BoxCollider BodyCollider {
		get {
			return bodyCollider;
		}
		set {
			bodyCollider = value;
		}
	}
	
	public string LastAnimationName {
		get {
			return lastAnimationName;
		}
		set {
			lastAnimationName = value;
		}
	}
	
	public bool SyncPosition {
		get {
			return syncPosition;
		}
		set {
			syncPosition = value;
		}
	}
	
	public void PlayUnitSfx(int index)
	{
		// Indexes past the end of sfxClips are ignored.
		if (sfxClips.Length > index)
			Manager.Audio.Play(sfxClips[index]);
	}
	
	/// <summary>
	/// Applied as the x scale of both HP bar sprites in Start.
	/// </summary>
	int DEFAULT_HP_WIDHT = 1;
	[SerializeField]
	protected float hp = 50;
	[SerializeField]
	protected float maxHp = 100;
	[SerializeField]
	private bool drawDebug = false;
	public int depth;
	
	/// <summary>
	/// Writes "hp/maxHp" 20 units above the HP bar. With drawDebug on, it also draws the body
	/// collider's bounds; GUI's y axis starts at the top, hence Screen.height minus the screen y.
	/// </summary>
	public void OnGUI2()
	{
		GUI.skin.label.normal.textColor = Color.red;
		Vector3 pivot = hpSprite.transform.position;
		pivot.y += 20;
		Vector3 position = Camera.main.WorldToScreenPoint(pivot);
		GUI.Label(new Rect(position.x, Screen.height - position.y, 200, 20), hp + "/" + maxHp);
		
		if ( ! drawDebug ) {
			return;
		}
		Unit unit = GetComponent<Unit>();
		BoxCollider collider = unit.BodyCollider;
		Vector3 leftDown = Camera.main.WorldToScreenPoint(new Vector3(collider.bounds.min.x, collider.bounds.min.y, 0));
		Vector3 rightUp = Camera.main.WorldToScreenPoint(new Vector3(collider.bounds.max.x, collider.bounds.max.y, 0));
		Rect screenRect = new Rect(leftDown.x, Screen.height - (leftDown.y + Mathf.Abs(leftDown.y - rightUp.y)), Mathf.Abs(leftDown.x - rightUp.x), Mathf.Abs(leftDown.y - rightUp.y));
		ScreenDebug.DrawQuad(new Rect(screenRect), new Color(0.0f, 0.8f, 0.0f, 0.6f));
	}
}
