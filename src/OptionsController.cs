/*
 * Sets the VR render scale from the quality slider whenever it changes; a slider value of 0.5
 * gives 0.625.
 */
using UnityEngine;

public class OptionsController : MonoBehaviour {

	public UnityEngine.UI.Slider quality;

	void Start () {
		quality.onValueChanged.AddListener(delegate{ OnChangeDisplayQuality();});
	}

	void OnChangeDisplayQuality()
	{
		//The scale from 25% to 100%.
		float scale = 0.25f + quality.value * 0.75f;
		UnityEngine.VR.VRSettings.renderScale = scale;
	}
}
