using UnityEngine;

public class JunkProjectile : MonoBehaviour {

    public Vector2 PitchSpeed;

	// Use this for initialization
	void Start () 
    {
        // Each projectile starts with a random impulse between PitchSpeed.x and PitchSpeed.y along
        // its forward axis.
        var _pitch = Random.Range(PitchSpeed.x, PitchSpeed.y);
        GetComponent<Rigidbody>().AddForce(transform.forward * _pitch, ForceMode.Impulse);
    }
}
