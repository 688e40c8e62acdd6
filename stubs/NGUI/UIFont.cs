// Stand-in for NGUI's UIFont: a bitmap font component (on a prefab) that labels use.
using UnityEngine;

public class UIFont : MonoBehaviour
{
	/// <summary>
	/// Produces the text as a label with this font would print it (see NGUIText.WrapText).
	/// </summary>
	public bool WrapText (string text, out string finalText)
	{
		return NGUIText.WrapText(null, text, out finalText);
	}
}
