using UnityEngine;

namespace Solbezo
{
	/// <summary>
	/// While the touch is held, grabs the GrabbableObject under the gaze and carries it along the
	/// gaze at the distance it was grabbed; releasing the touch, or the object being destroyed, lets go.
	/// </summary>
	public class GrabModule : MonoBehaviour
	{
		/// <summary>
		/// The scene's grab module.
		/// </summary>
		public static GrabModule Grab { get; private set; }

		public GrabHelper HelperPrefab;
		const float CarrySpeed = 10f;

		public GameObject GrabbedObject { get; private set; }

		GrabHelper helper;
		float grabDistance;

		void Awake()
		{
			Grab = this;
		}

		void Update()
		{
			Ray ray = new Ray(transform.position, transform.forward);
			RaycastHit hit;
			bool touching = InputManager.ControllerState.IsTouching;
			if (!touching || GrabbedObject == null)
				EndGrab();
			if (touching && GrabbedObject == null && Physics.Raycast(ray, out hit))
			{
				GrabbableObject grabbable = hit.collider.GetComponentInParent<GrabbableObject>();
				if (grabbable != null)
				{
					GrabbedObject = grabbable.gameObject;
					grabDistance = hit.distance;
					helper = Instantiate(HelperPrefab);
				}
			}
			if (GrabbedObject == null)
				return;

			Vector3 target = ray.GetPoint(grabDistance);
			Transform grabbed = GrabbedObject.transform;
			grabbed.position = Vector3.Lerp(grabbed.position, target, CarrySpeed * Time.deltaTime);
			helper.SetGrabPositions(grabbed.position, target, transform.position);
		}

		/// <summary>
		/// Lets go of the grabbed object and destroys the helper.
		/// </summary>
		public void EndGrab()
		{
			if (helper != null)
				Destroy(helper.gameObject);
			helper = null;
			GrabbedObject = null;
		}
	}
}
