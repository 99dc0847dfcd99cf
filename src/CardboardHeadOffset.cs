/*
 * Each frame turns the local roll angle into Factor, the negated signed angle divided by 180, and
 * then adds the Horizontal input axis.
 */
using UnityEngine;

public class CardboardHeadOffset : MonoBehaviour {

	public float Factor;
	
	// Update is called once per frame
	void Update () {
	   // Angles above 180 wrap to negative values; for example, 270 becomes -90, which gives a
	   // Factor of 0.5.
	   Factor = transform.localRotation.eulerAngles.z > 180.0f ? transform.localRotation.eulerAngles.z - 360.0f : transform.localRotation.eulerAngles.z;
       Factor /= 180.0f;
       Factor = -Factor;

       Factor += Input.GetAxis("Horizontal");
	}
}
