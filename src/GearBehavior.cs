/*
 * Spins the object about its local up axis at Speed degrees per second. With a driver it spins at
 * the driver's Speed field times SpeedRatio instead.
 */
using UnityEngine;

public class GearBehavior : MonoBehaviour
{
	public bool HasDriver;
	public GearBehavior Driver;
	public float Speed = 1f;
	public float SpeedRatio = 1f;
	
	void Start()
	{
		
	}

	void Update()
	{
		if(this.HasDriver)
		{
			this.transform.Rotate(Vector3.up, this.Driver.Speed * this.SpeedRatio * Time.deltaTime);
		}
		else
		{
			this.transform.Rotate(Vector3.up, this.Speed * Time.deltaTime);
		}
	}
}
