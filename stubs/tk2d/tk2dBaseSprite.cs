// Stand-in for 2D Toolkit: the sprite components tk2dBaseSprite and tk2dSprite (name, colour and scale kept, no mesh).
using System;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dBaseSprite : MonoBehaviour
{
	[SerializeField] string _spriteName;
	[SerializeField] Color _color = Color.white;
	[SerializeField] Vector3 _scale = Vector3.one;

	/// <summary>Name of the sprite shown from the collection (set by SetSprite or by an animation frame).</summary>
	public string spriteName { get { return _spriteName; } }

	public Color color
	{
		get { return _color; }
		set { _color = value; }
	}

	public Vector3 scale
	{
		get { return _scale; }
		set { _scale = value; }
	}

	public void SetSprite(string name)
	{
		_spriteName = name;
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}
