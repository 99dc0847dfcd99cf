// Stand-in for the Unity engine: PlayerPrefs, kept in memory.
using System.Collections.Generic;

namespace UnityEngine
{
	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, object> prefs = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue = 0) { return prefs.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static string GetString(string key, string defaultValue = "") { return prefs.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static bool HasKey(string key) { return prefs.ContainsKey(key); }
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static void SetString(string key, string value) { prefs[key] = value; }
		public static void DeleteKey(string key) { prefs.Remove(key); }
		/// <summary>
		/// This does nothing and nothing reaches disk, unlike Unity's Save.
		/// </summary>
		public static void Save() { }
	}
}
