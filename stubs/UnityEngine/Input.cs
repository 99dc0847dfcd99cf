// Stand-in for the Unity engine: Input and KeyCode (the host feeds them through Engine).
using System.Collections.Generic;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public static class Input
	{
		// Keys and mouse buttons ("mouse 0") by Unity's names: held now, and pressed or released this frame.
		static readonly HashSet<string> held = new HashSet<string>(), down = new HashSet<string>(), up = new HashSet<string>();
		internal static readonly Dictionary<string, float> axes = new Dictionary<string, float>();

		public static Vector3 mousePosition { get; internal set; }
		public static Vector2 mouseScrollDelta { get; internal set; }
		/// <summary>
		/// An unknown key name gives false here, while Unity throws an ArgumentException for it.
		/// </summary>
		public static bool GetKey(string name) { return held.Contains(name); }
		public static bool GetKey(KeyCode key) { return held.Contains(Name(key)); }
		public static bool GetKeyDown(string name) { return down.Contains(name); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(Name(key)); }
		public static bool GetKeyUp(string name) { return up.Contains(name); }
		public static bool GetMouseButton(int button) { return held.Contains("mouse " + button); }
		public static bool GetMouseButtonDown(int button) { return down.Contains("mouse " + button); }
		public static bool GetMouseButtonUp(int button) { return up.Contains("mouse " + button); }
		/// <summary>
		/// An axis that was never set gives 0 here, while Unity throws for an axis that is not set
		/// up in its input manager.
		/// </summary>
		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out float v) ? v : 0f; }

		// KeyCode.LeftShift -> "left shift", KeyCode.LeftArrow -> "left".
		internal static string Name(KeyCode key) { return Regex.Replace(key.ToString(), "(?<=.)([A-Z])", " $1").ToLowerInvariant().Replace(" arrow", ""); }
		internal static void Set(string name, bool on)
		{
			if (on ? held.Add(name) : held.Remove(name)) (on ? down : up).Add(name);
		}
		internal static void EndFrame()
		{
			down.Clear(); up.Clear();
			axes.Remove("Mouse X"); axes.Remove("Mouse Y");
			mouseScrollDelta = Vector2.zero;
		}
		internal static void Clear()
		{
			EndFrame(); held.Clear(); axes.Clear();
			mousePosition = Vector3.zero;
		}
	}

	public enum KeyCode
	{
		Escape = 27, Space = 32, RightArrow = 275, LeftArrow = 276,
		RightShift = 303, LeftShift = 304, RightAlt = 307, LeftAlt = 308,
	}
}
