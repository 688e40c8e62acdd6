// Stand-in for NGUI's UILabel: a widget showing text; keeps the text, font, size and style (no
// glyphs are drawn).
using UnityEngine;

public class UILabel : UIWidget
{
	string mText = "";
	Object mFont;
	int mFontSize = 16;
	FontStyle mFontStyle = FontStyle.Normal;
	bool mEncoding = true;
	NGUIText.SymbolStyle mSymbols = NGUIText.SymbolStyle.Normal;

	public string text { get { return mText; } set { mText = value ?? ""; } }

	public int fontSize { get { return mFontSize; } set { mFontSize = Mathf.Clamp(value, 0, 256); } }

	public FontStyle fontStyle { get { return mFontStyle; } set { mFontStyle = value; } }

	public bool supportEncoding { get { return mEncoding; } set { mEncoding = value; } }

	public NGUIText.SymbolStyle symbolStyle { get { return mSymbols; } set { mSymbols = value; } }

	/// <summary>
	/// The label's font: a UIFont (bitmap font) or a Unity Font (dynamic font).
	/// </summary>
	public Object ambigiousFont
	{
		get { return mFont; }
		set { mFont = (value is UIFont || value is Font) ? value : null; }
	}

	/// <summary>
	/// Prepares NGUIText for a direct call with this label's settings. NGUIText has no glyph
	/// metrics here, so there is nothing to hand over.
	/// </summary>
	public void UpdateNGUIText () { }
}
