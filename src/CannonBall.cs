/*
 * Spawns a puff where the ball starts and an impact effect at the first contact of each collision.
 * It calls SuicideBehavior.Suicide once, after all rigidbody constraints are released.
 */
using UnityEngine;

public class CannonBall : MonoBehaviour {
		public ParticleSystem FX;
		public ParticleSystem Puff;
		public AudioSource IceCubeAudio;
		private Rigidbody body;
		private SuicideBehavior suicide;

		void Start () {
			IceCubeAudio = GameObject.FindWithTag("IceCube_AudioSource").GetComponent<AudioSource>();

				body = GetComponent<Rigidbody> ();
				suicide = GetComponent<SuicideBehavior> ();
				Instantiate (Puff, transform.position, Quaternion.identity);
		}

		void Update () {
				if (body.constraints == RigidbodyConstraints.None && suicide != null) {
						suicide.Suicide ();
						// Clearing the reference keeps the Suicide call from repeating on later
						// frames.
						suicide = null;
				}
		}

		void OnCollisionEnter (Collision other) {
				Instantiate (FX, other.contacts [0].point, Quaternion.identity);
		}
}
