/*
 * A grabbable cube that, on entering a trigger named with "Color" plus its Color number, spawns an
 * effect, destroys itself and plays a shared drop sound.
 */
using UnityEngine;
using Solbezo;

public class PuzzleCube : GrabbableObject {

    public AudioSource CubeDropAudioSource;

    public int Color;

    public GameObject FX;

    void Start() 
    {
        CubeDropAudioSource = GameObject.Find("CubeDropAudioSource").GetComponent<AudioSource>();
    }

    private void OnDestroy() {
    }

    public void OnTriggerEnter(Collider other)
    {
        string TargetColor = "Color" + Color;
        // For example, Color 2 matches any name ending in "Color2", such as "SlotColor2" and also
        // "SlotColor12".
        if (other.gameObject.name.EndsWith(TargetColor))
        {
            Instantiate(FX, transform.position, Quaternion.identity);
            SelfDestruct();
            CubeDropAudioSource.Play();
        }

    }

    public void SelfDestruct() {
        //if it's grabbed, detach it from the finger
        if (Solbezo.GrabModule.Grab.GrabbedObject == this.gameObject) {
            Solbezo.GrabModule.Grab.EndGrab();
        }
        Destroy(this.gameObject);
    }

}
