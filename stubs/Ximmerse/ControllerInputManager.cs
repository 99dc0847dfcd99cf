// Stand-in for the Ximmerse VR controller input (Ximmerse.InputSystem): buttons stay up until the host presses them.
using System.Collections.Generic;

namespace Ximmerse.InputSystem
{
	public enum ControllerType { Controller }

	public static class ControllerInputManager
	{
		static readonly HashSet<(ControllerType, uint)> down = new HashSet<(ControllerType, uint)>();

		static ControllerInputManager() { UnityEngine.Engine.Resetting += down.Clear; }

		public static bool GetButton(ControllerType type, uint button) { return down.Contains((type, button)); }

		// Host side: holds a controller button down or lets it go.
		public static void SetButton(ControllerType type, uint button, bool isDown)
		{
			if (isDown) down.Add((type, button)); else down.Remove((type, button));
		}
	}
}
