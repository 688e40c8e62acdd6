// Stand-in for NGUI's UIAtlas and UISpriteData: an atlas component listing its sprites by name (no
// texture is sampled).
using System.Collections.Generic;
using UnityEngine;

public class UIAtlas : MonoBehaviour
{
	public List<UISpriteData> spriteList = new List<UISpriteData>();
}

public class UISpriteData
{
	public string name = "Sprite";
}
