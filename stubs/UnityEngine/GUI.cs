// Stand-in for Unity's engine: immediate-mode GUI and GUIText (nothing is drawn; buttons are never pressed).
using System;

namespace UnityEngine
{
	public enum TextAnchor { UpperLeft, UpperCenter, UpperRight, MiddleLeft, MiddleCenter, MiddleRight, LowerLeft, LowerCenter, LowerRight }
	public enum TextAlignment { Left, Center, Right }

	public class GUIContent
	{
		public static readonly GUIContent none = new GUIContent("");
		public string text { get; set; }
		public Texture image { get; set; }
		public string tooltip { get; set; }
		public GUIContent() { text = ""; }
		public GUIContent(string text) { this.text = text; }
		public GUIContent(Texture image) { this.image = image; }
	}
	public class GUIStyleState
	{
		public Texture2D background { get; set; }
		public Color textColor { get; set; } = Color.black;
	}
	public class GUIStyle
	{
		public GUIStyleState normal { get; set; } = new GUIStyleState();
		public GUIStyleState hover { get; set; } = new GUIStyleState();
		public GUIStyleState active { get; set; } = new GUIStyleState();
		public Font font { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public TextAnchor alignment { get; set; }
		public bool wordWrap { get; set; }
		public GUIStyle() { }
		public GUIStyle(GUIStyle other) { fontSize = other.fontSize; fontStyle = other.fontStyle; alignment = other.alignment; wordWrap = other.wordWrap; font = other.font; }
	}
	public class GUISkin : Object
	{
		public GUIStyle box { get; set; } = new GUIStyle();
		public GUIStyle label { get; set; } = new GUIStyle();
		public GUIStyle button { get; set; } = new GUIStyle();
		public GUIStyle textField { get; set; } = new GUIStyle();
		public GUIStyle window { get; set; } = new GUIStyle();
		public Font font { get; set; }
	}
	public sealed class GUILayoutOption { internal GUILayoutOption() { } }

	public static class GUI
	{
		public delegate void WindowFunction(int id);
		public static GUISkin skin { get; set; } = new GUISkin();
		public static Color color { get; set; } = Color.white;
		public static Color backgroundColor { get; set; } = Color.white;
		public static Color contentColor { get; set; } = Color.white;
		public static bool enabled { get; set; } = true;
		public static int depth { get; set; }
		public static Matrix4x4 matrix { get; set; } = Matrix4x4.identity;

		public static void Label(Rect position, string text) { }
		public static void Label(Rect position, string text, GUIStyle style) { }
		public static void Label(Rect position, GUIContent content) { }
		public static void Label(Rect position, Texture image) { }
		public static void Box(Rect position, string text) { }
		public static void Box(Rect position, GUIContent content) { }
		public static void Box(Rect position, string text, GUIStyle style) { }
		public static bool Button(Rect position, string text) { return false; }
		public static bool Button(Rect position, string text, GUIStyle style) { return false; }
		public static bool Button(Rect position, Texture image) { return false; }
		public static bool Button(Rect position, GUIContent content) { return false; }
		public static string TextField(Rect position, string text) { return text; }
		public static string TextField(Rect position, string text, int maxLength) { return text; }
		public static string TextField(Rect position, string text, GUIStyle style) { return text; }
		public static string TextArea(Rect position, string text) { return text; }
		public static bool Toggle(Rect position, bool value, string text) { return value; }
		public static float HorizontalSlider(Rect position, float value, float leftValue, float rightValue) { return value; }
		public static void DrawTexture(Rect position, Texture image) { }
		public static Rect Window(int id, Rect clientRect, WindowFunction func, string text) { return clientRect; }
		public static void DragWindow() { }
		public static void DragWindow(Rect position) { }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect) { return scrollPosition; }
		public static Vector2 BeginScrollView(Rect position, Vector2 scrollPosition, Rect viewRect, bool alwaysShowHorizontal, bool alwaysShowVertical) { return scrollPosition; }
		public static void EndScrollView() { }
		public static void BeginGroup(Rect position) { }
		public static void EndGroup() { }
	}

	public static class GUILayout
	{
		public static GUILayoutOption Width(float width) { return new GUILayoutOption(); }
		public static GUILayoutOption Height(float height) { return new GUILayoutOption(); }
		public static GUILayoutOption ExpandWidth(bool expand) { return new GUILayoutOption(); }
		public static GUILayoutOption ExpandHeight(bool expand) { return new GUILayoutOption(); }
		public static void Label(string text, params GUILayoutOption[] options) { }
		public static void Label(Texture image, params GUILayoutOption[] options) { }
		public static void Box(string text, params GUILayoutOption[] options) { }
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static bool Button(Texture image, params GUILayoutOption[] options) { return false; }
		public static string TextField(string text, params GUILayoutOption[] options) { return text; }
		public static string TextArea(string text, params GUILayoutOption[] options) { return text; }
		public static bool Toggle(bool value, string text, params GUILayoutOption[] options) { return value; }
		public static void Space(float pixels) { }
		public static void FlexibleSpace() { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static void BeginArea(Rect screenRect) { }
		public static void EndArea() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, bool alwaysShowHorizontal, bool alwaysShowVertical, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
	}

	public class GUIElement : Behaviour
	{
		public bool HitTest(Vector3 screenPosition) { return false; }
	}
	public class GUIText : GUIElement
	{
		public string text { get; set; } = "";
		public Material material { get; set; }
		public Font font { get; set; }
		public int fontSize { get; set; }
		public FontStyle fontStyle { get; set; }
		public TextAnchor anchor { get; set; }
		public TextAlignment alignment { get; set; }
		public Vector2 pixelOffset { get; set; }
		public Color color { get; set; } = Color.white;
	}
	public class GUITexture : GUIElement
	{
		public Texture texture { get; set; }
		public Color color { get; set; } = Color.white;
		public Rect pixelInset { get; set; }
	}
}
