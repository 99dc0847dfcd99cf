/*
 * When the player enters, submits the whole seconds since level load as the Maze score at the
 * saved difficulty.
 */
using UnityEngine;

public class MazeEndTrigger : MonoBehaviour {
	
	public void OnTriggerEnter (Collider other) {
		if (other.name != "VRPlayer") {
			return;
		}
		int difficulty = PlayerPrefs.GetInt ("MazeDifficulty", 1);
		ScoreSerializer.UpdateScore ("Maze",
			Mathf.FloorToInt(Time.timeSinceLevelLoad), difficulty);
	}
}
