using UnityEngine;

namespace Solbezo
{
	/// <summary>
	/// The gaze ray and where it rests on the stared object.
	/// </summary>
	public class StareEventData
	{
		public Ray ray;
		public float hitDistance;
		public Vector3 worldPosition;
	}
}
