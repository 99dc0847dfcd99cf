// Stand-in for the Unity engine: Application, SceneManager, Screen and Cursor.
using System;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static class Application
	{
		public static void LoadLevel(int index) { SceneManager.LoadScene(index); }
		public static void LoadLevel(string name) { SceneManager.LoadScene(name); }
		public static int loadedLevel { get { return SceneManager.active.buildIndex; } }
		public static string loadedLevelName { get { return SceneManager.active.name; } }
		public static void OpenURL(string url) { Engine.OpenedURLs.Add(url); }
		public static void Quit() { Engine.QuitRequested = true; }

		public delegate void LogCallback(string condition, string stackTrace, LogType type);
		public static event LogCallback logMessageReceived;
		internal static void Raise(string message, string stackTrace, LogType type) { logMessageReceived?.Invoke(message, stackTrace, type); }
		internal static void ClearLog() { logMessageReceived = null; }
	}

	public enum LogType { Error = 0, Warning = 2, Log = 3, Exception = 4 }

	public class AsyncOperation : YieldInstruction { }

	public static class Screen
	{
		public static ScreenOrientation orientation { get; set; }
	}

	public enum ScreenOrientation { Portrait = 1, LandscapeLeft = 3, AutoRotation = 5 }

	public static class Cursor
	{
		public static CursorLockMode lockState { get; set; }
	}

	public enum CursorLockMode { None, Locked }
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name { get; internal set; }
		public int buildIndex { get; internal set; }
	}

	// No scene files: loading records the active scene (names by build index from Engine.BuildScenes).
	public static class SceneManager
	{
		internal static Scene active;
		public static Scene GetActiveScene() { return active; }
		public static void LoadScene(string sceneName) { Load(sceneName, Array.IndexOf(Engine.BuildScenes, sceneName)); }
		public static void LoadScene(int sceneBuildIndex) { Load(sceneBuildIndex < Engine.BuildScenes.Length ? Engine.BuildScenes[sceneBuildIndex] : "", sceneBuildIndex); }
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) { LoadScene(sceneBuildIndex); return new AsyncOperation(); }
		/// <summary>
		/// Loading only swaps the recorded scene and no objects change. GetActiveScene reports the
		/// new scene at once, not on the next frame as in Unity, and an unknown name still becomes
		/// active with index -1.
		/// </summary>
		static void Load(string name, int index)
		{
			active = new Scene { name = name, buildIndex = index };
			Time.levelStart = Time.now;
		}
	}
}
