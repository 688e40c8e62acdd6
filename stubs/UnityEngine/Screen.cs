// Stand-in for Unity's engine: Screen with a fixed 1280x720 size at 160 dpi.
namespace UnityEngine
{
	public enum ScreenOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, AutoRotation, Landscape = 3 }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static float dpi { get { return 160f; } }
		public static ScreenOrientation orientation { get; set; } = ScreenOrientation.LandscapeLeft;
		public static bool autorotateToPortrait { get; set; }
		public static bool autorotateToPortraitUpsideDown { get; set; }
		public static bool autorotateToLandscapeLeft { get; set; } = true;
		public static bool autorotateToLandscapeRight { get; set; } = true;
		public static int sleepTimeout { get; set; }
		public static bool fullScreen { get; set; } = true;
		public static void SetResolution(int width, int height, bool fullscreen) { }
	}
}
