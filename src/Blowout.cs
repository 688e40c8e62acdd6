/*
 * Piercing projectile. Fire moves it by distance at `speed` units per second with iTween MoveAdd,
 * and the end of the move calls Explode, which returns it to the pool. A Character takes damage
 * once when the projectile enters it. Leaving that character's collider removes it from targets,
 * so re-entering hits it again. Units without a Character component are ignored.
 */
using UnityEngine;
using System.Collections.Generic;

public class Blowout : Ammo
{
    /// <summary>
    /// Characters that are currently overlapped and have already been hit. The list is recreated on
    /// every Fire.
    /// </summary>
    private List<Character> targets;
    [SerializeField]
    private float speed = 10f;
    protected override void Awake()
    {
        base.Awake();
    }

    protected override void Fire()
    {
        this.IsFlying = true;
        this.targets = new List<Character>();

        this.RefreshFlyingDirection();

        // A relative move driven by speed, so travel time grows with the length of distance.
        iTween.MoveAdd(this.gameObject, iTween.Hash(
            "x", this.distance.x,
            "y", this.distance.y,
            "speed", this.speed,
            "easetype", iTween.EaseType.linear,
            "oncomplete", "Explode"));
    }

    protected override void OnTriggerEnter(Collider other)
    {
        if (this.IsFlying)
        {
            Character target = other.attachedRigidbody.GetComponent<Character>(); //sender's information

            if (target != null)
            {
                if (!this.targets.Contains(target))
                {
                    this.targets.Add(target);

                    base.OnTriggerEnter(other);
                }
            }
        }
    }

    protected void OnTriggerExit(Collider other)
    {
        if (this.IsFlying)
        {
            Character target = other.attachedRigidbody.GetComponent<Character>(); //sender's information

            // Removing the character lets it be hit again if the projectile re-enters it while
            // still flying.
            if (this.targets.Contains(target))
            {
                this.targets.Remove(target);
            }

        }
    }

    // 產生爆炸狀態
    protected override void Explode()
    {
        this.IsFlying = false;

        this.SelfDestroy();
    }

    private void ShakeCamera(float duration)
    {
        iTween.ShakePosition(Camera.main.gameObject, iTween.Hash("y", 40, "time", duration, "easetype", iTween.EaseType.spring));
    }

    public override void PlayAmmoSfx(int index)
    {
        if (this.sfxClips.Length > index)
        {
            Manager.Audio.Play(this.sfxClips[index]);
        }
    }
}
