/*
 * Unit behaviour steps for PlayMaker state machines. Each class is an FsmStateAction. Awake or
 * OnEnter looks up components on the owner, and several also find the "GameCore" object to get its
 * EnvManager, UnitManager or MPGenerator. OnUpdate or OnFixedUpdate then advances the behaviour
 * and sends an FsmEvent to move the machine on. Values shared across state entries are kept in FSM
 * variables such as HitCount and movingTheta, or in fields that persist between entries.
 */
using System;
using System.Collections;
using System.Linq;

using UnityEngine;
using HutongGames.PlayMaker;
using HutongGames.PlayMaker.Actions;

namespace HutongGames.PlayMaker.Actions
{
	/// <summary>
	/// Drains a fraction of the player's MP on a timer and counts hits in the FSM int HitCount.
	/// When the count runs out, it sends the swap-floor event instead of draining. With isEffect
	/// set, it only spawns tail effects flying from the home portal to the owner.
	/// </summary>
	[ActionCategory(ActionCategory.GameLogic)]
	[Tooltip(" on a Game Object.")]
	public class DrainMP : FsmStateAction
	{
		// FIELD
		private const string KEY_DRAIN_MP = "DrainMP";

		/// <summary>
		/// Attribute key whose string value gives the seconds between drains, stored in
		/// resetDuration.
		/// </summary>
		private const string KEY_DURATION = "Interval";

		/// <summary>
		/// Attribute key giving how many drains happen before a floor swap.
		/// </summary>
		private const string KEY_DRAIN_HIT = "DrainHit";

		[RequiredField]
		[CheckForComponent(typeof(Character))]
		[Tooltip("Character ")]
		public FsmOwnerDefault gameObject;

		[Tooltip("Event to Attak.")]
		public FsmEvent sendAttackEvent;

		[Tooltip("Event to swap floor.")]
		public FsmEvent sendSwapFloorEvent;

		private MPGenerator mpGenerater;

		private UnitManager unitManager;

		private Unit unit;

		private int hitCount;

		/// <summary>
		/// Default of 0.05 takes 5% of the current PlayerMP per drain unless the DrainMP attribute
		/// overrides it.
		/// </summary>
		private float drainMPPercentage = 0.05f;

		private float resetDuration = 3f;

		/// <summary>
		/// Countdown reloaded from resetDuration on each non-effect entry and reduced every fixed
		/// step.
		/// </summary>
		private float duration = 3f;
		
		/// <summary>
		/// When true, entering only spawns effects and skips hit counting, the timer and the MP
		/// drain.
		/// </summary>
		public FsmBool isEffect;
		
		public GameObject effectPrefab;


		// INTERFACE
		public override void Reset()
		{
			this.gameObject = null;
		}
		
		public override void Awake()
		{
			// PlayMaker only calls OnFixedUpdate for actions whose FSM has HandleFixedUpdate
			// enabled, and the drain timer runs there.
			Fsm.HandleFixedUpdate = true;
			
			GameObject owner = Fsm.GetOwnerDefaultTarget (this.gameObject);

			unit = owner.GetComponent<Unit>();
		}
		
