// Stand-in for the Unity engine: particle systems (particles are kept as emitted; no simulation).
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public struct Particle
		{
			public Vector3 position;
			public float size;
		}

		public float startSize = 1f;
		bool playing;
		Particle[] particles = new Particle[0];

		public bool isPlaying { get { return playing; } }

		public void Play() { playing = true; }
		public void Stop() { playing = false; }

		/// <summary>
		/// Unlike Unity, no maxParticles cap and no shape: every particle is kept, at the
		/// transform's position.
		/// </summary>
		public void Emit(int count)
		{
			Particle[] p = new Particle[particles.Length + count];
			particles.CopyTo(p, 0);
			for (int i = particles.Length; i < p.Length; i++) p[i] = new Particle { position = transform.position, size = startSize };
			particles = p;
		}

		public int GetParticles(Particle[] particles)
		{
			int n = System.Math.Min(particles.Length, this.particles.Length);
			System.Array.Copy(this.particles, particles, n);
			return n;
		}

		public void SetParticles(Particle[] particles, int size)
		{
			Particle[] p = new Particle[size];
			System.Array.Copy(particles, p, size);
			this.particles = p;
		}
	}
}
