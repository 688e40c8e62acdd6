/*
 * Holds still for one second while collecting up to noOfBullet Characters from its trigger. When
 * the timer ends, or the cap is reached first, it launches one bullet prefab per collected
 * Character 0.2 seconds apart, then destroys itself.
 */
using UnityEngine;

public class MissileCarrier : Ammo
{
    [SerializeField]
    private GameObject bullet;

    private System.Collections.Generic.List<Character> targets;

    [SerializeField]
    private int noOfBullet = 4;

    protected override void Fire()
    {
        IsFlying = true;
        targets = new System.Collections.Generic.List<Character>();
        // Tweens to its own position, so the tween only acts as a one-second timer ending in
        // Explode.
        iTween.MoveTo(this.gameObject, iTween.Hash(
            "x", this.transform.position.x,
            "y", this.transform.position.y,
            "time", 1,
            "easetype", iTween.EaseType.linear,
            "oncomplete", "Explode"
        ));
    }

    protected override void OnTriggerEnter(Collider other)
    {
        if (IsFlying)
        {
            Character character = other.attachedRigidbody.GetComponent<Character>();
            if (targets.Count < noOfBullet && character != null)
            {
                targets.Add(character);
            }

            // Reaching the cap explodes early. The IsFlying guard in Explode keeps the later tween
            // completion from running it a second time.
            if (targets.Count >= noOfBullet)
            {
                Explode();
            }
        }
    }

    protected override void Explode()
    {
        if (IsFlying)
        {
            IsFlying = false;
            // Create Missle
            StartCoroutine(CreateBullet(0.2f));
            // With no targets the coroutine loop never runs, so the carrier is removed here
            // instead.
            if (targets.Count == 0)
            {
                SelfDestroy();
            }
        }
    }

    private System.Collections.IEnumerator CreateBullet(float waitTime)
    {
        Debug.Log(Time.time + " CreateBullet  ");
        for (int i = 0; i < targets.Count; ++i)
        {
            yield return new WaitForSeconds(waitTime);
            // Targets destroyed during the wait are skipped, but their delay still passes.
            if (targets[i] != null)
            {
                GameObject explosionObject = Instantiate(bullet, transform.position, Quaternion.identity) as GameObject;
                // The bullet appears at the target's x and y, with the carrier's z.
                explosionObject.transform.position = new Vector3(targets[i].transform.position.x, targets[i].transform.position.y, transform.position.z);
                Ammo ammo = explosionObject.GetComponent<Ammo>();
                ammo.AttackPower = this.AttackPower;
                ammo.CriticalRate = this.CriticalRate;
                ammo.KnockbackDistance = this.KnockbackDistance;
            }
            if (i == targets.Count - 1)
            {
                SelfDestroy();
            }

        }
    }
}
