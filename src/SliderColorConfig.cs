/*
 * Paints the Popup image with the slider's hue at saturation 0.9 and brightness 0.7.
 */
using UnityEngine;
using UnityEngine.UI;

public class SliderColorConfig : MonoBehaviour {
    public RectTransform Popup;

    public void UpdateColor (float hue) {
		HSBColor c = new HSBColor (hue, 0.9f, 0.7f);
        Popup.GetComponent<Image>().color = c.ToColor ();
    }
}
