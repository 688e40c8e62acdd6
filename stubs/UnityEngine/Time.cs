// Stand-in for Unity's engine: the Time class, advanced by the frame loop (Player.RunFrame).
namespace UnityEngine
{
	public static class Time
	{
		static float scale = 1f;
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float smoothDeltaTime { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float fixedDeltaTime { get; set; } = 0.02f;
		public static float timeScale { get { return scale; } set { scale = value < 0f ? 0f : value; } }

		/// <summary>
		/// This is not part of Unity's Time; it puts every value back to how a fresh start has it.
		/// </summary>
		internal static void ResetClock()
		{
			time = deltaTime = smoothDeltaTime = realtimeSinceStartup = 0f;
			frameCount = 0; scale = 1f; fixedDeltaTime = 0.02f;
		}
	}
}
