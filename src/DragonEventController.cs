using UnityEngine;

/// <summary>
/// Holds the dragon fly and roar audio sources assigned in the inspector.
/// </summary>
public class DragonEventController : MonoBehaviour {
	public AudioSource DragonFly_AudioSource;
	public AudioSource DragonRoar_AudioSource;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	public void PlayDragonFlySound ()
	{
	}

	public void StopDragonFlySound ()
	{
	}

	public void PlayDragonRoarSound()
	{
	}

	public void StopDragonRoarSound()
	{
	}

}
