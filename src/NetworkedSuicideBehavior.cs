/*
 * Removes a networked object with PhotonNetwork.Destroy CountDown seconds after Suicide is called,
 * but only on the client that owns its PhotonView. Hide deactivates the object locally after the
 * same delay on any client, and StartActive calls Suicide at Start.
 */
using UnityEngine;
using System.Collections;

public class NetworkedSuicideBehavior : MonoBehaviour
{
    public float CountDown;
    public bool StartActive;
    
    public void Start()
    {
        if(this.StartActive == true)
        {
            this.Suicide();
        }
    }
    
    public void Suicide()
    {
		// On clients that do not own the view, nothing is scheduled.
		if(PhotonView.Get(this).isMine)
		{
			this.StartCoroutine(this.DelayedSuicide()); 
		}
    }

    IEnumerator DelayedSuicide()
    {
        yield return new WaitForSeconds(this.CountDown);
        
        PhotonNetwork.Destroy(this.gameObject);
    }

    public void Hide()
    {
        this.StartCoroutine(this.DelayedHide());
    }

    IEnumerator DelayedHide()
    {
        yield return new WaitForSeconds(this.CountDown);
        
        this.gameObject.SetActive(false);
    }
}
