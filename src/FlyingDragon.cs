using UnityEngine;

public class FlyingDragon : MonoBehaviour {

	public CardboardHeadOffset HeadOffset;

	public float Magnitude;
	public Vector2 Boundary;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {

		// stop bump
		if (transform.position.x <= Boundary.x) {
			transform.position = new Vector3(Boundary.x, transform.position.y, transform.position.z);
		}

		if (transform.position.x >= Boundary.y) {
			transform.position = new Vector3(Boundary.y, transform.position.y, transform.position.z);
		}

		// Moves sideways with the head offset factor; the clamp above runs before the move, so x
		// may briefly pass Boundary by one step.
		transform.Translate(HeadOffset.Factor * Magnitude, 0, 0);

	}
}
