/*
 * Destroys, hides or shows its own object CountDown seconds after the matching call, using a
 * coroutine on this component. A CountDown below 0.01 acts at once instead. StartActive calls
 * Suicide at Start.
 */
using UnityEngine;
using System.Collections;

public class SuicideBehavior : MonoBehaviour
{
	public float CountDown;
	public bool  StartActive;
	
	public void Start()
	{
		if(this.StartActive == true)
		{
			this.Suicide();
		}
	}
	
	public void Suicide()
	{
		// Delays under 0.01 seconds are treated as zero and act in the same frame, without waiting
		// on a coroutine.
		if(this.CountDown < 0.01f)
		{
			Destroy(this.gameObject);
		}
		else
		{
			this.StartCoroutine(this.DelayedSuicide());
		}
	}
	IEnumerator DelayedSuicide()
	{
		yield return new WaitForSeconds(this.CountDown);
		
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// Deactivates this object after the delay, leaving it in the scene for Unhide.
	/// </summary>
	public void Hide()
	{
		if(this.CountDown < 0.01f)
		{
			this.gameObject.SetActive(false);
		}
		else
		{
			this.StartCoroutine(this.DelayedHide());
		}
	}
	
	IEnumerator DelayedHide()
	{
		yield return new WaitForSeconds(this.CountDown);
		
		this.gameObject.SetActive(false);
	}
	
	public void Unhide()
	{
		if(this.CountDown < 0.01f)
		{
			this.gameObject.SetActive(true);
		}
		else
		{
			this.StartCoroutine(this.DelayedUnhide());
		}
	}
	
	IEnumerator DelayedUnhide()
	{
		yield return new WaitForSeconds(this.CountDown);
		
		this.gameObject.SetActive(true);
	}

	void OnTriggerEnter(Collider other)
	{
		if(other != null)
		{
		}
	}
	
}
