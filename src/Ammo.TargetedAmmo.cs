/*
 * Base for ammo aimed at a fixed targetPosition, with maxRotateAngle as a rotation limit in
 * degrees.
 */
using UnityEngine;

public abstract class TargetedAmmo : Ammo
{
    public Vector2 targetPosition;
    public float maxRotateAngle = 360;
}
