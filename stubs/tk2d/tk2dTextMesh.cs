// Stand-in for 2D Toolkit: tk2dTextMesh (colour and scale kept; no mesh is built).
using UnityEngine;

[RequireComponent(typeof(MeshRenderer))]
public class tk2dTextMesh : MonoBehaviour
{
	public Color color { get; set; } = Color.white;
	public Vector3 scale { get; set; } = Vector3.one;

	/// <summary>Colour and scale take effect when set; there is no mesh to rebuild here.</summary>
	public void Commit()
	{
	}
}
