/*
 * Gives smooth, time-driven pseudo-random values from one lazily created FractalNoise that all
 * callers share.
 */
using UnityEngine;

public class SmoothRandom {

	private static FractalNoise s_Noise;

	public static Vector3 GetVector3(float speed) {
		var t = Time.time * 0.01f * speed;
		return new Vector3 (
			Get().HybridMultifractal(t, 15.73f, 0.58f),
			Get().HybridMultifractal(t, 63.94f, 0.58f),
			Get().HybridMultifractal(t, 00.20f, 0.58f)
		);
	}

	public static float Get(float speed) {
		var t = Time.time * 0.01f * speed;
		// Time is scaled by 0.01 a second time here, so at equal speed this value changes 100
		// times slower than GetVector3.
		return Get().HybridMultifractal(t * 0.01f, 15.7f, 0.65f);
	}

	private static FractalNoise Get() {
		if (s_Noise == null) {
			s_Noise = new FractalNoise (1.27f, 2.04f, 8.36f);
		}
		return s_Noise;
	}
}
