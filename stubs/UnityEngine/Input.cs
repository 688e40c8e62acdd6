// Stand-in for Unity's engine: Input with no device, so no key is ever pressed and the mouse stays at the origin.
namespace UnityEngine
{
	public enum KeyCode { None = 0, Escape = 27 }

	public static class Input
	{
		public static Vector3 mousePosition { get { return Vector3.zero; } }
		public static bool GetKeyDown(KeyCode key) { return false; }
		public static bool GetKeyUp(KeyCode key) { return false; }
	}
}
