using UnityEngine;
using System.Collections;

public class LockedDoorTrigger : MonoBehaviour {

	public Animator Door;
	public Transform KeyTarget;
	public Collider DoorCollider;
	public AudioSource DoorAudio;
	public AudioClip DoorOpen;

	public void OnTriggerEnter(Collider other) {
		if (!other.name.Equals ("VRPlayer")) {
			return;
		}

		// Try to use a key.
		GameObject key = WandInventory.PlayerInventory.UseObject ("Key");
		if (key == null) {
			return; // No key? Nothing else to do!
		}

		// Animate the key into the lock.
		GameObjectInterpolator interp = key.AddComponent<GameObjectInterpolator> (); 
		interp.TargetPosition = KeyTarget.position;
		// Rotation is relative to the door's parent, so the key lines up however the door is
		// turned.
		interp.TargetRotation = (this.transform.parent.localRotation * Quaternion.Euler(90f, 180f, 0f));
		interp.TargetScale = KeyTarget.localScale;
		interp.Duration = 1.4f;
		interp.Easing = EaseMode.Both;
		interp.Rotate = true;
		interp.DestroyOnFinish = true;
		// The door opens only after the key finishes its 1.4 second move into the lock.
		interp.OnFinished = OnDoorUnlocked;
	}

	public void OnDoorUnlocked(GameObject key) {
		StartCoroutine (DoorUnlock (key));
	}

	private IEnumerator DoorUnlock(GameObject key) {
		// Play the animation to unlock the key.
		key.transform.GetChild(0).GetComponent<Animator> ().SetTrigger ("UnlockDoor");
		DoorAudio.PlayOneShot (DoorOpen);

		// Wait enough time to let the key animation finish.
		yield return new WaitForSeconds (0.7f);

		// Get rid of the key - the last use of it!
		Destroy (key);

		// Open the door!
		Door.SetTrigger ("Unlock");

		// Disable this trigger.
		DoorCollider.enabled = false;
	}
}
