/*
 * Moves from its spawn point to a point offset sideways in its flying direction and placed
 * relative to the floor. On arrival it spawns an explosion prefab that inherits its attack stats,
 * then destroys itself.
 */
using UnityEngine;

public class Meteor : Ammo
{
    public Vector2 targetLocation;
    private Vector3 worldTargetLocation;
    public GameObject explosion;
    public float dropDuration = 1;

    protected override void Fire()
    {
        IsFlying = true;

        RefreshFlyingDirection();

        if (this.FlyingDirection == Character.Direction.Left)
        {
            // Makes the sign of the x offset match the direction: an offset of 300 becomes -300
            // flying Left and 300 flying Right. Other directions keep the value as set.
            targetLocation.x = Mathf.Abs(targetLocation.x) * -1;
        }
        else if (this.FlyingDirection == Character.Direction.Right)
        {
            targetLocation.x = Mathf.Abs(targetLocation.x);
        }
        // The target y is FloorHeight plus the offset, not the meteor's current height.
        worldTargetLocation = new Vector3(ammoTransform.position.x + targetLocation.x, this.FloorHeight + targetLocation.y, ammoTransform.position.z);
        iTween.MoveTo(gameObject, iTween.Hash(
                "position", worldTargetLocation,
                "time", dropDuration,
                "easetype", iTween.EaseType.linear,
                "oncomplete", "Explode"
            ));

        ammoRigidbody.WakeUp();
    }

    protected override void Explode()
    {
        iTween.Stop(this.gameObject);
        if (explosion != null)
        {
            GameObject explosionObject = Instantiate(explosion, transform.position, Quaternion.identity) as GameObject;
            Ammo ammo = explosionObject.GetComponent<Ammo>();
            // The stats are copied so the explosion deals this meteor's damage. The prefab must
            // carry an Ammo component.
            ammo.AttackPower = this.AttackPower;
            ammo.CriticalRate = this.CriticalRate;
            ammo.KnockbackDistance = this.KnockbackDistance;
        }
        Destroy(gameObject);
    }
}