		public override void OnEnter()
		{
			// Level data is looked up from the owner's summon key and level, and its AttributeMap
			// values are read as strings and parsed below.
			ObjectLevelDefinition def = ConfigGroup.ArmyUnitConfig.GetSpecificLevel(unit.SummonKey, unit.SummonLevel);
			if(!isEffect.Value)
			{
				// HitCount is read from the FSM rather than kept locally, so the count survives
				// leaving and re-entering this state.
				hitCount = Fsm.GetFsmInt ("HitCount").Value;
				if(hitCount > 0)
				{
					Fsm.GetFsmInt ("HitCount").Value = hitCount - 1;
				}
				else if(hitCount == 0)
				{
					Fsm.GetFsmInt ("HitCount").Value = -1;
					Fsm.Event(sendSwapFloorEvent);
					return;
				}
				else if(hitCount < 0)
				{
					if(def.AttributeMap.Contains (KEY_DRAIN_HIT))
					{
						// For example, with DrainHit "3" and HitCount -1, the count goes to 2,
						// then 1, then 0 over the next entries, each of which drains. The entry
						// that sees 0 sets -1 and swaps floor, so three drains happen per cycle.
						Fsm.GetFsmInt ("HitCount").Value = int.Parse((string)def.AttributeMap[KEY_DRAIN_HIT]) - 1;
					}
					else
					{
						Fsm.GetFsmInt ("HitCount").Value = 0;
					}
				}
			}
			
			if(def.AttributeMap.Contains (KEY_DURATION))
			{
				// InvariantCulture makes a value such as "2.5" parse the same on every device
				// locale.
				resetDuration = float.Parse((string)def.AttributeMap[KEY_DURATION], System.Globalization.CultureInfo.InvariantCulture);
			}
			
			if(def.AttributeMap.Contains (KEY_DRAIN_MP))
			{
				drainMPPercentage = float.Parse((string)def.AttributeMap[KEY_DRAIN_MP], System.Globalization.CultureInfo.InvariantCulture);
			}
			
			
			// The managers are found once and reused on later entries of this state.
			if(mpGenerater == null)
			{
				GameObject gameCore = GameObject.Find ("GameCore");
				if(gameCore != null)
				{
					unitManager = gameCore.GetComponent<UnitManager>();
					mpGenerater = gameCore.GetComponent<MPGenerator>();
				}
			}
			
			if(!isEffect.Value)
			{
				duration = resetDuration;
			}
			else
			{
				// Three effects start 50 units above the home portal's parent and head for 50
				// units above the owner's parent, with z flattened to 0. Their delays are 0.15,
				// 0.3 and 0.45 seconds.
				for(int i = 0; i < 3; i++)
				{
					GameObject obj = (GameObject)GameObject.Instantiate(effectPrefab);
					TailTargetEffect tailTargetEffect = obj.GetComponent <TailTargetEffect>();
					
					Vector3 tmp1 = unitManager.HomePortal.transform.parent.position;
					tailTargetEffect.transform.position = new Vector3(tmp1.x, tmp1.y + 50, 0);
					
					Vector3 tmp2 = gameObject.GameObject.Value.transform.parent.transform.position;
					tailTargetEffect.TargetPosition = new Vector3(tmp2.x, tmp2.y + 50, 0);
					tailTargetEffect.Delay = (1 + i) * 0.15f;
				}
			}
		}
		
		public override void OnFixedUpdate()
		{
			if(!isEffect.Value)
			{
				// Inside a fixed step Unity returns the fixed timestep from Time.deltaTime, so
				// this counts down in seconds.
				duration -= Time.deltaTime;
				
				if(duration < 0)
				{
					// PlayerMP is static. With 200 MP and 0.05, one drain leaves 190, so each
					// drain removes a share of what is left rather than a fixed amount.
					MPGenerator.PlayerMP -= (MPGenerator.PlayerMP * drainMPPercentage);
					Fsm.Event(sendAttackEvent);
				}
			}
		}
		
