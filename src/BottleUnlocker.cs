/*
 * When a non-kinematic rigidbody enters this trigger, every sibling with BottleBehavior becomes
 * physics-driven by clearing isKinematic.
 */
using UnityEngine;

public class BottleUnlocker : MonoBehaviour {

		void OnTriggerEnter(Collider other) {
				Rigidbody body = other.GetComponent<Rigidbody> ();
				if (body != null && !body.isKinematic) {
						foreach (Transform child in transform.parent) {
								if (child.GetComponent<BottleBehavior> () != null)
										child.GetComponent<Rigidbody> ().isKinematic = false;
						}	
				}
		}
}
