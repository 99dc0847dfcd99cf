using UnityEngine;

/// <summary>
/// The trail an avatar body leaves when it snaps to a new position.
/// </summary>
public class TeleportTrailConfig : MonoBehaviour
{
	public ParticleSystem Trail;

	public void BeginTrail()
	{
		if (!Trail.isPlaying)
			Trail.Play();
	}
}
