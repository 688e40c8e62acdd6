/*
 * Plays an exSprite animation effect: Awake caches the object's default animation state,
 * StartLoopEffect stops the sprite animation and plays that state again, and callers can play
 * indexed sound clips or destroy the effect.
 */
using UnityEngine;

public class PlayLoopEffect : MonoBehaviour {

	private exSpriteAnimation spriteAnimation;
	private exSpriteAnimState effectAnimation;

    public AudioClip[] sfxClips;

	void Awake()
	{
		spriteAnimation = GetComponent<exSpriteAnimation>();
		effectAnimation = spriteAnimation.GetAnimation(spriteAnimation.defaultAnimation.name);
	}

	public void PlayEffectSfx(int index)
	{
		// An index at or past the clip count plays nothing.
		if (sfxClips.Length > index)
        {
            Manager.Audio.Play(sfxClips[index]);
        }
	}
	
	public void StartLoopEffect()
	{
		spriteAnimation.Stop();
		spriteAnimation.Play(effectAnimation.name);
	}
	
	public void DestroyEffect()
	{
		Destroy(gameObject);
	}
}
