// Stand-in for the Unity engine: Object, the base of every engine object.
using System;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] string objName = "";
		[NonSerialized] internal bool destroyed;

		public virtual string name { get { return objName; } set { objName = value; } }

		internal static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }
		public static implicit operator bool(Object o) { return Alive(o); }
		// Unity's comparison: a destroyed object equals null.
		public static bool operator ==(Object a, Object b)
		{
			if (ReferenceEquals(a, null)) return !Alive(b);
			if (ReferenceEquals(b, null)) return !Alive(a);
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return o is Object x ? this == x : o == null && !Alive(this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		public static void Destroy(Object obj, float t = 0f) { Engine.Destroy(obj, t); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Engine.Clone(original, null, Quaternion.identity); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Engine.Clone(original, position, rotation); }
	}
}
