/*
 * Exposes play and stop calls for two assigned audio sources, fly and roar, as public
 * parameterless methods, so callers need no access to the sources themselves.
 */
using UnityEngine;

public class DragonEventController : MonoBehaviour {
	public AudioSource DragonFly_AudioSource;
	public AudioSource DragonRoar_AudioSource;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	public void PlayDragonFlySound ()
	{
		DragonFly_AudioSource.Play ();
	}

	public void StopDragonFlySound ()
	{
		DragonFly_AudioSource.Stop ();
	}

	public void PlayDragonRoarSound()
	{
		DragonRoar_AudioSource.Play ();
	}

	public void StopDragonRoarSound()
	{
		DragonRoar_AudioSource.Stop ();
	}

}
