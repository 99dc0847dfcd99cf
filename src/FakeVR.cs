/*
 * Simulates VR head and hand tracking with mouse and keyboard. Each frame, the keys held down pick
 * which transforms receive that frame's mouse motion. Space, Right Shift and Left Shift rotate the
 * head or a hand group; Right Alt and Left Alt move a hand group relative to the camera.
 */
using UnityEngine;

public class FakeVR : MonoBehaviour {

    public Transform[] head;
    public Transform[] rightHand;
    public Transform[] leftHand;

	public float speedFactor = 0.05f;
	public float angleFactor = 1f;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

        Camera cam = Camera.main;
		// With no main camera, this object's own axes serve as the reference for the Alt moves.
		Transform camTrans = cam ? cam.transform : transform;

		float moveX = Input.GetAxis("Mouse X");
		float moveY = Input.GetAxis("Mouse Y");
		Vector2 scrollDelta = Input.mouseScrollDelta;

		// The cursor is locked when the left button is released, and nothing here unlocks it.
		if (Input.GetMouseButtonUp(0)) {
			Cursor.lockState = CursorLockMode.Locked;
		}

		if (Input.GetKey(KeyCode.Space)) {
			foreach (Transform tr in head) {
				if (tr) {
					// Pitch turns about the transform's own left axis and is scaled by
					// angleFactor; yaw turns about world up and is not scaled, so a moveX of 2
					// yaws 2 degrees.
					tr.forward = Quaternion.AngleAxis(moveY * angleFactor, -tr.right) * Quaternion.AngleAxis(moveX, Vector3.up) * tr.forward;
				}
			}
		}

		// The keys are checked independently, so holding several applies the same mouse motion to
		// each chosen group.
		if (Input.GetKey(KeyCode.RightShift)) {
			foreach (Transform tr in rightHand) {
				if (tr) {
					tr.forward = Quaternion.AngleAxis(moveY * angleFactor, -tr.right) * Quaternion.AngleAxis(moveX, Vector3.up) * tr.forward;
				}
			}
		}

		if (Input.GetKey(KeyCode.LeftShift)) {
			foreach (Transform tr in leftHand) {
				if (tr) {
					tr.forward = Quaternion.AngleAxis(moveY * angleFactor, -tr.right) * Quaternion.AngleAxis(moveX, Vector3.up) * tr.forward;
				}
			}
		}
		
		if (Input.GetKey(KeyCode.RightAlt)) {
			foreach (Transform tr in rightHand) {
				if (tr) {
					// Mouse Y lifts along world up, mouse X slides along the camera's right axis,
					// and the scroll wheel pushes along the camera's forward axis at a fixed 0.1
					// rather than speedFactor; with the default 0.05, moveX of 1 shifts the hand
					// 0.05 units.
					tr.position += Vector3.up * moveY * speedFactor + camTrans.right * moveX * speedFactor + camTrans.forward * scrollDelta.y * 0.1f;
				}
			}
		}
		if (Input.GetKey(KeyCode.LeftAlt)) {
			foreach (Transform tr in leftHand) {
				if (tr) {
					tr.position += Vector3.up * moveY * speedFactor + camTrans.right * moveX * speedFactor + camTrans.forward * scrollDelta.y * 0.1f;
				}
			}
		}
	}
}
