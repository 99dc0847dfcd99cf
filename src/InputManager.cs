using UnityEngine;

/// <summary>
/// The touch on the phone's screen, which the engine reports as mouse button 0.
/// </summary>
public class ControllerState {
	// True while a finger is down.
	public bool IsTouching { get { return Input.GetMouseButton(0); } }
	// True on the frame the finger goes down.
	public bool TouchDown { get { return Input.GetMouseButtonDown(0); } }
}

public static class InputManager {
	public static readonly ControllerState ControllerState = new ControllerState();
}
