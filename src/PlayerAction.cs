/*
 * Base for a Character's actions. It keeps a live list of Units inside its sight trigger, along
 * with a cooldown, a combo counter and shared tuning values: power, critical rate, knockback,
 * split ratio and target cap. Subclasses call ResetCooldown when they act and read targets to deal
 * damage. They call AccumulateCombo to advance the combo step and use the helpers to place hit
 * effects, spawn effect prefabs and orient ammo for the owner's side. OnEnable and OnDisable
 * attach and detach the sight handlers, so targets only tracks units while the action is enabled.
 */
using System.Collections.Generic;
using UnityEngine;

public class PlayerAction : MonoBehaviour
{
    /// <summary>
    /// Trigger volume whose enter and exit events fill and drain targets; when it is null, no
    /// handlers are attached.
    /// </summary>
    [SerializeField] protected PhysicsEventDispatcher sight;
    protected Character ownerCharacter;

    [SerializeField] protected float power;
    [SerializeField] protected float criticalRate;
    /// <summary>
    /// Share of power given to the first target when several are hit; the rest is split among the
    /// others.
    /// </summary>
    [SerializeField] protected float attackRatio = 0.7f;
    [SerializeField] protected int maxDamageTarget = 1000;
    public float knockbackDistance;
    public int numberOfCombo = 1;
    /// <summary>
    /// Index into hitEffects, bulletPrefabs and startPositions for the current combo step.
    /// </summary>
    public int currentCombo;
    public float interval;
    public GameObject[] hitEffects;
    public GameObject[] effectPrefabs;
    public AudioClip[] sfxClips;
    protected List<Unit> targets;
    /// <summary>
    /// Lowered through CoolDown; the action is ready once it reaches zero or below.
    /// </summary>
    protected float cooldown;

    public Character OwnerCharacter
    {
        get
        {
            if (ownerCharacter == null)
            {
                // Falls back to the Character on this GameObject the first time it is read without
                // an assigned owner.
                ownerCharacter = GetComponent<Character>();
            }
            return ownerCharacter;
        }

        set { ownerCharacter = value; }
    }

    public float Power
    {
        get { return power; }
        set { power = value; }
    }

    public float CriticalRate
    {
        get { return criticalRate; }
        set { criticalRate = value; }
    }

    public float AttackRatio
    {
        get { return attackRatio; }
        set { attackRatio = value; }
    }

    public int MaxDamageTarget
    {
        get { return maxDamageTarget; }
        set { maxDamageTarget = value; }
    }

    public List<BuffData> BuffDataList { get; set; }

    public bool HasTarget
    {
        get { return targets.Count > 0; }
    }

    public List<Unit> Target
    {
        get { return targets; }
    }

    public bool CanAttack
    {
        get { return cooldown <= 0; }
    }

    public void ResetCombo()
    {
        currentCombo = 0;
    }

    public void AccumulateCombo()
    {
        // Wraps around numberOfCombo: with 3 steps the index goes 0, 1, 2, 0. A numberOfCombo of
        // zero makes the modulo throw DivideByZeroException.
        currentCombo = (currentCombo + 1) % numberOfCombo;
    }

    public void ResetCooldown()
    {
        cooldown = interval;
    }

    public void ResetCooldown(int second)
    {
        cooldown = second;
    }

    public void CoolDown(float time)
    {
        cooldown -= time;
    }

    public void ClearTarget()
    {
        targets.Clear();
    }

    public void PlaySfx(int index)
    {
        if (sfxClips.Length > index)
        {
        }
    }

    protected Vector3 CalculateEffectPosition(Unit unit)
    {
        return CalculateEffectPosition(unit, true);
    }

