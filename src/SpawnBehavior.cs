using UnityEngine;
using System.Collections;

public class SpawnBehavior : MonoBehaviour {

	/// <summary>
	/// Seconds between Spawn() and the FX appearing.
	/// </summary>
	public float CountDown; // How long it delays spawn
	public bool StartActive; // Spawn at beginning of game

	public GameObject FX; // The actual blocks
	public Transform FXCenter; // The center of the blocks to spawn

	public void Start() {
		if (StartActive) Spawn();
	}

	// Spawn block on condition
	public void Spawn() {
		if (FX != null) {
			StartCoroutine(DelayedSpawn());
		}
	}

	IEnumerator DelayedSpawn() {
		yield return new WaitForSeconds(CountDown);

		Instantiate(FX, FXCenter.position, FXCenter.rotation);
	}
}
