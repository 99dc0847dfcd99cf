// Stand-in for the Unity engine: Mathf and Random.
using System;

namespace UnityEngine
{
	public static class Mathf
	{
		public const float Rad2Deg = 180f / (float)Math.PI;
		// Unity rounds halves to even: Round(2.5) is 2.
		public static float Round(float f) => (float)Math.Round(f, MidpointRounding.ToEven);
		public static int RoundToInt(float f) => (int)Math.Round(f, MidpointRounding.ToEven);
		public static float Floor(float f) => (float)Math.Floor(f);
		public static int FloorToInt(float f) => (int)Math.Floor(f);
		public static int CeilToInt(float f) => (int)Math.Ceiling(f);
		public static float Pow(float f, float p) => (float)Math.Pow(f, p);
		public static float Atan2(float y, float x) => (float)Math.Atan2(y, x);
		public static float Clamp(float v, float min, float max) => v < min ? min : v > max ? max : v;
		public static float Clamp01(float v) => Clamp(v, 0f, 1f);
		public static float Min(float a, float b) => a < b ? a : b;
		public static float Lerp(float a, float b, float t) => a + (b - a) * Clamp01(t);
		public static float SmoothStep(float from, float to, float t)
		{
			t = Clamp01(t);
			t = -2f * t * t * t + 3f * t * t;
			return to * t + from * (1f - t);
		}

		// 2-D gradient noise (Perlin's), scaled into 0..1; 0.5 at whole-number points.
		static readonly byte[] perm = MakePerm();
		static byte[] MakePerm()
		{
			var p = new byte[512];
			var r = new System.Random(1024);
			for (int i = 0; i < 256; i++) p[i] = (byte)i;
			for (int i = 255; i > 0; i--) { int j = r.Next(i + 1); (p[i], p[j]) = (p[j], p[i]); }
			Array.Copy(p, 0, p, 256, 256);
			return p;
		}
		static float Grad(int h, float x, float y) => ((h & 1) == 0 ? x : -x) + ((h & 2) == 0 ? y : -y);
		static float Fade(float t) => t * t * t * (t * (t * 6f - 15f) + 10f);
		public static float PerlinNoise(float x, float y)
		{
			float fx = Floor(x), fy = Floor(y);
			int X = (int)fx & 255, Y = (int)fy & 255;
			x -= fx; y -= fy;
			float u = Fade(x), v = Fade(y);
			int a = perm[X] + Y, b = perm[X + 1] + Y;
			float l0 = Grad(perm[a], x, y) + u * (Grad(perm[b], x - 1f, y) - Grad(perm[a], x, y));
			float l1 = Grad(perm[a + 1], x, y - 1f) + u * (Grad(perm[b + 1], x - 1f, y - 1f) - Grad(perm[a + 1], x, y - 1f));
			return Clamp01(0.5f + 0.5f * (l0 + v * (l1 - l0)));
		}
	}

	public static class Random
	{
		/// <summary>
		/// The numbers come from System.Random, so a seed given to InitState yields a different
		/// sequence than the same seed gives in Unity.
		/// </summary>
		static System.Random rng = new System.Random();
		// Seeds the generator so that a run repeats.
		public static void InitState(int seed) { rng = new System.Random(seed); }
		// 0..1, both ends included.
		public static float value => rng.Next(16777217) / 16777216f;
		// Both ends included.
		public static float Range(float min, float max) => min + (max - min) * value;
		// max excluded (min when max <= min).
		public static int Range(int min, int max) => max > min ? rng.Next(min, max) : min;
	}
}
