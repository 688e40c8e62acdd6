// Stand-in for Unity's engine: Resources (text files from the Resources folder beside the program, prefabs registered
// with Player, blank placeholders for missing art) and TextAsset.
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		byte[] data = new byte[0];
		public string text { get { return Encoding.UTF8.GetString(data).TrimStart('\uFEFF'); } }
		internal static TextAsset FromFile(string file, string name) { return new TextAsset { data = File.ReadAllBytes(file), name = name }; }
		public override string ToString() { return text; }
	}

	public static class Resources
	{
		static readonly string[] textExtensions = { ".xml", ".txt", ".csv", ".json", ".bytes", ".html", ".htm", ".yaml" };
		static readonly Dictionary<string, Object> placeholders = new Dictionary<string, Object>();
		static Dictionary<string, string> index;

		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }
		static string Key(string path) { return path.Replace('\\', '/').Trim('/').ToLowerInvariant(); }

		// Unity's lookup ignores case and extension: index text files by lower-case path without extension.
		static Dictionary<string, string> Index
		{
			get
			{
				if (index != null) return index;
				index = new Dictionary<string, string>();
				if (Directory.Exists(Root))
					foreach (string f in Directory.GetFiles(Root, "*", SearchOption.AllDirectories))
					{
						if (Array.IndexOf(textExtensions, Path.GetExtension(f).ToLowerInvariant()) < 0) continue;
						string rel = Path.GetRelativePath(Root, f);
						string k = Key(Path.Combine(Path.GetDirectoryName(rel), Path.GetFileNameWithoutExtension(rel)));
						if (!index.ContainsKey(k)) index[k] = f;
					}
				return index;
			}
		}
		static TextAsset LoadText(string path)
		{
			string f;
			return Index.TryGetValue(Key(path), out f) ? TextAsset.FromFile(f, Path.GetFileNameWithoutExtension(f)) : null;
		}
		static GameObject Prefab(string path)
		{
			GameObject go;
			return Engine.prefabs.TryGetValue(path.Replace('\\', '/').Trim('/'), out go) && go ? go : null;
		}

		public static Object Load(string path)
		{
			GameObject go = Prefab(path);
			if (go != null) return go;
			return LoadText(path);
		}
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (systemTypeInstance == typeof(GameObject)) return Prefab(path);
			if (systemTypeInstance == typeof(TextAsset)) return LoadText(path);
			return Placeholder(path, systemTypeInstance);
		}

		static Object Placeholder(string path, Type type)
		{
			if (type.IsAbstract) return null;
			string k = type.FullName + ":" + Key(path);
			Object o;
			if (placeholders.TryGetValue(k, out o) && o) return o;
			try { o = (Object)Activator.CreateInstance(type, true); }
			catch (MissingMethodException) { return null; }
			o.name = Path.GetFileName(path.TrimEnd('/'));
			placeholders[k] = o;
			return o;
		}

		// Text files only: src lists its config folders with it.
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			var l = new List<Object>();
			string folder = Key(path);
			if (systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
				foreach (var kv in Index)
					if (folder.Length == 0 || kv.Key.StartsWith(folder + "/") || kv.Key == folder)
						l.Add(TextAsset.FromFile(kv.Value, Path.GetFileNameWithoutExtension(kv.Value)));
			return l.ToArray();
		}

		/// <summary>
		/// UnloadAsset does nothing here, while Unity frees the asset from memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }
		/// <summary>
		/// The operation is complete at once and frees nothing, while in Unity it runs
		/// asynchronously and unloads assets that are no longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() { AsyncOperation op = new AsyncOperation(); op.Complete(); return op; }
		internal static void Reset() { placeholders.Clear(); index = null; }
	}
}
