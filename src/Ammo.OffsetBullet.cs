/*
 * A bullet whose collider and IsFlying are switched by EnableCollider and DisbleCollider rather
 * than by Fire. It is removed through DestroyBullet, not Explode.
 */
using UnityEngine;

public class OffsetBullet : Bullet
{
    [SerializeField]
    private float offsetValue;

    protected override void Fire()
    {
    }

    protected override void Explode()
    {
        IsFlying = false;
    }

    public void DestroyBullet()
    {
        // Instances spawned from the "bullets" pool go back to it; any other instance is
        // destroyed.
        if (PoolManager.Pools["bullets"].IsSpawned(this.transform))
        {
            PoolManager.Pools["bullets"].Despawn(this.transform);
        }
        else
        {
            Destroy(this.gameObject);
        }
    }

    public void EnableCollider()
    {
        collider.enabled = true;
        IsFlying = true;
    }

    public void DisbleCollider()
    {
        collider.enabled = false;
        IsFlying = false;
    }
}
