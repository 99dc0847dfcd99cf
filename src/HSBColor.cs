/*
 * Converts colours between RGB and hue, saturation and brightness with alpha. ToColor picks one of
 * six hue sectors and mixes the channels from the fraction within that sector, and FromColor
 * reverses this from the largest channel and its spread over the smallest.
 */
using UnityEngine;

/// <summary>
/// A colour as hue, saturation, brightness and alpha, each in 0..1.
/// </summary>
public struct HSBColor {
	public float h;
	public float s;
	public float b;
	public float a;

	public HSBColor(float h, float s, float b) {
		this.h = h;
		this.s = s;
		this.b = b;
		this.a = 1f;
	}

	public Color ToColor() {
		return ToColor(this);
	}

	public static Color ToColor(HSBColor hsb) {
		// Hue 1 wraps to 0 (red).
		float h6 = hsb.h * 6f % 6f;
		int i = (int)h6;
		float f = h6 - i, v = hsb.b;
		// Example: h 0.5, s 1 and b 1 give sector 3 with f 0, so p is 0 and q is 1, which returns
		// cyan (0, 1, 1).
		float p = v * (1f - hsb.s), q = v * (1f - hsb.s * f), t = v * (1f - hsb.s * (1f - f));
		switch (i) {
			case 0: return new Color(v, t, p, hsb.a);
			case 1: return new Color(q, v, p, hsb.a);
			case 2: return new Color(p, v, t, hsb.a);
			case 3: return new Color(p, q, v, hsb.a);
			case 4: return new Color(t, p, v, hsb.a);
			default: return new Color(v, p, q, hsb.a);
		}
	}

	public static HSBColor FromColor(Color c) {
		float max = System.Math.Max(c.r, System.Math.Max(c.g, c.b));
		float d = max - System.Math.Min(c.r, System.Math.Min(c.g, c.b));
		float h = 0f;
		if (d > 0f) {
			if (max == c.r)
				h = (c.g - c.b) / d;
			else if (max == c.g)
				h = 2f + (c.b - c.r) / d;
			else
				h = 4f + (c.r - c.g) / d;
			h /= 6f;
			if (h < 0f)
				h += 1f;
		}
		HSBColor hsb = new HSBColor(h, max > 0f ? d / max : 0f, max);
		hsb.a = c.a;
		return hsb;
	}
}
