// Stand-in for the Unity engine: Time.
namespace UnityEngine
{
	public static class Time
	{
		internal static double now, levelStart;
		public static float deltaTime { get; internal set; }
		public static float unscaledDeltaTime { get; internal set; }
		public static float time { get { return (float)now; } }
		public static float timeSinceLevelLoad { get { return (float)(now - levelStart); } }
	}
}
