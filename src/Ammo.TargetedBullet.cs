/*
 * Turns toward targetPosition within a limited angle and moves straight there at a set speed. On
 * arrival it spawns an explosion facing its direction, or sends "EXPLODE" to its FSM, or destroys
 * itself.
 */
using UnityEngine;

public class TargetedBullet : TargetedAmmo
{
    public float speed = 10;
    [SerializeField]
    private GameObject explosion;
    [SerializeField]
    private PlayMakerFSM bulletFSM;

    protected override void Awake()
    {

        base.Awake();

    }

    protected override void Fire()
    {
        IsFlying = true;
        RefreshFlyingDirection();

        // Gives the angle, in degrees, of the vector from the target to the bullet. A bullet at
        // (0,0) with a target at (100,0) gives 180.
        float z = Mathf.Rad2Deg * Mathf.Atan2(ammoTransform.position.y - targetPosition.y, ammoTransform.position.x - targetPosition.x);
        if (this.FlyingDirection == Character.Direction.Left)
        {
            z = Mathf.Clamp(z, -maxRotateAngle, maxRotateAngle);
        }
        else
        {
            // Shifts the angle into 0–360 and clamps it around 180. With maxRotateAngle 30 and a
            // target at (100,100), -135 becomes 225 and is clamped to 210. At the default of 360
            // the clamp has no effect.
            if (z < 0) z += 360;
            z = Mathf.Clamp(z, -maxRotateAngle + 180, maxRotateAngle + 180);
        }
        ammoTransform.eulerAngles = new Vector3(ammoTransform.eulerAngles.x, ammoTransform.eulerAngles.y, z);

        iTween.MoveTo(this.gameObject, iTween.Hash(
            "x", targetPosition.x,
            "y", targetPosition.y,
            "speed", speed,
            "easetype", iTween.EaseType.linear,
            "oncomplete", "Explode"
        ));
    }

    protected override void Explode()
    {
        IsFlying = false;
        if (explosion != null)
        {
            GameObject explosionObject = (GameObject)Instantiate(explosion, ammoTransform.position, ammoTransform.rotation);

            if (explosionObject != null && FlyingDirection == Character.Direction.Left)
            {
                // The x scale keeps the prefab's size, with its sign set by direction: negative
                // for Left, positive for Right.
                explosionObject.transform.localScale = new Vector3(-Mathf.Abs(explosion.transform.localScale.x)
                    , explosion.transform.localScale.y, explosion.transform.localScale.z);
            }
            else if (FlyingDirection == Character.Direction.Right)
            {
                explosionObject.transform.localScale = new Vector3(Mathf.Abs(explosion.transform.localScale.x)
                    , explosion.transform.localScale.y, explosion.transform.localScale.z);
            }
            SelfDestroy();
        }
        else if (bulletFSM != null)
        {
            bulletFSM.SendEvent("EXPLODE");
        }
        else
        {
            SelfDestroy();
        }
    }
}
