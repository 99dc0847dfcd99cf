/*
 * Publishes this component through a static field and spawns a networked RemotePlayer at the
 * origin on start.
 */
using UnityEngine;

public class PhotonNetworkManager : MonoBehaviour
{
    public static PhotonNetworkManager instance;

    void Awake()
    {
        instance = this;
    }

	// Use this for initialization
	void Start () {
        PhotonNetwork.Instantiate("RemotePlayer", Vector3.zero, Quaternion.identity, 0);
    }

	public void OnDestroy()
	{
		// Clear the static field so later lookups get null rather than this destroyed component.
		instance = null;
	}
}
