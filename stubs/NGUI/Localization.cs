// Stand-in for NGUI's Localization: the text of every key in every language, read from the CSV
// file Resources/Localization.csv (header "KEY,<language>,<language>,..." then one "key,text,..."
// row per key; fields with commas, quotes or line breaks are quoted, "" is a quote). The chosen
// language is kept in PlayerPrefs "Language".
using System.Collections.Generic;
using System.Text;
using UnityEngine;

public class Localization : MonoBehaviour
{
	/// <summary>
	/// A language column of the file.
	/// </summary>
	public class Language
	{
		public string name;

		public Language (string name) { this.name = name; }
	}

	static Localization mInstance;

	public string startingLanguage = "English";

	Language[] mLanguages;
	Dictionary<string, string[]> mTexts;
	string mLanguage;
	int mColumn = -1;

	/// <summary>
	/// The localisation object: one in the scene, or else a new one that survives level loads.
	/// </summary>
	static public Localization instance
	{
		get
		{
			if (mInstance == null)
			{
				mInstance = (Localization)Object.FindObjectOfType(typeof(Localization));
				if (mInstance == null)
				{
					GameObject go = new GameObject("Localization");
					Object.DontDestroyOnLoad(go);
					mInstance = go.AddComponent<Localization>();
				}
			}
			return mInstance;
		}
	}

	/// <summary>
	/// The languages of the file, in column order.
	/// </summary>
	public Language[] languages { get { Load(); return mLanguages; } }

	/// <summary>
	/// The language Get reads. Setting it to a language of the file switches to that column,
	/// stores the choice and sends OnLocalize(this) to every UI object; an unknown name is ignored.
	/// </summary>
	public string currentLanguage
	{
		get { Load(); return mLanguage; }
		set
		{
			Load();
			int col = IndexOf(value);
			if (col < 0)
			{
				Debug.LogWarning("Localization: no language '" + value + "'");
				return;
			}
			if (mLanguage == value) return;
			mLanguage = value;
			mColumn = col;
			PlayerPrefs.SetString("Language", value);
			UIRoot.Broadcast("OnLocalize", this);
		}
	}

	/// <summary>
	/// The key's text in the current language; the key itself when it has none.
	/// </summary>
	public string Get (string key) { Load(); return Lookup(key, mColumn); }

	/// <summary>
	/// The key's text in the language at index languageIndex of languages; the key itself when it
	/// has none.
	/// </summary>
	public string Get (string key, int languageIndex) { Load(); return Lookup(key, languageIndex); }

	string Lookup (string key, int column)
	{
		string[] row;
		if (key == null || column < 0 || !mTexts.TryGetValue(key, out row)) return key;
		return (column < row.Length && !string.IsNullOrEmpty(row[column])) ? row[column] : key;
	}

	int IndexOf (string language)
	{
		for (int i = 0; i < mLanguages.Length; ++i)
		{
			if (mLanguages[i].name == language) return i;
		}
		return -1;
	}

	void Load ()
	{
		if (mTexts != null) return;
		mTexts = new Dictionary<string, string[]>();
		mLanguages = new Language[0];

		TextAsset asset = (TextAsset)Resources.Load("Localization", typeof(TextAsset));
		if (asset == null) Debug.LogWarning("Localization: Resources/Localization.csv not found");
		else Parse(asset.text);

		// The stored choice wins over startingLanguage; with neither in the file, the first column.
		string lang = PlayerPrefs.GetString("Language", startingLanguage);
		if (IndexOf(lang) < 0) lang = startingLanguage;
		if (IndexOf(lang) < 0 && mLanguages.Length > 0) lang = mLanguages[0].name;
		mLanguage = lang;
		mColumn = IndexOf(lang);
	}

	void Parse (string text)
	{
		List<List<string>> rows = ReadCsv(text);
		if (rows.Count == 0) return;
		List<string> header = rows[0];
		mLanguages = new Language[header.Count - 1];
		for (int i = 1; i < header.Count; ++i) mLanguages[i - 1] = new Language(header[i].Trim());

		for (int r = 1; r < rows.Count; ++r)
		{
			List<string> row = rows[r];
			if (row.Count == 0 || string.IsNullOrEmpty(row[0])) continue;
			string[] texts = new string[mLanguages.Length];
			for (int i = 0; i < texts.Length && i + 1 < row.Count; ++i) texts[i] = row[i + 1];
			mTexts[row[0]] = texts;
		}
	}

	static List<List<string>> ReadCsv (string text)
	{
		List<List<string>> rows = new List<List<string>>();
		List<string> row = new List<string>();
		StringBuilder field = new StringBuilder();
		bool quoted = false;
		bool rowHasData = false;

		for (int i = 0; i < text.Length; ++i)
		{
			char c = text[i];
			if (quoted)
			{
				if (c == '"')
				{
					if (i + 1 < text.Length && text[i + 1] == '"')
					{
						field.Append('"');
						++i;
					}
					else quoted = false;
				}
				else field.Append(c);
			}
			else if (c == '"')
			{
				quoted = true;
				rowHasData = true;
			}
			else if (c == ',')
			{
				row.Add(field.ToString());
				field.Length = 0;
				rowHasData = true;
			}
			else if (c == '\n' || c == '\r')
			{
				if (c == '\r' && i + 1 < text.Length && text[i + 1] == '\n') ++i;
				if (rowHasData || field.Length > 0)
				{
					row.Add(field.ToString());
					rows.Add(row);
				}
				row = new List<string>();
				field.Length = 0;
				rowHasData = false;
			}
			else
			{
				field.Append(c);
				rowHasData = true;
			}
		}
		if (rowHasData || field.Length > 0)
		{
			row.Add(field.ToString());
			rows.Add(row);
		}
		return rows;
	}
}
