/*
 * Breaks a bottle in one go. A hit comes from the K key, from tipping more than about 60 degrees
 * off upright (dot below 0.5), or from touching the GroundTrigger object. OnHit swaps the material
 * and plays a randomly pitched clink. The explode coroutine then waits ExplodeInSecond, shatters,
 * shrinks the object and destroys it 0.6 seconds later.
 */
using UnityEngine;
using System.Collections;

public class BottleBehavior : MonoBehaviour {


	public bool isHit = false;
	public Material OffMaterial;
	public ParticleSystem Shatter;
	public float ExplodeInSecond;
	public AudioSource IceCubeShatter;
	public AudioSource IceCubeAudio;
	
	void Awake()
	{
		IceCubeShatter = GameObject.FindWithTag("IceCubeShatter_AudioSource").GetComponent<AudioSource>();
		IceCubeAudio   = GameObject.FindWithTag("IceCube_AudioSource"       ).GetComponent<AudioSource>();
	}
	
	void Update()
	{
		if (Input.GetKeyDown("k") && !isHit) {
			OnHit();
		}

		if (!isHit && Vector3.Dot(transform.up, Vector3.up) < 0.5f) {
			OnHit();
		}
	}

	void OnTriggerEnter(Collider other) {
		if (other.name == "GroundTrigger")
			OnHit();
	} 

	public void OnHit() {
		// The three hit sources can fire together, so this guard keeps the coroutine to a single
		// run.
		if (isHit) return;

		isHit = true;
		Debug.Log("Hit "+name);
		GetComponent<Renderer>().material = OffMaterial;

		IceCubeAudio.pitch = Random.Range(0.5f, 1.1f);
		IceCubeAudio.Play();
		StartCoroutine(explode());
	}
	
	IEnumerator explode() {
		yield return new WaitForSeconds(ExplodeInSecond);
		Shatter.Play();

		// The shatter source is shared, so it is not restarted while another bottle's shatter is
		// still playing.
		if (!IceCubeShatter.isPlaying)
			IceCubeShatter.Play();
		

		transform.localScale = new Vector3(0.01f, 0.01f, 0.01f);
		yield return new WaitForSeconds(.6f);
		Destroy(gameObject);
	}

}
