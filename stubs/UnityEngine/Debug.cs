// Stand-in for the Unity engine: Debug (to the console and Application.logMessageReceived).
using System;

namespace UnityEngine
{
	public static class Debug
	{
		public static void Log(object message) { Write(message, LogType.Log); }
		public static void LogError(object message) { Write(message, LogType.Error); }
		public static void LogWarningFormat(string format, params object[] args) { Write(string.Format(format, args), LogType.Warning); }

		static void Write(object message, LogType type) { Write(message == null ? "Null" : message.ToString(), Environment.StackTrace, type); }
		internal static void Write(string message, string stackTrace, LogType type)
		{
			(type == LogType.Log ? Console.Out : Console.Error).WriteLine(message);
			Application.Raise(message, stackTrace, type);
		}
	}
}
