/*
 * Sets the particle start size from how far the object sits from the centre of the main camera's
 * view: InnerSize near the centre, OuterSize far out, and a blend in between.
 */
using UnityEngine;

public class MagicParticleScaler : MonoBehaviour
{
	public float InnerRadius;
	public float OuterRadius;
	public float InnerSize;
	public float OuterSize;

	private ParticleSystem particles;

    public void Start()
    {
		this.particles = this.GetComponent<ParticleSystem>();
    }

	public void Update()
	{
		Vector3 pos = Camera.main.WorldToViewportPoint(this.transform.position);
		Vector2 dist = new Vector2(pos.x - 0.5f, pos.y - 0.5f);
		// The value is 0 at the centre and 1 at the middle of a viewport edge.
		float mag = dist.magnitude * 2;

		if(mag < this.InnerRadius)
		{
			this.particles.startSize = this.InnerSize;
		}
		else if(mag < this.OuterRadius)
		{
			// With radii 0.2 and 0.6 and mag at 0.4, t is 0.5, giving a size halfway between the
			// two.
			this.particles.startSize = Mathf.Lerp(this.InnerSize, this.OuterSize, (mag - this.InnerRadius) / (this.OuterRadius - this.InnerRadius));
		}
		else
		{
			this.particles.startSize = this.OuterSize;
		}
	}
}
