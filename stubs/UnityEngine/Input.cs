// Stand-in for Unity's engine: Input with no device; tests set touches, keys, buttons and mouse through the Simulated* members.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }
	public enum KeyCode { None = 0, Backspace = 8, Tab = 9, Return = 13, Escape = 27, Space = 32, Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9, A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z, Delete = 127, UpArrow = 273, DownArrow, RightArrow, LeftArrow, Menu = 319, Mouse0 = 323, Mouse1, Mouse2 }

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
		// Host/test-facing state (not Unity API). *Down / *Up sets are cleared at the end of every frame.
		public static readonly List<Touch> SimulatedTouches = new List<Touch>();
		public static readonly HashSet<KeyCode> SimulatedKeys = new HashSet<KeyCode>();
		public static readonly HashSet<KeyCode> SimulatedKeysDown = new HashSet<KeyCode>();
		public static readonly HashSet<KeyCode> SimulatedKeysUp = new HashSet<KeyCode>();
		public static readonly Dictionary<string, float> SimulatedAxes = new Dictionary<string, float>();
		public static Vector3 SimulatedMousePosition;
		public static Vector3 SimulatedAcceleration;

		public static bool multiTouchEnabled { get; set; } = true;
		public static bool simulateMouseWithTouches { get; set; } = true;
		public static int touchCount { get { return SimulatedTouches.Count; } }
		public static Touch[] touches { get { return SimulatedTouches.ToArray(); } }
		public static Touch GetTouch(int index) { return SimulatedTouches[index]; }
		public static Vector3 mousePosition { get { return SimulatedMousePosition; } }
		public static Vector3 acceleration { get { return SimulatedAcceleration; } }
		public static bool anyKey { get { return SimulatedKeys.Count > 0 || SimulatedKeysDown.Count > 0; } }
		public static bool anyKeyDown { get { return SimulatedKeysDown.Count > 0; } }

		public static bool GetKey(KeyCode key) { return SimulatedKeys.Contains(key) || SimulatedKeysDown.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return SimulatedKeysDown.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return SimulatedKeysUp.Contains(key); }
		public static bool GetKey(string name) { return GetKey(ParseKey(name)); }
		public static bool GetKeyDown(string name) { return GetKeyDown(ParseKey(name)); }
		public static bool GetKeyUp(string name) { return GetKeyUp(ParseKey(name)); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		public static bool GetButton(string name) { return false; }
		public static bool GetButtonDown(string name) { return false; }
		public static bool GetButtonUp(string name) { return false; }
		public static float GetAxis(string name) { float v; return SimulatedAxes.TryGetValue(name, out v) ? v : 0f; }
		public static float GetAxisRaw(string name) { return GetAxis(name); }
		static KeyCode ParseKey(string name) { KeyCode k; return Enum.TryParse(name, true, out k) ? k : KeyCode.None; }

		internal static void EndFrame() { SimulatedKeysDown.Clear(); SimulatedKeysUp.Clear(); }
		internal static void ResetState()
		{
			SimulatedTouches.Clear(); SimulatedKeys.Clear(); SimulatedAxes.Clear(); EndFrame();
			SimulatedMousePosition = Vector3.zero; SimulatedAcceleration = Vector3.zero;
		}
	}
}
