/*
 * Starts the assigned particle effect whenever Fire is called.
 */
using UnityEngine;

public class Bahamut : MonoBehaviour {
	public ParticleSystem FX;
	
	public void Fire () 
	{
		FX.Play();
	}
}
