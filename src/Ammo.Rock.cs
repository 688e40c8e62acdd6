/*
 * Rolls a rock along one floor, hitting each Unit once and taking the damage from a shared
 * AttackPower budget. Fire chooses the floor of the lowest enemy or of the summoned hero and
 * tweens the rock toward +x. NextFloor either restarts on the next floor up or ends the roll.
 * Explode plays an end animation or destroys the root, and Update destroys the root when a
 * "Destroyed" animation finishes.
 */
using UnityEngine;
using Spine;

public class Rock : Ammo
{
    [SerializeField]
    private float speed = 10;
    [SerializeField]
    private float rockSize = 100;

    [SerializeField]
    private bool antigravity = false;

    private int currentFloor;
    private int numOfFloor = 1;

    [SerializeField]
    private SkeletonAnimation skeletonAnimation;

    [SerializeField]
    private string endAnimationName;

    /// <summary>
    /// Units already hit. The list is never cleared, so a Unit is hit at most once per launch,
    /// across all floors.
    /// </summary>
    private System.Collections.Generic.List<Unit> targets;

    private UnitManager unitManager;
    private EnvManager envManager;

    [SerializeField]
    private float repulseChance = 0.5f;
    [SerializeField]
    private bool decline = true;
    [SerializeField]
    private bool repulseEnemy = false;
    [SerializeField]
    private bool searchFrontEnemy = true;


    private readonly string[] KEY_SPECIAL_ATTACK_KEY = new string[]{
        "chance"
    };

    protected override void Awake()
    {
        base.Awake();
        targets = new System.Collections.Generic.List<Unit>();
        // Collision stays off until Fire has positioned the rock, so nothing is hit at the spawn
        // point.
        ActivateCollision(false);

        if (skeletonAnimation == null)
        {
            skeletonAnimation = GetComponent<SkeletonAnimation>();
        }
    }

    protected override void Fire()
    {
        if (repulseEnemy && SpecialKeyConfig.ContainsKey(KEY_SPECIAL_ATTACK_KEY[0]))
        {
            // With repulseEnemy set and the key present, the "chance" config entry replaces the
            // serialized repulseChance.
            repulseChance = float.Parse(SpecialKeyConfig[KEY_SPECIAL_ATTACK_KEY[0]], System.Globalization.CultureInfo.InvariantCulture);
        }
        IsFlying = true;

        GameObject gameCore = GameObject.Find("GameCore");
        unitManager = gameCore.GetComponent<UnitManager>();
        envManager = gameCore.GetComponent<EnvManager>();
        System.Collections.Generic.Dictionary<string, Character> spawnList = unitManager.UnitCounter.EnemySpawnList;

        // Starts from the hero's height. With searchFrontEnemy set, it lowers this to the lowest
        // enemy's y; with no enemies, the hero's floor is used.
        float targetHeight = unitManager.SummonedHero.UnitTransform.position.y;
        if (searchFrontEnemy)
        {
            foreach (string key in spawnList.Keys)
            {
                Character character = spawnList[key];
                targetHeight = Mathf.Min(character.UnitTransform.position.y, targetHeight);
            }
        }
        currentFloor = envManager.GetFloorNumberFromPositionY(targetHeight);
        numOfFloor = envManager.NumberOfFloor;

        // Fixed roll length; the rock starts at -distance.x / 2 (-2760) and ends at 2760.
        distance.x = 5520f;
        distance.y = 0;
        // The rock sits rockSize / 2 above the floor's background y, so a floor at y 0 with
        // rockSize 100 puts it at 50.
        ammoTransform.position = new Vector3(-distance.x / 2, envManager.GetStageBGPositionY(currentFloor) + rockSize / 2, 0);

        RefreshFlyingDirection();
        ActivateCollision(true);

        iTween.MoveTo(gameObject, iTween.Hash(
            "x", ammoTransform.position.x + distance.x,
            "speed", speed,
            "easetype", iTween.EaseType.linear,
            "oncomplete", "NextFloor"
        ));
    }

    /// <summary>
    /// Stay events are routed to enter so Units already overlapping when collision turns on are
    /// still hit.
    /// </summary>
    protected override void OnTriggerStay(Collider other)
    {
        OnTriggerEnter(other);
    }

