// Stand-in for 2D Toolkit: tk2dTextMesh (colour and scale kept; no mesh is built).
using System;
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
	[SerializeField] Color _color = Color.white;
	[SerializeField] Vector3 _scale = Vector3.one;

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

	/// <summary>Colour and scale take effect when set; there is no mesh to rebuild here.</summary>
	public void Commit()
	{
	}
}
