using UnityEngine;

public class OutOfBoundsTrigger : MonoBehaviour {

	void OnTriggerEnter(Collider other) {
		// if the collision is local player
		if (other.gameObject.name.Equals("VRPlayer")) {
			// Source -5 marks an out-of-bounds death; the huge damage makes it lethal from any HP.
			LocalPlayer.Instance.TakeDamage(-5, LocalPlayer.Instance.transform.position, 10000000);
		}
	}
}
