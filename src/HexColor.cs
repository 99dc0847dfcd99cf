/*
 * Converts Unity Colors to and from hex strings: parsing goes through ColorUtility, while
 * formatting builds two hex digits per channel, RGB or RGBA.
 */
using UnityEngine;

public static class HexColor {

	public static Color HexToColor(string hexColor)
	{
		Color colorOut;
		ColorUtility.TryParseHtmlString(hexColor, out colorOut);
		Debug.Log(colorOut);
		return colorOut;
	}

	public static string ColorToHex8(Color color)
	{
		string hex = "#";
		float r = color.r*255;
		float g = color.g*255;
		float b = color.b*255;
		float a = color.a*255;
		// High digit is floor(v/16), low digit round(v%16): 200 gives 12 and 8, "C8"; 127.5 gives
		// 7 and round(15.5)=16.
		string r_h = GetHex(Mathf.Floor(r/16)) + GetHex(Mathf.Round(r%16));
		string g_h = GetHex(Mathf.Floor(g/16)) + GetHex(Mathf.Round(g%16));
		string b_h = GetHex(Mathf.Floor(b/16)) + GetHex(Mathf.Round(b%16));
		string a_h = GetHex(Mathf.Floor(a/16)) + GetHex(Mathf.Round(a%16));
		hex += r_h + g_h + b_h + a_h;
		return hex;
	}

	public static string ColorToHex(Color color)
	{
		string hex = "#";
		float r = color.r*255;
		float g = color.g*255;
		float b = color.b*255;
		string r_h = GetHex(Mathf.Floor(r/16)) + GetHex(Mathf.Round(r%16));
		string g_h = GetHex(Mathf.Floor(g/16)) + GetHex(Mathf.Round(g%16));
		string b_h = GetHex(Mathf.Floor(b/16)) + GetHex(Mathf.Round(b%16));
		hex += r_h + g_h + b_h;
		return hex;
	}

	static string GetHex(float index)
	{
		// The 17th character maps a low digit rounded up to 16, so 127.5 yields "7F".
		string hex_map = "0123456789ABCDEFF";
		return hex_map[(int)index].ToString();
	}
}