    protected Vector3 CalculateEffectPosition(Unit unit, bool randamOffset)
    {
        BoxCollider boxCollider = unit.BodyCollider;

        // Despite the name these are quarter sizes: a 2 by 4 collider gives random offsets within
        // ±0.5 on x and ±1 on y.
        Vector2 halfSize = new Vector2(boxCollider.size.x / 4, boxCollider.size.y / 4);
        Vector2 offset = (randamOffset) ? new Vector2(Random.Range(-halfSize.x, halfSize.x), Random.Range(-halfSize.y, halfSize.y)) : Vector2.zero;

        Transform lane = unit.transform.parent;
        Vector2 point = boxCollider.transform.position;
        Vector2 localCenter = boxCollider.center;
        localCenter = new Vector2(point.x + localCenter.x, point.y + localCenter.y);

        // Z sits one unit in front of the unit but no further back than lane × 1000 + 1; for lane
        // 2 and unit z 2005 this is min(2004, 2001) = 2001.
        Vector3 position = new Vector3(localCenter.x + offset.x, localCenter.y + offset.y, Mathf.Min(unit.UnitTransform.position.z - 1, (int)unit.Lane * 1000 + 1));

        return position;
    }
    protected void AddEffect(Unit unit, int index)
    {
        if (effectPrefabs.Length> index)
        {
            if (!OwnerCharacter.InverseDirection)
            {
                // The prefab's own position serves as an offset from this action's position.
                Instantiate(effectPrefabs[index], new Vector3(transform.position.x + (effectPrefabs[index].transform.position).x, transform.position.y + (effectPrefabs[index].transform.position).y, transform.position.z + (effectPrefabs[index].transform.position).z), Quaternion.identity);
            }
            else
            {
                GameObject go = Instantiate(effectPrefabs[index], new Vector3(transform.position.x + (effectPrefabs[index].transform.position).x, transform.position.y + (effectPrefabs[index].transform.position).y, transform.position.z + (effectPrefabs[index].transform.position).z), Quaternion.identity)as GameObject;
                // Mirror the effect on x for characters facing the inverse direction.
                go.transform.localScale = Vector3.Scale(go.transform.localScale, new Vector3(-1, 1, 1));
            }
            
        }
    }

    protected void FlipAmmo(Ammo ammo)
    {
        // Player-owned ammo flies right and enemy sight layers become their ally counterparts;
        // anything else flies left and ally layers become enemy ones. Layers not listed keep their
        // value.
        if (OwnerCharacter.UnitOwner == UnitOwner.Player)
        {
            ammo.FlyingDirection = global::Character.Direction.Right;
            switch ((CustomLayer) ammo.gameObject.layer)
            {
                case CustomLayer.EnemySight:
                    ammo.gameObject.layer = (int) CustomLayer.AllySight;
                    break;
                case CustomLayer.EnemyPortalSight:
                    ammo.gameObject.layer = (int) CustomLayer.AllyPortalSight;
                    break;
                case CustomLayer.EnemyWildSight:
                    ammo.gameObject.layer = (int) CustomLayer.AllyWildSight;
                    break;
            }
        }
        else
        {
            ammo.FlyingDirection = global::Character.Direction.Left;
            switch ((CustomLayer) ammo.gameObject.layer)
            {
                case CustomLayer.AllySight:
                    ammo.gameObject.layer = (int) CustomLayer.EnemySight;
                    break;
                case CustomLayer.AllyPortalSight:
                    ammo.gameObject.layer = (int) CustomLayer.EnemyPortalSight;
                    break;
                case CustomLayer.AllyWildSight:
                    ammo.gameObject.layer = (int) CustomLayer.EnemyWildSight;
                    break;
            }
        }
    }

    protected virtual void Awake()
    {
        targets = new List<Unit>();
    }

    protected virtual void OnEnable()
    {
        if (sight != null)
        {
            // Subscribing here and removing in OnDisable keeps handlers from piling up across
            // enable cycles.
            sight.TriggerEnterHandler += HandleSightTriggerEnter;
            sight.TriggerExitHandler += HandleSightTriggerExit;
        }
    }

    protected virtual void OnDisable()
    {
        if (sight != null)
        {
            sight.TriggerEnterHandler -= HandleSightTriggerEnter;
            sight.TriggerExitHandler -= HandleSightTriggerExit;
        }
    }

    protected void HandleSightTriggerEnter(Collider other)
    {
        Unit unit = other.attachedRigidbody.GetComponent<Unit>();
        // The Contains check keeps a unit from being listed twice when more than one of its
        // colliders enters the sight.
        if (unit != null && !targets.Contains(unit))
        {
            targets.Add(unit);
        }
    }

    protected void HandleSightTriggerExit(Collider other)
    {
        Unit unit = other.attachedRigidbody.GetComponent<Unit>();
        if (unit != null)
        {
            targets.Remove(unit);
        }
    }
}
