using UnityEngine;

public class TargetDiscBehavior : MonoBehaviour {
	public float SpinSpeed = 1f;
	public GameObject Target;
	
	// Update is called once per frame

	void Update () {
		// SpinSpeed is degrees per second about the local up axis.
		transform.Rotate (Vector3.up, SpinSpeed * Time.deltaTime);
	}
}
