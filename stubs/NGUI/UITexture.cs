// Stand-in for NGUI's UITexture: a widget showing a whole texture through its material.
using UnityEngine;

public class UITexture : UIWidget
{
	Material mMat;

	public Material material { get { return mMat; } set { mMat = value; } }

	/// <summary>
	/// Takes the pixel size of the material's texture.
	/// </summary>
	public override void MakePixelPerfect ()
	{
		base.MakePixelPerfect();
		Texture tex = mMat != null ? mMat.mainTexture : null;
		if (tex == null) return;
		width = tex.width;
		height = tex.height;
	}
}
