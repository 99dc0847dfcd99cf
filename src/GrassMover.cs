/*
 * Sways the object by tilting it each frame from its starting rotation toward a direction driven
 * by Perlin noise.
 */
using UnityEngine;

public class GrassMover : MonoBehaviour {
    public float Mag = 1f;
    public float Freq = 1f;
    public float Seed = 99f;
    public float Variant = 999f;

    Quaternion orig;
	
	// Use this for initialization
	void Start () {
        orig = transform.rotation;
        Debug.Log(orig);
	}
	
	// Update is called once per frame
	void Update () {
        // X and Z are noise of roughly 0 to 1 scaled by Mag, with Y fixed at 1, so the object
        // leans mostly toward positive X and Z.
        Vector3 rotateTo = new Vector3(
            Mathf.PerlinNoise(Time.time * Freq, Seed) * Mag,
            1f,
            Mathf.PerlinNoise(Time.time * Freq, Seed + Variant) * Mag);

        Quaternion rot = Quaternion.identity;

        rot.SetFromToRotation(Vector3.up, rotateTo);
        transform.rotation = rot * orig;

        Debug.Log(orig);
	}
}
