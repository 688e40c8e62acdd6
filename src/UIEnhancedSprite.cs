using UnityEngine;

/// <summary>
/// Extended Sprite.
/// This script is extended from the NGUI(Next-Gen UI) sprite component. It enables flip between horizontal and vertical.
/// </summary>
[ExecuteInEditMode]
[AddComponentMenu("NGUI/UI/Sprite (Basic)")]
public class UIEnhancedSprite : UISprite {
	public bool vflip;
	public bool hflip;

    //UpdateUVs is autocalled before OnFill so flip here.
	public override void OnFill (BetterList<Vector3> verts, BetterList<Vector2> uvs, BetterList<Color32> cols)
	{
		// xx holds the UV minimum corner and yy the maximum corner of the sprite's outer rect.
		Vector2 xx = new Vector2(mOuterUV.xMin, mOuterUV.yMin);
		Vector2 yy = new Vector2(mOuterUV.xMax, mOuterUV.yMax);

		// The vertices go top-right, bottom-right, bottom-left, top-left in a unit quad. Each UV
		// list below must follow the same order.
		verts.Add(new Vector3(1f, 0f, 0f));
		verts.Add(new Vector3(1f, -1f, 0f));
		verts.Add(new Vector3(0f, -1f, 0f));
		verts.Add(new Vector3(0f, 0f, 0f));
		
		if (!vflip && !hflip)
		{
			uvs.Add(yy);
			uvs.Add(new Vector2(yy.x, xx.y));
			uvs.Add(xx);
			uvs.Add(new Vector2(xx.x, yy.y));
		}
		else if( vflip && hflip)
		{
			// Both flips swap x and y: each vertex takes the opposite corner.
			uvs.Add(xx);
			uvs.Add(new Vector2(xx.x, yy.y));
			uvs.Add(yy);
			uvs.Add(new Vector2(yy.x, xx.y));
		}
		else if( hflip)
		{
			// Horizontal flip swaps the x coordinates: right-side vertices get xMin.
			uvs.Add(new Vector2(xx.x, yy.y));
			uvs.Add(xx);
			uvs.Add(new Vector2(yy.x, xx.y));
			uvs.Add(yy);
		}
		else if ( vflip )
		{
			// Vertical flip swaps the y coordinates: top vertices get yMin.
			uvs.Add(new Vector2(yy.x, xx.y));
			uvs.Add(yy);
			uvs.Add(new Vector2(xx.x, yy.y));
			uvs.Add(xx);
		}
		
		// There is one color per vertex, four in all, matching the four vertices.
		cols.Add( color );
		cols.Add( color );
		cols.Add( color );
		cols.Add( color );
	}
}
