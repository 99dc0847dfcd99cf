using UnityEngine;
using System.Collections;

/// <summary>
/// Fades the player out and loads SceneName; the next scene's PlayerPlacer reads TeleportedFrom.
/// </summary>
public class SceneTeleporter : MonoBehaviour
{
	public string SceneName;
	public PlayerTransition Transition;

	public void OnTriggerEnter(Collider other)
	{
		if (other.name.Equals("VRPlayer"))
			Teleport();
	}

	public void Teleport()
	{
		PlayerPrefs.SetString("TeleportedFrom", Application.loadedLevelName);
		Transition.isFadeOut = true;
		StartCoroutine(LoadAfterFade());
	}

	IEnumerator LoadAfterFade()
	{
		yield return new WaitForSeconds(Transition.FadeOutTime.x);
		Application.LoadLevel(SceneName);
	}
}
