// Stand-in for Unity's engine: Input with no device; a host or test sets touches, keys, mouse and axes through the
// Simulated* members (not Unity API).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276, Menu = 319, Mouse0 = 323, Mouse1 = 324, Mouse2 = 325 }

	public struct Touch
	{
		public int fingerId { get; set; }
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public float deltaTime { get; set; }
		public int tapCount { get; set; }
		public TouchPhase phase { get; set; }
	}

	public static class Input
	{
		// Held keys/buttons stay until removed; the *Down / *Up sets are cleared at the end of every frame.
		// Mouse buttons are KeyCode.Mouse0 + button.
		public static readonly List<Touch> SimulatedTouches = new List<Touch>();
		public static readonly HashSet<KeyCode> SimulatedKeys = new HashSet<KeyCode>();
		public static readonly HashSet<KeyCode> SimulatedKeysDown = new HashSet<KeyCode>();
		public static readonly HashSet<KeyCode> SimulatedKeysUp = new HashSet<KeyCode>();
		public static readonly Dictionary<string, float> SimulatedAxes = new Dictionary<string, float>();
		public static Vector3 SimulatedMousePosition;
		public static Vector3 SimulatedAcceleration;

		public static bool multiTouchEnabled { get; set; } = true;
		public static int touchCount { get { return SimulatedTouches.Count; } }
		public static Touch[] touches { get { return SimulatedTouches.ToArray(); } }
		public static Touch GetTouch(int index) { return SimulatedTouches[index]; }
		public static Vector3 mousePosition { get { return SimulatedMousePosition; } }
		public static Vector3 acceleration { get { return SimulatedAcceleration; } }

		public static bool GetKey(KeyCode key) { return SimulatedKeys.Contains(key) || SimulatedKeysDown.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return SimulatedKeysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return SimulatedKeysUp.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		public static float GetAxis(string axisName) { float v; return SimulatedAxes.TryGetValue(axisName, out v) ? v : 0f; }

		internal static void EndFrame() { SimulatedKeysDown.Clear(); SimulatedKeysUp.Clear(); }
		internal static void ResetState()
		{
			SimulatedTouches.Clear(); SimulatedKeys.Clear(); SimulatedAxes.Clear(); EndFrame();
			SimulatedMousePosition = Vector3.zero; SimulatedAcceleration = Vector3.zero;
		}
	}
}
