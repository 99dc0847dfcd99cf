using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// The death overlay: shows why the player died, counts down, then revives the player.
/// </summary>
public class DeathCountDown : MonoBehaviour
{
	public Text Title;
	public Text Message;
	public Text Count;

	public void Begin(string title, string message, float seconds)
	{
		Title.text = title;
		Message.text = message;
		StopAllCoroutines();
		StartCoroutine(CountDown(seconds));
	}

	IEnumerator CountDown(float seconds)
	{
		// 10 shows 10, 9, ... 1, a second each.
		for (int i = Mathf.CeilToInt(seconds); i > 0; i--)
		{
			Count.text = i.ToString();
			yield return new WaitForSeconds(1f);
		}
		LocalPlayer.Instance.GotoStartingPosition();
		gameObject.SetActive(false);
	}
}
