// Stand-in for the Unity engine: Resources (the host's prefabs) and ScriptableObject.
using System;

namespace UnityEngine
{
	public static class Resources
	{
		public static Object Load(string path) { return Engine.prefabs.TryGetValue(path, out GameObject g) ? g : null; }
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)Activator.CreateInstance(typeof(T)); }
	}
}
