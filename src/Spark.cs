/*
 * Starts its sprite animation at a random frame after setting its scale to 2 by 2 while detached
 * from its parent.
 */
using System;
using UnityEngine;

public class Spark : MonoBehaviour
{
	private exSpriteAnimation spriteAnimation;
	private exSpriteAnimState sparkAnimation;
	
	void Awake()
	{
		spriteAnimation = GetComponent<exSpriteAnimation>();
		sparkAnimation = spriteAnimation.GetAnimation(spriteAnimation.defaultAnimation.name);
	}
	
	void Start()
	{
		Transform t = transform;
		Transform tParent = t.parent;
		// Setting localScale with no parent makes 2 by 2 a world scale; reattaching keeps that
		// world size, so the parent's scale does not multiply it.
		t.parent = null;
		t.localScale = new Vector3(2f, 2f, 1f);
		t.parent = tParent;
		
		int numOfAnimFrame = sparkAnimation.frameTimes.Count;
		// Integer Random.Range excludes the max, so the frame is a valid index from 0 to count
		// minus 1.
		int randomFrame = UnityEngine.Random.Range(0, numOfAnimFrame);
		spriteAnimation.Play(sparkAnimation.name, randomFrame);
	}
	
	private void RandomizePosition()
	{
		transform.localPosition = new Vector3(UnityEngine.Random.Range(-1.7f, 1.7f), UnityEngine.Random.Range(-0.1f, 0.1f), -0.001f);
	}
}
