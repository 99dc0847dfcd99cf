/*
 * Plays sound effects with randomized pitch. PlayAudio and StopAudio act on a chosen clip when
 * called, while Update plays a random residual clip each time an accumulating timer passes a
 * randomly drawn wait.
 */
using UnityEngine;

public class AudioEvents : MonoBehaviour {
	[Header("Loaded Clips")]
	public AudioSource[] Audio;

	
	[Header("Residual Clips")]
	public AudioSource[] ResidualAudio;
	/// <summary>
	/// x counts elapsed seconds, y is the current wait, and z caps the next wait.
	/// </summary>
	public Vector3 ResidualTimer;
	
	[Header("Randomizer")]
	public Vector2 PitchRange;
	
	// Update is called once per frame
	public void Update () 
	{
		ResidualTimer.x += Time.deltaTime;
		if (ResidualTimer.x > ResidualTimer.y) 
		{
			if (ResidualAudio.Length > 0) 
			{
				int index = Random.Range(0, ResidualAudio.Length);
				// If the slot is null the timer is not reset, so the next frame draws another
				// index and tries again.
				if (ResidualAudio[index] != null) 
				{
					ResidualAudio[index].pitch = Random.Range(PitchRange.x, PitchRange.y);
					ResidualAudio[index].Play();
					ResidualTimer.x = 0.0f;
					// The next wait is drawn from 0 to z; with z = 10 it lies between 0 and 10
					// seconds.
					ResidualTimer.y = Random.value * ResidualTimer.z;
				}
					
			}
			else
				Debug.LogWarningFormat("{0} ResidulaAudio array is empty.",gameObject.name);
		}
	}


	
	public void PlayAudio (int i)
	{
		Audio[i].pitch = Random.Range(PitchRange.x, PitchRange.y);
		Audio[i].Play();

	}

	public void StopAudio (int i) 
	{
		Audio[i].pitch = Random.Range(PitchRange.x, PitchRange.y);
		Audio[i].Stop();
	}
}
