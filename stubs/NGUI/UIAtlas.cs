// Stand-in for NGUI's UIAtlas and UISpriteData: an atlas component listing its sprites by name and
// pixel size (no texture is sampled).
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();

	internal UISpriteData GetSprite (string name)
	{
		if (string.IsNullOrEmpty(name)) return null;
		foreach (UISpriteData sd in spriteList)
		{
			if (sd != null && sd.name == name) return sd;
		}
		return null;
	}
}

public class UISpriteData
{
	public string name = "Sprite";
	public int width;
	public int height;
}