    protected override void OnTriggerEnter(Collider other)
    {
        if (IsFlying)
        {
            Unit target = other.attachedRigidbody.GetComponent<Unit>();
            if (target != null && !targets.Contains(target))
            {
                targets.Add(target);
                if (hitEffects != null && hitEffects.Length > 0)
                {
                    GameObject hitEffectPrefab = hitEffects[Random.Range(0, hitEffects.Length)];

                    // hitEffect position
                    BoxCollider attackCollider = target.BodyCollider;
                    Vector2 randomRange = new Vector2(attackCollider.size.x / 4, attackCollider.size.y / 4);
                    Vector2 randomPosition = new Vector2(Random.Range(-randomRange.x, randomRange.x), Random.Range(-randomRange.y, randomRange.y));
                    Transform attackEffectParent = target.transform.parent;
                    Vector2 bodyColliderLocalPosition = attackCollider.transform.localPosition;
                    Vector2 bodColliderCenter = attackCollider.center;
                    bodColliderCenter = new Vector2(bodyColliderLocalPosition.x + bodColliderCenter.x, bodyColliderLocalPosition.y + bodColliderCenter.y);
                    bodColliderCenter = attackEffectParent.TransformPoint(bodColliderCenter);
                    Vector3 effectPosition = new Vector3(bodColliderCenter.x + randomPosition.x, bodColliderCenter.y + randomPosition.y, -100);

                    Instantiate(hitEffectPrefab, effectPosition, Quaternion.identity);
                }
                if (this.BuffDataList != null)
                {
                    foreach (BuffData buffData in this.BuffDataList)
                    {
                        BuffManager.AddBuff(buffData, target);
                    }
                }

                float r = Random.Range(0f, 1f);
                if (repulseEnemy && target is Character && r <= repulseChance)
                {
                    (target as Character).DoRepulse(this.AttackPower, this.KnockbackDistance);
                }
                // Damage is capped by the target's Hp. With AttackPower 300, a 120 Hp unit takes
                // 120 and leaves 180. A 250 Hp unit then takes 180, the budget reaches 0 and the
                // rock stops. Without decline the budget never shrinks.
                float damage = Mathf.Min(AttackPower, target.Hp);
                target.DealDamage(damage, CriticalRate, KnockbackDistance);
                if (decline)
                {
                    AttackPower -= damage;
                    if (AttackPower <= 0)
                    {
                        // Collision is turned off first so no further hits land while the end
                        // animation plays.
                        ActivateCollision(false);
                        Explode();
                    }
                }
            }
        }
    }

    private void Update()
    {
        // Removal happens only after an animation named "Destroyed" completes.
        if (skeletonAnimation && skeletonAnimation.state.IsComplete() && skeletonAnimation.animationName == "Destroyed")
        {
            DestroyRock();
        }
    }

    protected void DestroyRock()
    {
        Destroy(this.transform.root.gameObject);
    }

    protected void NextFloor()
    {
        // Moves up while floors remain and budget is left. With three floors and a start on floor
        // 0, it rolls floors 0, 1 and 2.
        if (antigravity && currentFloor < numOfFloor - 1 && AttackPower > 0)
        {
            ++currentFloor;
            // Later floors start at -distance.x / 2, the same as the first floor's start x.
            ammoTransform.position = new Vector3(-distance.x / 2, envManager.GetStageBGPositionY(currentFloor) + rockSize / 2, 0);
            iTween.MoveTo(gameObject, iTween.Hash(
                "x", ammoTransform.position.x + distance.x,
                "speed", speed,
                "easetype", iTween.EaseType.linear,
                "oncomplete", "NextFloor"
            ));
        }
        else
        {
            Explode();
        }
    }

    protected override void Explode()
    {
        IsFlying = false;
        iTween.Stop(this.gameObject);
        // The end animation plays once without looping. With no Spine component or no end name,
        // the rock is removed at once.
        if (skeletonAnimation && !string.IsNullOrEmpty(endAnimationName))
        {
            skeletonAnimation.animationName = endAnimationName;
            skeletonAnimation.useAnimationName = true;
            skeletonAnimation.loop = false;
            skeletonAnimation.state.SetAnimation(skeletonAnimation.animationName, false);
        }
        else
        {
            DestroyRock();
        }
    }

    private void ActivateCollision(bool activate)
    {
        collider.enabled = activate;
    }
}
