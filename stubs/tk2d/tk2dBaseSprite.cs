// Stand-in for 2D Toolkit: the sprite components tk2dBaseSprite and tk2dSprite (name, colour and scale kept, no mesh).
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
	/// <summary>Name of the sprite shown from the collection (set by SetSprite or by an animation frame).</summary>
	public string spriteName { get; private set; }
	public Color color { get; set; } = Color.white;
	public Vector3 scale { get; set; } = Vector3.one;

	public void SetSprite(string name)
	{
		spriteName = name;
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}
