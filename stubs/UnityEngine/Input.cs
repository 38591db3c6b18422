// Stand-in of Unity's Input: keys, axes, mouse position and touches as the host sets them.
namespace UnityEngine
{
	public static class Input
	{
		public static Vector3 mousePosition;
		public static Touch[] touches = new Touch[0];
		public static int touchCount { get { return touches.Length; } }
		public static bool GetKey(KeyCode key) { return Host.keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return Host.keys.Contains(key) && !Host.keysBefore.Contains(key); }
		public static bool GetKeyUp(KeyCode key) { return !Host.keys.Contains(key) && Host.keysBefore.Contains(key); }
		/// <summary>
		/// An axis name the host has not set gives 0 here, where Unity throws for an axis that is
		/// not set up in its input manager.
		/// </summary>
		public static float GetAxis(string axisName) { float v; return Host.axes.TryGetValue(axisName, out v) ? v : 0f; }
	}

	public enum KeyCode { Escape = 27, Alpha1 = 49, Alpha2 = 50, Home = 278 }
	public enum TouchPhase { Began = 0, Moved = 1, Ended = 3, Canceled = 4 }
	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}
}
