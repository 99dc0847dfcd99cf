// Stand-in for the Unity engine: Color, Color32 and ColorUtility.
using System.Globalization;

namespace UnityEngine
{
	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public Color(float r, float g, float b) : this(r, g, b, 1f) { }
		public static Color white => new Color(1f, 1f, 1f, 1f);
		public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", r, g, b, a);
	}

	public struct Color32
	{
		public byte r, g, b, a;
		public Color32(byte r, byte g, byte b, byte a) { this.r = r; this.g = g; this.b = b; this.a = a; }
		public static Color32 Lerp(Color32 x, Color32 y, float t)
		{
			t = Mathf.Clamp01(t);
			return new Color32((byte)(x.r + (y.r - x.r) * t), (byte)(x.g + (y.g - x.g) * t), (byte)(x.b + (y.b - x.b) * t), (byte)(x.a + (y.a - x.a) * t));
		}
		public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
	}

	public static class ColorUtility
	{
		// "#RGB", "#RRGGBB" or "#RRGGBBAA"; anything else fails and gives (0, 0, 0, 0).
		public static bool TryParseHtmlString(string s, out Color color)
		{
			color = default;
			// Colour names such as "red" and the four-digit "#RGBA" form fail here, though Unity
			// accepts both.
			if (s == null || s.Length < 2 || s[0] != '#') return false;
			string h = s.Substring(1);
			if (h.Length == 3) h = string.Concat(h[0], h[0], h[1], h[1], h[2], h[2]);
			if (h.Length == 6) h += "FF";
			if (h.Length != 8 || !uint.TryParse(h, NumberStyles.AllowHexSpecifier, CultureInfo.InvariantCulture, out uint v)) return false;
			color = new Color32((byte)(v >> 24), (byte)(v >> 16), (byte)(v >> 8), (byte)v);
			return true;
		}
	}
}