		public override void OnExit()
		{
		}
	}

	
	/// <summary>
	/// Fades the skeleton out, teleports the root to a random floor, fades it back in, then sends
	/// the idle event. At 0.08 alpha per fixed step, the fade from 1 takes 13 steps to drop below
	/// 0, and about 14 more to rise above 1.
	/// </summary>
	[ActionCategory(ActionCategory.GameLogic)]
	[Tooltip(" on a Game Object.")]
	public class JumpFloor : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(Character))]
		[Tooltip("Character ")]
		public FsmOwnerDefault gameObject;

		[RequiredField]
		[Tooltip("Character root ")]
		public FsmOwnerDefault root;

		
		[Tooltip("Event to Idle.")]
		public FsmEvent sendIdleEvent;

		private EnvManager envManager;
		
		private Character unit;

		private Vector3 targetPos;

		private bool fadeOut;

		
		// INTERFACE
		public override void Reset()
		{
			this.gameObject = null;
		}
		
		public override void Awake()
		{
			Fsm.HandleFixedUpdate = true;
			
			GameObject owner = Fsm.GetOwnerDefaultTarget (this.gameObject);
			
			unit = owner.GetComponent<Character>();
		}
		
		public override void OnEnter()
		{
			GameObject gameObject = GameObject.Find ("GameCore");

			if(gameObject != null)
			{
				envManager = gameObject.GetComponent<EnvManager>();
			}

			// The integer Random.Range excludes its upper bound, giving floors 0 to NumberOfFloor
			// - 1.
			int floor = UnityEngine.Random.Range(0, envManager.NumberOfFloor);

			// x is taken from the middle 60% of the screen and shifted so the centre is 0. A width
			// of 1000 gives -300 to 300.
			float x=UnityEngine.Random.Range (Screen.width*0.2f, Screen.width*0.8f) - Screen.width/2;
			// The root keeps its current y and z. EnvManager maps that point onto the chosen
			// floor.
			this.targetPos = envManager.GetPositionOnTargetFloor (new Vector3(x, root.GameObject.Value.transform.position.y, root.GameObject.Value.transform.position.z), floor) ;
			this.fadeOut = true;

		}
		
		public override void OnFixedUpdate()
		{
			if (fadeOut == true)
			{
				unit.CharAnimation.skeleton.A -= 0.08f;
				if (unit.CharAnimation.skeleton.A < 0)
				{
					this.fadeOut = false;
					// The move happens while the unit is fully transparent, so the jump itself is
					// not seen.
					root.GameObject.Value.transform.position = this.targetPos ;
				}

			}
			else
			{
				unit.CharAnimation.skeleton.A += 0.08f;
				if (unit.CharAnimation.skeleton.A > 1)
				{
					Fsm.Event(sendIdleEvent);
				}
			}
		}
		
		public override void OnExit()
		{
			// Alpha is forced back to 1 so that leaving the state mid-fade does not leave the unit
			// invisible.
			unit.CharAnimation.skeleton.A = 1;
		}
	}


	/// <summary>
	/// Each fixed step, if the boss has a target, it tries KidnapUnit. Success resets the cooldown
	/// and plays SP01 once. Failure clears the target and sends the finish event. With no target it
	/// keeps waiting.
	/// </summary>
	[ActionCategory(ActionCategory.GameLogic)]
	[Tooltip(" on a Game Object.")]
	public class kidnapUnit : FsmStateAction
	{
		
		[RequiredField]
		[CheckForComponent(typeof(Character))]
		[Tooltip("Character ")]
		public FsmOwnerDefault gameObject;
	
		[Tooltip("Event to Attak.")]
		public FsmEvent finishEvent;

		private Patrol patrol;

		private UnitManager unitManager;

		private Unit selfUnit;

		private BossAction bossAction;

		private SkeletonAnimation animation;
		
		// INTERFACE
		public override void Reset()
		{
			this.gameObject = null;
		}
		
		public override void Awake()
		{
			Fsm.HandleFixedUpdate = true;
			
			GameObject owner = Fsm.GetOwnerDefaultTarget (this.gameObject);

			this.selfUnit = owner.GetComponent<Unit> ();
			this.animation = owner.GetComponent<SkeletonAnimation> ();
			this.bossAction = this.selfUnit.GetComponent<BossAction> ();	
		}
		
		public override void OnEnter()
		{


		}
		
		public override void OnFixedUpdate()
		{
			// Once SP01 has been set, this early return stops KidnapUnit from being retried while
			// the clip plays. The finish event waits for the clip to complete.
			if (this.animation.animationName == "SP01")
			{
				if (this.animation.state.IsComplete())
				{
					Fsm.Event(finishEvent);
				}

				return ;	
			}

			if (this.bossAction.HasTarget)
			{
				if (this.bossAction.KidnapUnit())
				{
					this.bossAction.ResetCooldown();

					// A failure while switching animation is logged with the owner's parent name
					// and does not stop the state.
					try
					{
						this.animation.animationName = "SP01";
						this.animation.useAnimationName = true;
						this.animation.state.SetAnimation(this.animation.animationName, false);
					}
					catch (Exception e)
					{
						Debug.LogWarning(this.gameObject.GameObject.Value.transform.parent.name + ":" + e.Message) ;
					}
				}
				else
				{
					this.bossAction.Target.Clear();
					Fsm.Event(finishEvent);
				}
			}
		}
		
		public override void OnExit()
		{

		}
	}

	/// <summary>
	/// Does nothing on entry. Leaving the state, for any reason, calls EndTonardoAttack on the
	/// owner's BossAction.
	/// </summary>
	[ActionCategory(ActionCategory.GameLogic)]
	[Tooltip(" on a Game Object.")]
	public class TonardoAttack : FsmStateAction
	{
		
		[RequiredField]
		[CheckForComponent(typeof(Character))]
		[Tooltip("Character ")]
		public FsmOwnerDefault gameObject;
		
		[Tooltip("Event to Attak.")]
		public FsmEvent finishEvent;

		private UnitManager unitManager;
		
		private Unit selfUnit;

		private BossAction bossAction;

		private SkeletonAnimation animation;

		// INTERFACE
		public override void Reset()
		{
			this.gameObject = null;
		}
		
		public override void Awake()
		{
			Fsm.HandleFixedUpdate = true;
			
			GameObject owner = Fsm.GetOwnerDefaultTarget (this.gameObject);
			
			selfUnit = owner.GetComponent<Unit>();
			this.animation = owner.GetComponent<SkeletonAnimation> ();
			this.bossAction = this.selfUnit.GetComponent<BossAction> ();	
		}
		
		public override void OnEnter()
		{
			
		}

		public override void OnExit()
		{
			this.bossAction.EndTonardoAttack();
		}
	}

	/// <summary>
	/// Switches the sprite to Idle unless Die is already playing. It also moves the Colliders/Body
	/// child to the same far point SwapLane uses, rather than disabling it.
	/// </summary>
	[ActionCategory(ActionCategory.GameLogic)]
	[Tooltip(" on a Game Object.")]
	public class Defeat : FsmStateAction
	{
		
		[RequiredField]
		[CheckForComponent(typeof(Character))]
		public FsmOwnerDefault gameObject;
		
		// INTERFACE
		public override void Reset()
		{
			this.gameObject = null;
		}

		public override void OnEnter()
		{
			GameObject target = Fsm.GetOwnerDefaultTarget (gameObject) ;

			if (target != null)
			{
				exSpriteAnimation anim = target.GetComponent<exSpriteAnimation>() ;
				if(anim != null && !anim.IsPlaying("Die"))
				{
					anim.Play("Idle") ;
				}
				
				Transform  transform = target.transform ;
				Transform collider = transform.Find("Colliders") ;
				if (collider != null)
				{
					Transform r = collider.Find("Body") ;
					if (r != null)
					{
						r.position = new Vector3(32767, 32767, 32767) ;
					}
				}
			}
		}

	}

	/// <summary>
	/// Plays the special attack clip chosen by the owner's SpecialAttackPool and sends
	/// SPECIAL_ATTACK_FINISHED when that non-looping clip completes.
	/// </summary>
	[ActionCategory(ActionCategory.GameLogic)]
	[Tooltip("Plays an Sprite Animation on a Game Object.")]
	public class DoSpecialAttack : FsmStateAction
	{
		private const string FINISH_EVENT = "SPECIAL_ATTACK_FINISHED" ;
		private const string ANIMATION_NAME_PREFIX = "SP" ;

		[RequiredField]
		[CheckForComponent(typeof(SpecialAttackPool))]
		[CheckForComponent(typeof(SkeletonAnimation))]
		[Tooltip("Game Object to play the animation on.")]
		public FsmOwnerDefault gameObject;
		
		private SpecialAttackPool specialAttackPool;
		private SkeletonAnimation animation;
		
		private string animName ;

		public override void Reset()
		{
			gameObject = null;
			// The cached pool is cleared so it is fetched again from the owner on the next play.
			specialAttackPool = null;
		}
		
		public override void OnEnter()
		{
			DoPlayAnimation();
		}
		
		private void DoPlayAnimation()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
			if (go == null)
			{
				Finish();
				return;
			}
			
			specialAttackPool = go.GetComponent<SpecialAttackPool>();

			// The pending index is padded to two digits, so index 3 plays "SP03".
			animName = ANIMATION_NAME_PREFIX + specialAttackPool.PendingSPAnimationIndex.ToString("00") ;

			animation = go.GetComponent<SkeletonAnimation>();
			
			if (animation == null)
			{
				LogWarning("Missing animation component!");
				Finish();
				return;
			}

			animation.animationName = animName ;
			animation.useAnimationName = true;
			animation.loop = false ;
			animation.state.SetAnimation (animation.animationName, false);

			Character character = go.GetComponent<Character> () ;
			if (character != null)
			{
				// LastAnimationName records the clip on the Character, the same way LogAnimation
				// does.
				character.LastAnimationName = animName ;
			}
		}

		public override void OnUpdate()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
			if (go == null)
			{
				return;
			}

			// A null animation means DoPlayAnimation bailed out, so there is nothing to watch.
			if (animation == null)
			{
				return;
			}
			
			// Completion is checked only while the skeleton still shows the clip this action set.
			// If another action changed animationName, no finish event is sent.
			if (animation.animationName == animName)
			{
				if (!animation.loop && animation.state.IsComplete ())
				{
					Fsm.Event(FINISH_EVENT) ;
				}
			}
		}
	}

	/// <summary>
	/// Hands the whole behaviour to Unit.GoToHell on entering the state.
	/// </summary>
	[ActionCategory(ActionCategory.GameLogic)]
	[Tooltip("Just go to hell.")]
	public class GoToHell : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(Unit))]
		[Tooltip("Character going to hell.")]
		public FsmOwnerDefault gameObject;

		private EnvManager envManager;
		
		private UnitManager unitManager;
		
		// INTERFACE
		public override void Reset()
		{
			gameObject = null;
		}
		
		public override void OnEnter()
		{
			GameObject owner = Fsm.GetOwnerDefaultTarget (gameObject);
						
			Unit unit = owner.GetComponent<Unit>();
			unit.GoToHell();
		}
	}


	/// <summary>
	/// Calls Character.Knockback once on entry and caches the EnvManager from GameCore.
	/// </summary>
	[ActionCategory(ActionCategory.GameLogic)]
	[Tooltip("Accumulate combo of melee attack.")]
	public class Knockback : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(Character))]
		[Tooltip("Character to cool down.")]
		public FsmOwnerDefault gameObject;
		
		private Character character;

		private EnvManager envManager;
		
		public override void Reset()
		{
			gameObject = null;
		}
		
		// Code that runs on entering the state.
		public override void OnEnter()
		{
			GameObject owner = Fsm.GetOwnerDefaultTarget (gameObject);			
			character = owner.GetComponent<Character>();
			character.Knockback();

			envManager = GameObject.Find ("GameCore").GetComponent<EnvManager>();
		}

		private void BoundInMap()
		{
			if (character != null)
			{
				if (character.UnitOwner == UnitOwner.Player)
				{
					envManager.BoundInMap (character.UnitTransform.parent.gameObject, -1, 0);
				}
				else
				{
					envManager.BoundInMap (character.UnitTransform.parent.gameObject, 0, -1);
				}
			}
		}

		public override void OnFixedUpdate()
		{
			
		}
	}

	
	/// <summary>
	/// Copies animName into the Character's LastAnimationName on entry. Reset leaves the fields
	/// untouched.
	/// </summary>
	[ActionCategory(ActionCategory.GameLogic)]
	[Tooltip("Check if a character need move and send an event.")]
	public class LogAnimation : FsmStateAction
	{
		
		[RequiredField]
		[CheckForComponent(typeof(Character))]
		[Tooltip("Character to check.")]
		public FsmOwnerDefault gameObject;

		[UIHint(UIHint.Animation)]
		[Tooltip("The name of the animation to log in uni.")]
		public FsmString animName;
		
		private Character character;
		
		public override void Reset()
		{
			
		}
		
		public override void OnEnter()
		{
			GameObject owner = Fsm.GetOwnerDefaultTarget (gameObject);
			
			character = owner.GetComponent<Character>();
			if(character != null)
			{
				character.LastAnimationName = animName.Value;
			}
		}
	}

	
	/// <summary>
	/// Moves a transform horizontally each fixed step in the character's MoveDirection, then keeps
	/// it inside the map through EnvManager.BoundInMap.
	/// </summary>
	[ActionCategory(ActionCategory.GameLogic)]
	[Tooltip("Check if a character need move and send an event.")]
	public class MoveCharacter : FsmStateAction
	{
		
		[RequiredField]
		[Tooltip("GameObject to move.")]
		public FsmOwnerDefault gameObject;
		
		[RequiredField]
		[CheckForComponent(typeof(Character))]
		public FsmOwnerDefault characterObject;

		private Transform transform;

		private Character character;

		private EnvManager envManager;

		public bool boundOnly;
		
		public override void Reset()
		{
			gameObject = null;
			characterObject = null;
		}
		
		public override void Awake()
		{
			Fsm.HandleFixedUpdate = true;
		}
		
		public override void OnEnter()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget (this.gameObject);
			transform = go.transform;
			character = Fsm.GetOwnerDefaultTarget (characterObject).GetComponent<Character>();
			// Heroes keep their current direction. Other player units face right and every other
			// unit faces left.
			if (character.UnitType != UnitType.Hero) 
			{
				if(character.UnitOwner == UnitOwner.Player)
				{
					character.MoveDirection = Character.Direction.Right;
				}
				else
				{
					character.MoveDirection = Character.Direction.Left; 
				}
			}

			GameObject gameObject = GameObject.Find ("GameCore");
			
			if(gameObject != null)
			{
				envManager = gameObject.GetComponent<EnvManager>();
			}
		}

		public override void OnFixedUpdate()
		{
			if (transform != null && this.character != null)
			{
				Move(character.MoveDirection, character) ;
			}
		}

		public void Move(Character.Direction moveDirection, Character character)
		{
			Vector3 position = transform.localPosition;

			switch (moveDirection)
			{
			case Character.Direction.Left:
				// Speed is scaled by 100 per second. MoveSpeed 2 with a 0.02 fixed step moves 4
				// units per step.
				position.x -= character.MoveSpeed * Time.fixedDeltaTime * 100f ;
				break ;
			case Character.Direction.Right:
				position.x += character.MoveSpeed * Time.fixedDeltaTime * 100f ;
				break ;
			}

			// Directions other than Left and Right leave x unchanged but still pass through the
			// bounds check.
			transform.localPosition = position ;
			
			if (envManager != null)
			{
				if (character.UnitOwner == UnitOwner.Player)
				{
					// Player units get a second bound argument of at least -2000. A screen 1280
					// wide gives -2000 and one 2560 wide gives -2560.
					envManager.BoundInMap (transform.gameObject, -1, -Math.Max(Screen.width, 2000));
				}
				else if (Manager.UserProfileManager.GetSelectedProfile ().GameMode == GamePlayMode.PVE)
				{
					envManager.BoundInMap (transform.gameObject, -1, 0);
				}
				else
				{
					envManager.BoundInMap (transform.gameObject);
				}
			}
		}
	}

	/// <summary>
	/// Walks the root sideways by MoveSpeed units per fixed step while bobbing it on a sine wave. y
	/// is originalPosY + sin(theta * freqency degrees) * distance.y, with theta advancing one
	/// degree per step. Touching a Staircase turns the walk away from it.
	/// </summary>
	[ActionCategory(ActionCategory.GameLogic)]
	[Tooltip("Swap unit lane")]
	public class Patrol : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(Character))]
		[Tooltip("Character to check.")]
		public FsmOwnerDefault gameObject;
		
		[RequiredField]
		[Tooltip("Character root")]
		public FsmOwnerDefault unitRootObject;

		public Vector2 distance = Vector2.zero ;

		public float freqency = 1f ;

		private EnvManager envManager;
		
		private Character character;

		[Tooltip("Character movingTheta")]
		public FsmFloat movingTheta;

		private float originalPosY ;

		public override void Reset()
		{
			// Re-enables the body collider if a character has already been cached.
			if ((bool)this.character)
			{
				this.character.BodyCollider.enabled = true;
			}
		}
		
		public override void OnEnter()
		{
			GameObject owner = Fsm.GetOwnerDefaultTarget (this.gameObject);
			
			character = owner.GetComponent<Character>();
			
			GameObject gameObject = GameObject.Find ("GameCore");
			
			if(gameObject != null)
			{
				envManager = gameObject.GetComponent<EnvManager>();
			}

			// Only a left-facing character gets its step set here. Otherwise distance.x keeps
			// whatever sign it had before.
			if (character.MoveDirection == Character.Direction.Left)
			{
				character.MoveDirection = Character.Direction.Left;
				distance = new Vector2(-System.Math.Abs(character.MoveSpeed), distance.y) ;
			}

			float y = character.transform.parent.localPosition.y ;
			float expectY = Mathf.Sin (movingTheta.Value * Mathf.Deg2Rad * freqency) * distance.y ;

			// originalPosY is chosen so the wave continues from the current height without a jump.
			// With theta 90, freqency 1, distance.y 10 and y 110, expectY is 10 and the base is
			// 100.
			originalPosY = y - expectY ;

			movingTheta.Value = movingTheta.Value + 1 ;

			// The trigger handler is added on every entry and removed in OnExit, so handlers do
			// not pile up across re-entries.
			character.BodyCollider.GetComponent<PhysicsEventDispatcher>().TriggerEnterHandler += HandleBodyTriggerEnter;
		}

		public override void OnFixedUpdate()
		{
			float expectY = Mathf.Sin (movingTheta.Value * Mathf.Deg2Rad * freqency) * distance.y;

			// Keeps the direction sign of distance.x, a zero step counting as right, but rescales it
			// to the current MoveSpeed, so speed changes apply at once.
			distance = new Vector2((distance.x < 0 ? -1 : 1) * character.MoveSpeed, distance.y) ;

			character.transform.parent.localPosition = new Vector3(character.transform.parent.localPosition.x + distance.x, originalPosY + expectY, character.transform.parent.localPosition.z) ;

			// Theta wraps at 360 so the FSM float stays between 0 and 359.
			movingTheta.Value = (movingTheta.Value + 1) % 360 ;
		}

		public void HandleBodyTriggerEnter (Collider other)
		{
			Staircase stair = other.GetComponent<Staircase>();
			if (stair != null)
			{
				// A left staircase sends the unit right and any other staircase sends it left,
				// using the magnitude of the current MoveSpeed.
				if (stair.isLeft)
				{
					distance = new Vector2(System.Math.Abs(character.MoveSpeed), distance.y) ;				
				}
				else
				{
					distance = new Vector2(-System.Math.Abs(character.MoveSpeed), distance.y) ;				
				}
			}
		}

		public override void OnExit()
		{
			// Stepping theta back one, with wrap to 360, offsets the increment made on entry.
			movingTheta.Value--;

			if (movingTheta.Value < 0)
			{
				movingTheta.Value = 360 ;
			}

			character.BodyCollider.GetComponent<PhysicsEventDispatcher>().TriggerEnterHandler -= HandleBodyTriggerEnter;
		}
	}


	/// <summary>
	/// Tweens the character up 400 units when grounded, or down 400 when InAir, and flips InAir at
	/// once. During the tween the body collider is moved away, and it is put back in OnExit.
	/// </summary>
	[ActionCategory(ActionCategory.GameLogic)]
	[Tooltip("Swap unit lane")]
	public class SwapLane : iTweenFsmAction
	{
		private const float SWAP_DURATION = 0.8f;

		[RequiredField]
		[CheckForComponent(typeof(Character))]
		[Tooltip("Character to check.")]
		public FsmOwnerDefault gameObject;
		
		[RequiredField]
		[Tooltip("Character root")]
		public FsmOwnerDefault unitRootObject;

		[Tooltip("Event to send.")]
		public FsmEvent sendEvent;
		
		private Character character;
		
		private float groundPosY ;

		private Vector3 originalPos = Vector3.zero;

		public override void Reset()
		{
			if ((bool)this.character)
			{
				this.character.BodyCollider.enabled = true;
			}
		}
		
		public override void OnEnter()
		{
			GameObject owner = Fsm.GetOwnerDefaultTarget (gameObject);
			
			character = owner.GetComponent<Character>();
			
			if (character.BodyCollider != null)
			{
				// The local position saved here is restored in OnExit.
				this.originalPos = this.character.BodyCollider.transform.localPosition;	// Save original position
				// Instead of disabling the component, move it out
				this.character.BodyCollider.transform.position = new Vector3(32767, 32767, 32767);
			}

			float distance = 0 ;

			if (character.InAir)
			{
				distance = -400 ;
			}
			else
			{
				distance = 400 ;
			}

			// This runs before the parameters are built, since oncompleteparams reads itweenID.
			OnEnteriTween(gameObject);
			
			Hashtable parameter= new Hashtable();

			parameter.Add("y", character.transform.position.y + distance) ;
			// Duration is 400 units at MoveSpeed * 100 units per second. MoveSpeed 4 gives 1
			// second.
			parameter.Add("time", 400f / (character.MoveSpeed * 100f)) ;
			parameter.Add("oncomplete","iTweenOnComplete");
			parameter.Add("oncompleteparams",itweenID);
			
			this.itweenType = "move";
			iTween.MoveTo(character.transform.gameObject, parameter);
			
			// sendEvent is given to the iTween base as finishEvent, which is raised through the
			// iTweenOnComplete callback.
			this.finishEvent = sendEvent;
			character.InAir = !character.InAir ;
		}

		public override void OnUpdate()
		{
		}

		public void TweenFinish()
		{
			Fsm.Event(sendEvent);
		}
		
		public override void OnExit()
		{
			// If BodyCollider was null on entry, originalPos is still its initial zero vector.
			this.character.BodyCollider.transform.localPosition = this.originalPos;
			OnExitiTween(gameObject);
		}
	}

	
	/// <summary>
	/// Plays an exSpriteAnimation clip named animName plus the MeleeAttack's current combo as two
	/// digits. It then sends finish or loop events as the clip's time advances.
	/// </summary>
	[ActionCategory(ActionCategory.Animation)]
	[Tooltip("Plays an Sprite Animation on a Game Object.")]
	public class PlayMeleeAttackAnimation : FsmStateAction
	{
		[RequiredField]
		[CheckForComponent(typeof(exSpriteAnimation))]
		[Tooltip("Game Object to play the animation on.")]
		public FsmOwnerDefault gameObject;
		
		[Tooltip("The name of the animation to play.")]
		public FsmString animName;

		[Tooltip("Event to send when the animation is finished playing. NOTE: Not sent with Loop or PingPong wrap modes!")]
		public FsmEvent finishEvent;
		
		[Tooltip("Event to send when the animation loops. If you want to send this event to another FSM use Set Event Target. NOTE: This event is only sent with Loop and PingPong wrap modes.")]
		public FsmEvent loopEvent;
		
		[Tooltip("Stop playing the animation when this state is exited.")]
		public bool stopOnExit;
		
		private exSpriteAnimState anim;
		private float prevAnimTime;
		private int combo;

		public override void Reset()
		{
			gameObject = null;
			animName = null ;
			finishEvent = null;
			loopEvent = null;
			stopOnExit = false;
		}
		
		public override void OnEnter()
		{
			DoPlayAnimation();
		}
		
		private void DoPlayAnimation()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
			// An empty animName already finishes here, before the warning check below.
			if (go == null || string.IsNullOrEmpty(animName.Value))
			{
				Finish();
				return;
			}
			
			if (string.IsNullOrEmpty(animName.Value))
			{
				LogWarning("Missing animName!");
				Finish();
				return;
			}
			
			
			
			exSpriteAnimation animation = go.GetComponent<exSpriteAnimation>();
			
			if (animation == null)
			{
				LogWarning("Missing animation component!");
				Finish();
				return;
			}

			MeleeAttack attack = go.GetComponent<MeleeAttack>();

			if (attack == null)
			{
				LogWarning("Missing melee attack component!");
				Finish();
				return;
			}

			// With animName "Attack" and currentCombo 2, the clip looked up is "Attack02".
			anim = animation.GetAnimation(animName.Value + attack.currentCombo.ToString("00"));
			
			if (anim == null)
			{
				LogWarning("Missing animation: " + animName.Value);
				Finish();
				return;
			}
			
			animation.Play(anim.name);
			
			// Set on enter and updated every frame so loopEvent fires once per loop.
			prevAnimTime = anim.time;
		}

		public override void OnUpdate()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
			if (go == null || anim == null)
			{
				return;
			}

			// Clips that neither loop nor ping-pong finish once their last frame is reached.
			// Without a finish event, the action finishes itself.
			if (anim.wrapMode != WrapMode.Loop && anim.wrapMode != WrapMode.PingPong && anim.time >= anim.length) 
			{
				// Without a finish event the action finishes itself. Otherwise the event decides
				// the next state.
				if (finishEvent == null)
				{
					Finish ();
				}
				else
				{
					Fsm.Event(finishEvent);
				}
			}

			// Loop and PingPong raise the loop event each time the time crosses a multiple of the
			// clip length.
			if ((anim.wrapMode == WrapMode.Loop || anim.wrapMode == WrapMode.PingPong) && anim.time > anim.length && Mathf.Floor(anim.time / anim.length) > Mathf.Floor(prevAnimTime / anim.length))
			{
				// With length 0.5, prevAnimTime 0.9 and time 1.1, the floors are 1 and 2, so
				// exactly one loop event fires.
				Fsm.Event(loopEvent);
			}

			prevAnimTime = anim.time;
		}
		
		public override void OnExit()
		{
			// The clip keeps playing after the state ends unless stopOnExit is set.
			if (stopOnExit)
			{
				StopAnimation();
			}
		}

		private void StopAnimation()
		{
			GameObject go = Fsm.GetOwnerDefaultTarget(gameObject);
			if (go != null)
			{
				exSpriteAnimation playMakerAnimation = go.GetComponent<exSpriteAnimation>();
				// The stop happens only if this action's clip is still playing, so a clip started
				// afterwards by another state is not halted.
				if (playMakerAnimation != null && anim != null && playMakerAnimation.IsPlaying(anim.name))
				{
					playMakerAnimation.Stop();
				}
			}
		}
	}
}
