/*
 * Game-over dialog that renders through the local player's aim camera. Reset returns the game to
 * PLAYING, and Menu disconnects the local player.
 */
using UnityEngine;

public class DialogGameOver : MonoBehaviour {

	// Use this for initialization
	void Start () 
	{
		GetComponent<Canvas>().worldCamera = LocalPlayer.Instance.AimCamera;
	}

	public void OnReset()
	{
		LevelDirector.Instance.TriggerGameStateChange (GameState.PLAYING);
	}

	public void OnMenu()
	{
		LocalPlayer.Instance.Disconnect();
	}
}
