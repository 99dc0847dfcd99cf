using UnityEngine;

public class TerrainMover : MonoBehaviour {

	public float Speed;
	public float SpawnPos;
	public float ResetPos;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

		transform.Translate(0, 0, Speed * Time.deltaTime);

		// Assumes Speed is negative so z decreases; passing ResetPos wraps the piece back to
		// SpawnPos.
		if (transform.position.z < ResetPos) {
			transform.position = new Vector3(transform.position.x, transform.position.y, SpawnPos);
		}

	}
}
