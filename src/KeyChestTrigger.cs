using UnityEngine;

/// <summary>
/// Opens once per level and then hands its key to the player's inventory after the key animation
/// reaches its inventory state.
/// </summary>
public class KeyChestTrigger : MonoBehaviour {
	public Animator ChestLid;
	public Animator Key;
	public float KeyScaleInInventory; // Scale of key inside inventory
	public AudioSource ChestAudio; // Where we play chest sounds
	public AudioClip ChestOpen;

	private bool chestOpening;
	/// <summary>
	/// chestOpened stops a second opening; chestOpening tells Update when to watch for the key.
	/// </summary>
	private bool chestOpened;

	public void OnTriggerEnter(Collider other) {
		if (!other.name.Equals("VRPlayer")) {
			return;
		}

		if (!chestOpened) {
			ChestLid.SetTrigger ("OpenChest");
			Key.SetTrigger ("OpenChest");
			chestOpening = true;
			chestOpened = true;
			ChestAudio.PlayOneShot (ChestOpen);
		}
	}

	public void Update(){
		if (chestOpening) {
			// Check if the key has started to move into the inventory
			if (Key.GetCurrentAnimatorStateInfo (0).IsName ("InInventory")) {
				// Cleared first so the key is added to the inventory only once, while the animator
				// stays in that state.
				chestOpening = false;

				// Move the key into the player's inventory
				Transform keyRoot = Key.transform.parent;
				keyRoot.localScale = new Vector3(5f, 5f, 5f);
				keyRoot.localPosition = new Vector3 (0f, 1.7f, 0f);
				WandInventory.PlayerInventory.AddObject (keyRoot.gameObject, KeyScaleInInventory);
			}
		}
	}
}
