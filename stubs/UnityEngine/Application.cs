// Stand-in for Unity's engine: Application (platform facts, level loading through the frame loop, URLs only logged).
using System;
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application
	{
		// platform and internetReachability are settable so that a host or test can pose as a device.
		public static RuntimePlatform platform { get; set; } = RuntimePlatform.LinuxPlayer;
		public static NetworkReachability internetReachability { get; set; } = NetworkReachability.NotReachable;
		public static bool isEditor { get { return false; } }
		public static bool isPlaying { get { return true; } }
		public static bool runInBackground { get; set; }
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
		public static void LoadLevel(string name) { Engine.RequestLoadLevel(name); }
		public static AsyncOperation LoadLevelAsync(string name) { return Engine.RequestLoadLevel(name); }

		public static void OpenURL(string url) { Debug.Log("Application.OpenURL: " + url); }
		public static void Quit() { Debug.Log("Application.Quit"); }
	}
}
