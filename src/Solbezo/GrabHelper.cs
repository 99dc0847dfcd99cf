using UnityEngine;

namespace Solbezo
{
	/// <summary>
	/// The effect the grab module spawns for the length of a grab.
	/// </summary>
	public abstract class GrabHelper : MonoBehaviour
	{
		public virtual void Start()
		{
		}

		/// <summary>
		/// Called each frame of the grab with the grabbed object's position, the point it is carried
		/// towards and the camera's position.
		/// </summary>
		public abstract void SetGrabPositions(Vector3 position, Vector3 targetPosition, Vector3 cameraPosition);
	}
}
