// Stand-in for the Unity engine: audio sources and clips (nothing is heard; a clip plays for its length).
namespace UnityEngine
{
	public class AudioClip : Object
	{
		float seconds;

		public float length { get { return seconds; } }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream)
		{
			return new AudioClip { name = name, seconds = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float pitch = 1f;
		public bool mute;
		public bool loop;
		float left; // seconds of sound still playing, one-shots included

		public bool isPlaying { get { return left > 0f; } }

		public void Play()
		{
			if (clip != null && isActiveAndEnabled) left = loop ? float.PositiveInfinity : Duration(clip);
		}

		public void PlayOneShot(AudioClip clip, float volumeScale = 1f)
		{
			if (clip != null && isActiveAndEnabled) left = System.Math.Max(left, Duration(clip));
		}

		public void Stop() { left = 0f; }

		float Duration(AudioClip c) { return c.length / System.Math.Max(System.Math.Abs(pitch), 0.01f); }

		void Update() { left -= Time.unscaledDeltaTime; }
		void OnDisable() { left = 0f; }
	}
}
