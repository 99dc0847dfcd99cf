/*
 * At start, sets this object's Light to hard shadows when RealTimeShadow is on and turns shadows
 * off otherwise.
 */
using UnityEngine;

public class ShadowManager : MonoBehaviour
{
	public bool RealTimeShadow = false;

	void Start ()
	{
		if (RealTimeShadow == true)
			this.GetComponent<Light>().shadows = LightShadows.Hard;
		else
			this.GetComponent<Light>().shadows = LightShadows.None;
	}
}
