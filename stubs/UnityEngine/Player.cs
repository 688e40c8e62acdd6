// Stand-in for Unity's engine: the host-facing Player (not a Unity API) that runs frames and loads levels.
namespace UnityEngine
{
	public static class Player
	{
		public static void RunFrame(float deltaTime = 1f / 60f) { Engine.RunFrame(deltaTime); }
		public static void RunFrames(int n, float deltaTime = 1f / 60f) { for (int i = 0; i < n; i++) Engine.RunFrame(deltaTime); }
		public static void LoadLevel(string name) { Engine.RequestLoadLevel(name, true); }
		// The prefab leaves the scene (no updates, not found) and is what Resources.Load(resourcesPath) returns.
		public static void RegisterPrefab(string resourcesPath, GameObject prefab)
		{
			Engine.MarkAsset(prefab);
			Engine.prefabs[resourcesPath.Replace('\\', '/')] = prefab;
		}
		public static void Reset() { Engine.Reset(); }
		// What Unity does when the game quits: OnApplicationQuit to the running components, then PlayerPrefs to disk.
		public static void Quit() { Engine.Quit(); PlayerPrefs.Save(); }
	}
}
