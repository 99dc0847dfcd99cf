/*
 * Plays a footstep clip at a random pitch each time WalkModule raises OnStep, but only while
 * PlayerMotion reports ground contact. The handler is added in OnEnable and removed in OnDisable,
 * so a disabled component hears no steps.
 */
using UnityEngine;

using Solbezo;

public class PlayerWalkEffect : MonoBehaviour
{
    public AudioClip WalkingClip;
    public AudioSource Source;
    public float WalkingVolume = 2f;
    public float PitchVariation = 0.3f;

    PlayerMotion playerMotion;

	public void Start()
    {
        this.playerMotion = this.GetComponent<PlayerMotion>();
	}

    public void OnEnable()
    {
        WalkModule.OnStep += this.OnStep;
    }

    public void OnDisable()
    {
        WalkModule.OnStep -= this.OnStep;
    }

    private void OnStep()
    {
        if(this.playerMotion.OnGround)
        {
            // A variation of 0.3 gives a pitch between 0.7 and 1.3.
            Source.pitch = Random.Range(1f - this.PitchVariation, 1f + this.PitchVariation);
            Source.PlayOneShot(WalkingClip, WalkingVolume);
        }
    }
}
