/*
 * Button handlers: ready loads World if a HasPlayed preference exists, else Tutorial; the other
 * opens a web page.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class IllustrationDirector : MonoBehaviour {

	public void OnReady() {
		if (PlayerPrefs.HasKey("HasPlayed")) {
			Application.LoadLevel("World");
		} else {
			Application.LoadLevel("Tutorial");
		}
	}

	public void OnGetItNow() {
		Application.OpenURL("http://www.vr-arcade.example/shop");
	}
}
