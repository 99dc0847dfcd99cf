// Stand-in for the Unity engine: the attributes the scripts carry.
using System;

namespace UnityEngine
{
	public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	public class RangeAttribute : Attribute { public RangeAttribute(float min, float max) { } }
	public class HideInInspector : Attribute { }
	public class ContextMenu : Attribute { public ContextMenu(string itemName) { } }
	// GameObject.AddComponent adds the required component first when it is missing.
	public class RequireComponent : Attribute
	{
		internal readonly Type type;
		public RequireComponent(Type requiredComponent) { type = requiredComponent; }
	}
}
