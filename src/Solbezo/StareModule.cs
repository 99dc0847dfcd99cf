using UnityEngine;

namespace Solbezo
{
	/// <summary>
	/// Casts the gaze along its transform's forward each frame; staring at an IStareHandler for
	/// StareDuration seconds calls its OnStare once, then the stare starts again.
	/// </summary>
	public class StareModule : MonoBehaviour
	{
		public Cursor Cursor;
		public float StareDuration = 2f;

		IStareHandler target;
		float stareTime;

		void Update()
		{
			Ray ray = new Ray(transform.position, transform.forward);
			RaycastHit hit;
			IStareHandler handler = Physics.Raycast(ray, out hit) ? hit.collider.GetComponentInParent<IStareHandler>() : null;
			// Another target, or none, sets the progress back to 0.
			if (handler != target)
				stareTime = 0f;
			target = handler;
			if (handler == null)
			{
				Cursor.SetStareProgress(0f);
				return;
			}

			StareEventData eventData = new StareEventData { ray = ray, hitDistance = hit.distance, worldPosition = hit.point };
			stareTime += Time.deltaTime;
			Cursor.SetPositionFromStareEvent(eventData);
			Cursor.SetStareProgress(Mathf.Min(stareTime / StareDuration, 1f));
			if (stareTime >= StareDuration)
			{
				stareTime = 0f;
				handler.OnStare(eventData);
			}
		}
	}
}
