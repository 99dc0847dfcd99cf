/*
 * On a left click, casts the mouse ray onto a vertical plane through the target that faces the
 * camera. The target is then cut at the node nearest the hit point.
 */
using UnityEngine;

public class ModelCutTest : MonoBehaviour {

	public ModelCut target;

	public void ResetLevel () {
		Application.LoadLevel ( Application.loadedLevel );
	}

	void LateUpdate () {
		Camera cam = Camera.main;
		if (target && cam && Input.GetMouseButtonDown(0)) {
			Vector3 normal = - cam.transform.forward;
			// Zeroing y keeps the plane upright even when the camera looks up or down.
			normal.y = 0f;
			Plane plane = new Plane(normal, target.transform.position);
			Ray ray = cam.ScreenPointToRay(Input.mousePosition);

			float enter = 0f;
			if (plane.Raycast (ray, out enter)) {
				target.Cut (ray.GetPoint(enter));
			}

		}
	}
}
