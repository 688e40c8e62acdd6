// Stand-in for NGUI's UISprite: a widget showing one named sprite of an atlas; keeps the name,
// atlas, type and fill amount.
using UnityEngine;

public class UISprite : UIWidget
{
	public enum Type
	{
		Simple,
		Sliced,
		Tiled,
	}

	UIAtlas mAtlas;
	string mSpriteName;
	Type mType = Type.Simple;
	float mFillAmount = 1f;

	// The sprite's rectangle in the atlas texture, in UV space. No texture is loaded, so it is the
	// whole texture.
	protected Rect mOuterUV = new Rect(0f, 0f, 1f, 1f);

	public UIAtlas atlas { get { return mAtlas; } set { mAtlas = value; } }

	public string spriteName { get { return mSpriteName; } set { mSpriteName = value; } }

	public Type type { get { return mType; } set { mType = value; } }

	public float fillAmount { get { return mFillAmount; } set { mFillAmount = Mathf.Clamp01(value); } }

	/// <summary>
	/// Fills the geometry of the sprite: one quad (top-right, bottom-right, bottom-left, top-left)
	/// with the outer UV and the widget colour.
	/// </summary>
	public virtual void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		verts.Add(new Vector3(1f, 0f, 0f));
		verts.Add(new Vector3(1f, -1f, 0f));
		verts.Add(new Vector3(0f, -1f, 0f));
		verts.Add(new Vector3(0f, 0f, 0f));
		uvs.Add(new Vector2(mOuterUV.xMax, mOuterUV.yMax));
		uvs.Add(new Vector2(mOuterUV.xMax, mOuterUV.yMin));
		uvs.Add(new Vector2(mOuterUV.xMin, mOuterUV.yMin));
		uvs.Add(new Vector2(mOuterUV.xMin, mOuterUV.yMax));
		for (int i = 0; i < 4; ++i) cols.Add(color);
	}
}
