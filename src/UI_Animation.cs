using UnityEngine;
using System.Collections;

public class UI_Animation : MonoBehaviour {

	/// <summary>
	/// WaitForSeconds uses scaled time, so a time scale of 0 holds these waits.
	/// </summary>
	public void WaitAndSetAsLastSibling(float time)
	{
		StartCoroutine(WaitToSetLastSibling(time));
	}

	IEnumerator WaitToSetLastSibling(float time)
	{

		yield return new WaitForSeconds(time);
		GetComponent<RectTransform>().SetAsLastSibling();
	}

	public void WaitAndDisable(float time)
	{
		StartCoroutine(WaitToDisable(time));
	}
	
	IEnumerator WaitToDisable(float time)
	{
		
		yield return new WaitForSeconds(time);
		gameObject.SetActive(false);
	}

	public void WaitAndEnable(float time)
	{
		// A coroutine cannot start on an inactive object, so the wait is an Invoke, which runs
		// there.
		Invoke("Enable", time);
	}

	void Enable()
	{
		gameObject.SetActive(true);
	}
	
	IEnumerator WaitToEnable(float time)
	{
		
		yield return new WaitForSeconds(time);
		gameObject.SetActive(true);
	}
}
