// Stand-in for Unity's engine: WWW and WWWForm. There is no network: every request is finished at once and failed.
using System;
using System.Collections;

namespace UnityEngine
{
	public class WWWForm
	{
		public Hashtable headers { get; } = new Hashtable { { "Content-Type", "application/x-www-form-urlencoded" } };
	}

	public class WWW : IDisposable
	{
		public WWW(string url) { Debug.Log("WWW (no network): " + url); }
		public WWW(string url, byte[] postData, Hashtable headers) : this(url) { }
		public string error { get { return "No network connection"; } }
		public string text { get { return ""; } }
		public Texture2D texture { get { return null; } }
		public void Dispose() { }
	}
}
