// Stand-in for the Unity engine: cameras (perspective projection on a 1920x1080 screen).
namespace UnityEngine
{
	public class Camera : Behaviour
	{
		const float ScreenWidth = 1920f, ScreenHeight = 1080f, NearClipPlane = 0.3f;

		public float fieldOfView = 60f;

		// The first enabled camera tagged "MainCamera" in the scene.
		public static Camera main
		{
			get
			{
				foreach (GameObject go in Engine.SceneObjects)
					if (go.activeInHierarchy && go.CompareTag("MainCamera"))
					{
						Camera c = go.GetComponent<Camera>();
						if (c != null && c.enabled) return c;
					}
				return null;
			}
		}

		float TanHalfFov { get { return (float)System.Math.Tan(fieldOfView * System.Math.PI / 360.0); } }

		// x, y in 0..1 across the view, z the depth in front of the camera.
		public Vector3 WorldToViewportPoint(Vector3 position)
		{
			Transform t = transform;
			Vector3 d = position - t.position;
			float z = Vector3.Dot(d, t.forward), h = z * TanHalfFov, w = h * ScreenWidth / ScreenHeight;
			return new Vector3(0.5f + Vector3.Dot(d, t.right) / w * 0.5f, 0.5f + Vector3.Dot(d, t.up) / h * 0.5f, z);
		}

		// From the near clip plane through the screen pixel.
		public Ray ScreenPointToRay(Vector3 position)
		{
			Transform t = transform;
			float y = (position.y / ScreenHeight * 2f - 1f) * TanHalfFov, x = (position.x / ScreenWidth * 2f - 1f) * TanHalfFov * ScreenWidth / ScreenHeight;
			Vector3 d = t.right * x + t.up * y + t.forward;
			return new Ray(t.position + d * NearClipPlane, d);
		}
	}
}
