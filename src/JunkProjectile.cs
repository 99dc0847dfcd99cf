/*
 * Launches the object once at start with an impulse along its forward axis, its strength drawn
 * from the PitchSpeed range.
 */
using UnityEngine;

public class JunkProjectile : MonoBehaviour {

    public Vector2 PitchSpeed;

	// Use this for initialization
	void Start () 
    {
        GetComponent<Rigidbody>().AddForce(transform.forward * Random.Range(PitchSpeed.x, PitchSpeed.y), ForceMode.Impulse);
    }
}
