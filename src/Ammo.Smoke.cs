/*
 * Smoke that raises itself to z -190 on Fire. FinishInitial loops the Idle animation for a padded
 * time, then Explode plays the non-looping Destroyed animation; DestroyBullet removes the object.
 */
using UnityEngine;
using Spine;

public class Smoke : Bullet
{
    const string NAME_IDLE = "Idle";
    const string NAME_DESTROY = "Destroyed";
    [SerializeField]
    private SkeletonAnimation skeletonAnimation;

    [SerializeField]
    private float loopDuration;

    protected override void Fire()
    {
        IsFlying = true;
        RefreshFlyingDirection();
        Vector3 position = this.transform.position;
        position.z = -190;
        this.transform.position = position;
    }

    public void FinishInitial()
    {
        ChangeAnimation(NAME_IDLE, true);
        // Tweens to its own position as a timer. The time is loopDuration rounded down to a
        // multiple of 5, plus 5: 7 gives 10, 10 gives 15 and 0 gives 5.
        iTween.MoveTo(gameObject, iTween.Hash(
            "x", ammoTransform.position.x,
            "y", ammoTransform.position.y,
            "time", ((int)(loopDuration / 5) + 1) * 5,
            "easetype", iTween.EaseType.linear,
            "oncomplete", "Explode"
        ));
    }

    protected override void Explode()
    {
        ChangeAnimation(NAME_DESTROY, false);
    }

    public void DestroyBullet()
    {
        Destroy(this.gameObject);
    }

    private void ChangeAnimation(string aniName, bool loop)
    {
        skeletonAnimation.animationName = aniName;
        skeletonAnimation.useAnimationName = true;
        skeletonAnimation.loop = loop;
        skeletonAnimation.state.SetAnimation(skeletonAnimation.animationName, loop);
    }
}
