/*
 * Flies sideways by distance.x at a fixed speed and removes itself when the move ends. Each Unit
 * is passed to the base trigger handling once per overlap.
 */
using UnityEngine;
using System.Collections.Generic;

public class Missle : Ammo
{
    public float speed = 10;
    private List<Unit> targets;

    protected override void Fire()
    {
        IsFlying = true;
        targets = new List<Unit>();
        RefreshFlyingDirection();

        iTween.MoveTo(this.gameObject, iTween.Hash(
            "x", ammoTransform.position.x + distance.x,
            "speed", speed,
            "easetype", iTween.EaseType.linear,
            "oncomplete", "Explode"
        ));
    }

    /// <summary>
    /// Stay events are routed to enter so Units already inside at launch are caught. The Contains
    /// check stops repeat hits.
    /// </summary>
    protected override void OnTriggerStay(Collider other)
    {
        OnTriggerEnter(other);
    }

    protected override void OnTriggerEnter(Collider other)
    {
        Unit target = other.attachedRigidbody.GetComponent<Unit>();
        if (target != null && !targets.Contains(target))
        {
            targets.Add(target);
            base.OnTriggerEnter(other);
        }
    }

    protected void OnTriggerExit(Collider other)
    {
        Unit target = other.attachedRigidbody.GetComponent<Unit>();
        if (target != null)
        {
            // A Unit that leaves and enters again is hit again.
            targets.Remove(target);
        }
    }

    protected override void Explode()
    {
        IsFlying = false;
        SelfDestroy();
    }
}
