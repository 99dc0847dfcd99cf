// Stand-in for Unity's procedural examples Perlin and FractalNoise: 3-D gradient noise and a hybrid multifractal over it.
using System;

public class Perlin
{
	static readonly int[] perm = new int[512];

	// A fixed permutation of 0..255 from a seeded generator, repeated once to skip wrapping.
	static Perlin()
	{
		var p = new int[256];
		for (int i = 0; i < 256; i++) p[i] = i;
		var rnd = new Random(1);
		for (int i = 255; i > 0; i--) { int j = rnd.Next(i + 1); (p[i], p[j]) = (p[j], p[i]); }
		for (int i = 0; i < 512; i++) perm[i] = p[i & 255];
	}

	// Gradient noise in about -1..1, 0 at every lattice point.
	public float Noise(float x, float y, float z)
	{
		int X = (int)Math.Floor(x), Y = (int)Math.Floor(y), Z = (int)Math.Floor(z);
		x -= X; y -= Y; z -= Z;
		X &= 255; Y &= 255; Z &= 255;
		float u = Fade(x), v = Fade(y), w = Fade(z);
		int A = perm[X] + Y, AA = perm[A] + Z, AB = perm[A + 1] + Z;
		int B = perm[X + 1] + Y, BA = perm[B] + Z, BB = perm[B + 1] + Z;
		return Lerp(w,
			Lerp(v, Lerp(u, Grad(perm[AA], x, y, z), Grad(perm[BA], x - 1, y, z)),
				Lerp(u, Grad(perm[AB], x, y - 1, z), Grad(perm[BB], x - 1, y - 1, z))),
			Lerp(v, Lerp(u, Grad(perm[AA + 1], x, y, z - 1), Grad(perm[BA + 1], x - 1, y, z - 1)),
				Lerp(u, Grad(perm[AB + 1], x, y - 1, z - 1), Grad(perm[BB + 1], x - 1, y - 1, z - 1))));
	}

	static float Fade(float t) { return t * t * t * (t * (t * 6 - 15) + 10); }
	static float Lerp(float t, float a, float b) { return a + t * (b - a); }

	// One of twelve cube-edge gradients, picked by the hash, dotted with the offset.
	static float Grad(int hash, float x, float y, float z)
	{
		int h = hash & 15;
		float u = h < 8 ? x : y, v = h < 4 ? y : h == 12 || h == 14 ? x : z;
		return ((h & 1) == 0 ? u : -u) + ((h & 2) == 0 ? v : -v);
	}
}

public class FractalNoise
{
	readonly Perlin noise = new Perlin();
	readonly float lacunarity, octaves;
	readonly float[] exponents;

	// h: how fast higher octaves fade; lacunarity: frequency step per octave; octaves may be fractional.
	public FractalNoise(float inH, float inLacunarity, float inOctaves)
	{
		lacunarity = inLacunarity;
		octaves = inOctaves;
		exponents = new float[(int)octaves + 1];
		float frequency = 1f;
		for (int i = 0; i < exponents.Length; i++) { exponents[i] = (float)Math.Pow(frequency, -inH); frequency *= lacunarity; }
	}

	// Musgrave's hybrid multifractal: each octave weighted by the running signal, over a z = 0 plane of the noise.
	public float HybridMultifractal(float x, float y, float offset)
	{
		float result = (noise.Noise(x, y, 0f) + offset) * exponents[0];
		float weight = result;
		x *= lacunarity; y *= lacunarity;
		int i = 1;
		for (; weight > 0.001f && i < (int)octaves; i++)
		{
			if (weight > 1f) weight = 1f;
			float signal = (noise.Noise(x, y, 0f) + offset) * exponents[i];
			result += weight * signal;
			weight *= signal;
			x *= lacunarity; y *= lacunarity;
		}
		float remainder = octaves - (int)octaves;
		if (remainder != 0f) result += remainder * noise.Noise(x, y, 0f) * exponents[i];
		return result;
	}
}
