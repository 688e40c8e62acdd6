using UnityEngine;

/// <summary>
/// Shared callback signatures for game events.
/// </summary>
public class GameDelegate
{
    public delegate void VoidDelegate();

    // Receives a bool value.
    public delegate void BoolDelegate(bool state);

    // Receives an int value.
    public delegate void IntegerDelegate(int delta);

    // Receives a float value.
    public delegate void FloatDelegate(float delta);

    public delegate void StringDelegate(string text);

    public delegate void VectorDelegate(Vector2 delta);

    public delegate void GameObjectDelegate(GameObject targetObject);
}
