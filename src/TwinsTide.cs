/*
 * Tide variant whose fade sets each listed 2D Toolkit sprite to white with the given alpha instead
 * of a skeleton.
 */
using UnityEngine;

public class TwinsTide : Tide {
    [SerializeField]
    private tk2dBaseSprite[] spriteList;
    
    protected override void UpdateAlpha (float value)
    {
        if (spriteList != null) {
            foreach (tk2dBaseSprite sprite in spriteList) {
                sprite.color = new Color(1, 1, 1, value);
            }
        }
    }
}
