// Stand-in for Unity's engine: WWW and WWWForm. There is no network: every request is finished at once and failed.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

namespace UnityEngine
{
	public class WWWForm
	{
		readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
		public Hashtable headers { get; private set; } = new Hashtable { { "Content-Type", "application/x-www-form-urlencoded" } };
		public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
		public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
		public void AddBinaryData(string fieldName, byte[] contents) { AddField(fieldName, Convert.ToBase64String(contents ?? new byte[0])); }
		public byte[] data
		{
			get
			{
				var sb = new StringBuilder();
				foreach (var f in fields) sb.Append(sb.Length > 0 ? "&" : "").Append(Uri.EscapeDataString(f.Key)).Append('=').Append(Uri.EscapeDataString(f.Value ?? ""));
				return Encoding.UTF8.GetBytes(sb.ToString());
			}
		}
	}

	public class WWW : IDisposable
	{
		public WWW(string url) { this.url = url; Debug.Log("WWW (no network): " + url); }
		public WWW(string url, WWWForm form) : this(url) { }
		public WWW(string url, byte[] postData) : this(url) { }
		public WWW(string url, byte[] postData, Hashtable headers) : this(url) { }
		public string url { get; private set; }
		public bool isDone { get { return true; } }
		public float progress { get { return 1f; } }
		public float uploadProgress { get { return 1f; } }
		public string error { get { return "No network connection"; } }
		public string text { get { return ""; } }
		public byte[] bytes { get { return new byte[0]; } }
		public Texture2D texture { get { return null; } }
		public AudioClip audioClip { get { return null; } }
		public Dictionary<string, string> responseHeaders { get { return new Dictionary<string, string>(); } }
		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }
		public void Dispose() { }
	}
}
