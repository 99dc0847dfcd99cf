using UnityEngine;

namespace Solbezo
{
	/// <summary>
	/// An object the grab module can pick up with the gaze.
	/// </summary>
	public class GrabbableObject : MonoBehaviour
	{
	}
}
