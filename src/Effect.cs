/*
 * Removes a one-shot effect once its Spine skeleton animation completes, returning it to the
 * "effects" pool if that pool spawned it and destroying it otherwise. It also plays indexed sound
 * clips on request and destroys itself when a tk2d sprite animation completion callback fires.
 */
using UnityEngine;

public class Effect : MonoBehaviour
{
    private AnimationState defaultAnimation;

	public AudioClip[] sfxClips;
	
    public bool fixPositionX;
    public bool fixPositionY;
    public bool fixPositionZ;

    [SerializeField]
    private SkeletonAnimation skeletonAnimation;

    private void Awake()
    {
        // A serialized reference is kept; only when none is assigned is the component on this
        // object used.
        if (skeletonAnimation == null)
        {
            skeletonAnimation = GetComponent<SkeletonAnimation>();
        }
    }

    private void Update()
    {
        if (skeletonAnimation != null)
        {
            if (skeletonAnimation.state.IsComplete())
            {
                if (PoolManager.Pools.ContainsKey("effects") && PoolManager.Pools["effects"].IsSpawned(transform))
                {
                    PoolManager.Pools["effects"].Despawn(transform);
                }
                else
                {
                    Destroy(gameObject);
                }
            }
        }
    }	

    public void PlayEffectSfx(int index)
    {
        // An index at or past the clip count plays nothing.
        if (sfxClips.Length > index)
        {
            Manager.Audio.Play(sfxClips[index]);
        }
    }

	private void OnSpriteAnimationCompleted(tk2dAnimatedSprite sprite, int clipId)
	{
        Destroy(gameObject);
	}
}
