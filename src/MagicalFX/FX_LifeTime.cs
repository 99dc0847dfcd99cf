/*
 * Removes its GameObject LifeTime seconds after Start, or, with SpawnAfterDead set, times it in
 * Update to spawn that prefab in its place.
 */
using UnityEngine;

namespace MagicalFX
{
	public class FX_LifeTime : MonoBehaviour
	{
		public float LifeTime = 3.0f;
		public GameObject SpawnAfterDead;
		float timeTemp;
		
		
		void Start ()
		{
			if(SpawnAfterDead == null)
			{
				Destroy(this.gameObject, LifeTime);
			}
			else
			{
				timeTemp = Time.time;
			}

		}

		void Update ()
		{
			if(SpawnAfterDead != null)
			{
				if(Time.time > timeTemp + LifeTime)
				{
					Destroy(this.gameObject);
					// Destroy takes effect at frame end, so the transform is still readable here.
					Instantiate(SpawnAfterDead, this.transform.position, SpawnAfterDead.transform.rotation);
				}
			}
		}
	}
}
