/*
 * Places a gaze cursor at the hit point of the stare ray and turns it toward the player's head. It
 * scales itself and its particles with distance so they keep the same apparent size, and fills the
 * radial image with stare progress. Start must run before the first position update, since it
 * captures the head and the initial sizes.
 */
using UnityEngine;
using UnityEngine.UI;

using Solbezo;

public class MagicCursor : Solbezo.Cursor
{
	Transform eyeTransform;
    public Image radialImage;
    public float Progress;
    public float AppearAtDistance;
    public ParticleSystem magicParticles;

    Vector3 initialScale;
    float initialParticleSize;

	public void Start()
    {
        this.initialScale = this.transform.localScale;
        initialParticleSize = magicParticles.startSize;
        this.eyeTransform = LocalPlayer.Instance.Head;
	}

    public override void SetPositionFromStareEvent(StareEventData eventData)
    {
        this.transform.position = eventData.ray.origin + eventData.ray.direction * eventData.hitDistance;

        this.transform.LookAt(this.eyeTransform.position);

        // With AppearAtDistance at 2 and a hit 4 away, the factor is 2, so the cursor is drawn at
        // twice its initial scale.
        float distanceFactor = (Vector3.Distance(transform.position, this.eyeTransform.position)) / AppearAtDistance;

        this.transform.localScale = this.initialScale * distanceFactor;
        magicParticles.startSize = this.initialParticleSize * distanceFactor;
    }

    public override void SetStareProgress(float progress)
    {
        this.Progress = progress; 

        this.radialImage.fillAmount = this.Progress;
    }

}
