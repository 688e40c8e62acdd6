// Stand-in for Unity's engine: Application (platform facts, level loading through the frame loop, URLs only logged).
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }
	public enum SystemLanguage { Afrikaans, Arabic, Basque, Belarusian, Bulgarian, Catalan, Chinese, Czech, Danish, Dutch, English, Estonian, Faroese, Finnish, French, German, Greek, Hebrew, Hungarian, Icelandic, Indonesian, Italian, Japanese, Korean, Latvian, Lithuanian, Norwegian, Polish, Portuguese, Romanian, Russian, SerboCroatian, Slovak, Slovenian, Spanish, Swedish, Thai, Turkish, Ukrainian, Vietnamese, Unknown }

	public static class Application
	{
		// platform and internetReachability are settable so that a host or test can pose as a device.
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.NotReachable;
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool runInBackground { get; set; }
		public static int targetFrameRate { get; set; } = -1;
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static string version { get { return "1.0"; } }
		public static string dataPath { get { return AppContext.BaseDirectory; } }
		public static string persistentDataPath
		{
			get
			{
				// Like the device's folder, it is there whenever the game asks for it.
				string p = Environment.GetEnvironmentVariable("PERSISTENT_DATA_PATH");
				return Directory.CreateDirectory(Path.GetFullPath(string.IsNullOrEmpty(p) ? "save" : p)).FullName;
			}
		}

		public static string loadedLevelName { get; internal set; } = "";
		public static int loadedLevel { get; internal set; } = -1;
		public static void LoadLevel(string name) { Engine.RequestLoadLevel(name, false); }
		public static void LoadLevel(int index) { Engine.RequestLoadLevel(Engine.LevelName(index), false); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoadLevel(name, false); }
		public static AsyncOperation LoadLevelAsync(int index) { return Engine.RequestLoadLevel(Engine.LevelName(index), false); }
		public static void LoadLevelAdditive(string name) { Engine.RequestLoadLevel(name, true); }
		public static void LoadLevelAdditive(int index) { Engine.RequestLoadLevel(Engine.LevelName(index), true); }

		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
		public static void Quit() { Debug.Log("Application.Quit"); }
	}
}
