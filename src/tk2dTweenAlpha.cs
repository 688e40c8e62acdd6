/*
 * An NGUI tweener that animates the alpha of a tk2d sprite. Each update sets alpha to Lerp(from,
 * to, factor), and Begin starts from the sprite's current alpha.
 */
using UnityEngine;

[RequireComponent(typeof(tk2dBaseSprite))]
public class tk2dTweenAlpha : UITweener
{
    public float from;
    public float to = 1f;

    tk2dBaseSprite _sprite;

    tk2dBaseSprite Sprite
    {
        get
        {
            // The sprite is looked up lazily on first use and kept for later calls.
            if (_sprite == null) _sprite = GetComponent<tk2dBaseSprite>();
            return _sprite;
        }
    }

    /// <summary>
    /// Only the alpha channel is written; red, green and blue keep their current values.
    /// </summary>
    float alpha { get { return Sprite.color.a; } set { Sprite.color = new Color(Sprite.color.r, Sprite.color.g, Sprite.color.b, value); } }

    public static tk2dTweenAlpha Begin(GameObject go, float duration, float alpha)
    {
        tk2dTweenAlpha comp = Begin<tk2dTweenAlpha>(go, duration);
        comp.from = comp.alpha;
        comp.to = alpha;
        return comp;
    }

    protected override void OnUpdate(float factor, bool isFinished)
    {
        alpha = Mathf.Lerp(from, to, factor);
    }
}
