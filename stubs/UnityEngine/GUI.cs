// Stand-in for Unity's engine: immediate-mode GUI and GUIText (nothing is drawn; buttons are never pressed).
namespace UnityEngine
{
	public class GUIContent
	{
		public static readonly GUIContent none = new GUIContent();
	}
	public class GUIStyleState
	{
		public Texture2D background { get; set; }
		public Color textColor { get; set; } = Color.black;
	}
	public class GUIStyle
	{
		public GUIStyleState normal { get; } = new GUIStyleState();
	}
	public class GUISkin : Object
	{
		public GUIStyle box { get; } = new GUIStyle();
		public GUIStyle label { get; } = new GUIStyle();
	}
	public sealed class GUILayoutOption { internal GUILayoutOption() { } }

	public static class GUI
	{
		public delegate void WindowFunction(int id);
		public static GUISkin skin { get; } = new GUISkin();
		public static Color color { get; set; } = Color.white;

		public static void Label(Rect position, string text) { }
		public static void Box(Rect position, GUIContent content) { }
		public static bool Button(Rect position, string text) { return false; }
		/// <summary>
		/// Returns the text as given and ignores maxLength; Unity returns the user's edits, cut to
		/// maxLength.
		/// </summary>
		public static string TextField(Rect position, string text, int maxLength) { return text; }
		/// <summary>
		/// func is never called and the rect comes back unmoved, where Unity calls func and returns
		/// the rect as dragged.
		/// </summary>
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { return clientRect; }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
		public static void EndScrollView() { }
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static string TextField(string text, params GUILayoutOption[] options) { return text; }
		public static void Space(float pixels) { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
	}

	public class GUIText : Behaviour
	{
		public string text { get; set; } = "";
	}
}
