/// <summary>
/// Value kinds a variable can take: primitives, string, vectors, quaternion, rect and color.
/// </summary>
public enum PlayMakerPhotonVarTypes
{
    Bool,
    Int,
    Float,
    String,
    Vector2,
    Vector3,
    Quaternion,
    Rect,
    Color
}
