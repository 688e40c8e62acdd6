using UnityEngine;

/// <summary>
/// tk2dAnimationAdapter Description
/// This script is used to provide animation interface for tk2d spirit. SetColor via animation factor(alpha for now)
/// </summary>
[ExecuteInEditMode]
public class tk2dAnimationAdapter : MonoBehaviour 
{

    tk2dBaseSprite sprite;
	tk2dTextMesh textMesh;
		
	/// <summary>
	/// The color and scale fields act as the source of truth. Start seeds color from the component,
	/// and Update then pushes both fields onto the sprite or text mesh.
	/// </summary>
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;
	
	void Start()
	{	
        sprite = GetComponent<tk2dBaseSprite>();
		textMesh = GetComponent<tk2dTextMesh>();
		// If both components exist, the text mesh color is read last and wins.
		if (sprite != null)
		color = sprite.color;
		if (textMesh != null)
		color = textMesh.color;
	}
	
	void Update()
	{
        DoUpdate();
	}

    // This is to be used in the editor, so we can change from the Unity Editor UI
    void DoUpdate()
    {
		if (sprite != null)
		{
			if (sprite.color != color || sprite.scale != scale)
			{
				sprite.color = color;
				sprite.scale = scale;
			}
		}
		if (textMesh != null)
		{
			// The text mesh is committed only when something changed, so an unchanged frame does
			// not rebuild the mesh.
			if (textMesh.color != color || textMesh.scale != scale)
			{
				if (textMesh.color != color)
				{
					textMesh.color = color;
				}
				if (textMesh.scale != scale)
				{
					textMesh.scale = scale;
				}
				textMesh.Commit();
			}
		}
    }
}
