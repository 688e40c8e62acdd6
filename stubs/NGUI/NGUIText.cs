// Stand-in for NGUI's NGUIText: the text helpers labels use (no glyph metrics exist here, so text
// keeps its own line breaks).
using UnityEngine;

public static class NGUIText
{
	public enum SymbolStyle
	{
		None,
		Normal,
	}

	/// <summary>
	/// Produces the text as the label would print it. Without glyph widths no extra breaks are
	/// inserted; Windows line ends become "\n". Returns false for empty text.
	/// </summary>
	public static bool WrapText (Font font, string text, out string finalText)
	{
		finalText = string.IsNullOrEmpty(text) ? "" : text.Replace("\r\n", "\n");
		return finalText.Length > 0;
	}
}
