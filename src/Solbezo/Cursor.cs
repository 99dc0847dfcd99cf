using UnityEngine;

namespace Solbezo
{
	/// <summary>
	/// The gaze cursor that the stare module places and fills.
	/// </summary>
	public abstract class Cursor : MonoBehaviour
	{
		public abstract void SetPositionFromStareEvent(StareEventData eventData);

		/// <summary>
		/// Progress runs from 0 to 1 over the stare duration.
		/// </summary>
		public abstract void SetStareProgress(float progress);
	}
}
