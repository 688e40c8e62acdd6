// Stand-in for Unity's engine: PlayerPrefs kept in a file under Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		// One entry a line: key<TAB>type<TAB>value, with \\, \t, \n and \r escaped.
		static Dictionary<string, object> values;
		static string FilePath { get { return Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt"); } }

		static Dictionary<string, object> Values
		{
			get
			{
				if (values != null) return values;
				values = new Dictionary<string, object>();
				if (File.Exists(FilePath))
					foreach (string line in File.ReadAllLines(FilePath, Encoding.UTF8))
					{
						string[] p = line.Split('\t');
						if (p.Length != 3) continue;
						string key = Unescape(p[0]), v = Unescape(p[2]);
						if (p[1] == "i") values[key] = int.Parse(v, CultureInfo.InvariantCulture);
						else if (p[1] == "f") values[key] = float.Parse(v, CultureInfo.InvariantCulture);
						else values[key] = v;
					}
				return values;
			}
		}
		static string Escape(string s) { return s.Replace("\\", "\\\\").Replace("\t", "\\t").Replace("\n", "\\n").Replace("\r", "\\r"); }
		static string Unescape(string s)
		{
			var sb = new StringBuilder();
			for (int i = 0; i < s.Length; i++)
			{
				if (s[i] != '\\' || i + 1 >= s.Length) { sb.Append(s[i]); continue; }
				char c = s[++i];
				sb.Append(c == 't' ? '\t' : c == 'n' ? '\n' : c == 'r' ? '\r' : c);
			}
			return sb.ToString();
		}

		public static void SetInt(string key, int value) { Values[key] = value; }
		public static void SetFloat(string key, float value) { Values[key] = value; }
		public static void SetString(string key, string value) { Values[key] = value ?? ""; }
		public static int GetInt(string key, int defaultValue) { object v; return Values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return Values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static string GetString(string key) { return GetString(key, ""); }
		public static string GetString(string key, string defaultValue) { object v; return Values.TryGetValue(key, out v) && v is string ? (string)v : defaultValue; }
		public static bool HasKey(string key) { return Values.ContainsKey(key); }
		public static void DeleteKey(string key) { Values.Remove(key); }
		public static void Save()
		{
			var sb = new StringBuilder();
			foreach (var kv in Values)
			{
				string type = kv.Value is int ? "i" : kv.Value is float ? "f" : "s";
				string v = kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : Convert.ToString(kv.Value, CultureInfo.InvariantCulture);
				sb.Append(Escape(kv.Key)).Append('\t').Append(type).Append('\t').Append(Escape(v)).Append('\n');
			}
			File.WriteAllText(FilePath, sb.ToString(), Encoding.UTF8);
		}
		internal static void ClearCache() { values = null; }
	}
}
