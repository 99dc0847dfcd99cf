/*
 * Runs the local player's heads-up display: a health bar, damage and death overlays, a full-screen
 * box that fades from and to TransitionColor, and win or lose dialogs spawned around the player.
 * Each fade Vector2 holds duration in x and elapsed time in y. Update advances a fade while its
 * flag is set. OnEnable starts a fade-in on every enable, and Start first makes the box opaque and
 * visible.
 */
using UnityEngine;
using UnityEngine.UI;

// Handle player HUD
public class PlayerHUD : MonoBehaviour {

	public Camera AimCamera;

	public Transform PowerUpPivot;

	public Color TransitionColor = new Color(0, 0, 0, 1);
	public Vector2 FadeInTime = new Vector2(3, 0);
	public Vector2 FadeOutTime = new Vector2(1, 0);

	public Image HPChart;

	public GameObject GameOverBox;
	public GameObject GameOverDialog;
	public GameObject WinBox;
	public GameObject WinDialog;

	[Header("HUD Overlays")]
	public Image DamageOverlay;
	public Image DeathOverlay;
	public GameObject TransitionBox;
	public bool isFadeIn;
	public bool isFadeOut;

	GameObject endGameBox;

	// Update health chart
	public void UpdateHP(Vector2 HP) {
		// HP is (current, max); clamping means 12 of 10 fills fully and a negative value shows
		// empty.
		HPChart.fillAmount = Mathf.Clamp01(HP.x / HP.y);
	}

	// an effect that occurs when the player takes damage
	public void DamageEffect() {
		DamageOverlay.gameObject.SetActive(true);
		DamageOverlay.GetComponent<Animator>().SetTrigger("Damage");
	}

	// show death overlay - unhides the mask renderer
	public void UnhideDeathOverlay() {
		DeathOverlay.gameObject.SetActive(true);
	}

	// hide death overlay
	public void HideDeathOverlay() {
		DeathOverlay.gameObject.SetActive(false);
	}

	void Start() {
		isFadeOut = false;
		FadeInTime.y = 0;
		FadeOutTime.y = 0;

		TransitionBox.GetComponent<Renderer>().material.color = TransitionColor;
		TransitionBox.SetActive(true);
	}

	void OnEnable() {
		isFadeIn = true;
	}

	void Update() {
		if(isFadeIn) {
			FadeIn();
		}

		if(isFadeOut)
		{
			FadeOut();
		}
	}

	/// <summary>
	/// Alpha falls from 1 to 0; with x = 3, alpha is 0.5 after 1.5 s. Once elapsed passes x, the
	/// box is hidden.
	/// </summary>
	void FadeIn() {
		TransitionBox.GetComponent<Renderer>().material.color = new Color(TransitionColor.r, TransitionColor.g, TransitionColor.b, 1 - FadeInTime.y / FadeInTime.x);
		FadeInTime.y += Time.unscaledDeltaTime;

		if (FadeInTime.y > FadeInTime.x) {
			FadeInTime.y = 0;
			isFadeIn = false;
			TransitionBox.SetActive(false);
		}
	}

	/// <summary>
	/// Alpha rises from 0 to 1 and the box stays shown afterward; nothing in this class sets
	/// isFadeOut true.
	/// </summary>
	void FadeOut() {
		if(!TransitionBox.activeSelf) {
			TransitionBox.GetComponent<Renderer>().material.color = new Color(TransitionColor.r, TransitionColor.g, TransitionColor.b, (FadeOutTime.y / FadeOutTime.x));
			TransitionBox.SetActive(true);
		}

		TransitionBox.GetComponent<Renderer>().material.color = new Color(TransitionColor.r, TransitionColor.g, TransitionColor.b, (FadeOutTime.y / FadeOutTime.x));
		FadeOutTime.y += Time.unscaledDeltaTime;

		if (FadeOutTime.y > FadeOutTime.x) {
			FadeOutTime.y = 0;
			isFadeOut = false;
		}
	}

	public void ShowEndGameDialog(bool win) {
		endGameBox = Instantiate(win ? WinBox : GameOverBox, LocalPlayer.Instance.Head.position, LocalPlayer.Instance.Head.rotation) as GameObject;

		Vector3 headForward = LocalPlayer.Instance.Head.forward;
		// Flattening forward keeps the dialogs upright whatever the head pitch.
		Quaternion dialogRotation = Quaternion.LookRotation(new Vector3(headForward.x, 0, headForward.z));

		GameObject dialogPrefab = win ? WinDialog : GameOverDialog;

		// Four copies 90 degrees apart ring the player; all parent to endGameBox, so
		// HideEndGameDialog removes them together.
		for (int i = 0; i < 4; i++) {
			var dialog = Instantiate(dialogPrefab, LocalPlayer.Instance.transform.position, dialogRotation) as GameObject;
			dialog.transform.SetParent(endGameBox.transform);

			dialogRotation *= Quaternion.AngleAxis(90, Vector3.up);
		}
	}

	public void HideEndGameDialog() {
		Destroy(endGameBox);
	}

}
