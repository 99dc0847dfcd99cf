/*
 * Moves the player to this spawn point when the stored teleport origin equals TeleportedFrom, sets
 * the fade colour and then deletes the key.
 */
using UnityEngine;

public class PlayerPlacer : MonoBehaviour
{
    public string TeleportedFrom;
    public Color TransitionColor;
    public GameObject Player;

    public void Start()
    {
        // The key is deleted after a match, so a later placer with the same value no longer
        // matches.
        if (PlayerPrefs.GetString("TeleportedFrom").Equals(TeleportedFrom))
        {
            // spawn the player at this location
            Player.transform.position = transform.position;
            Player.transform.rotation = transform.rotation;

            // fade in
            Player.GetComponent<PlayerTransition>().TransitionColor = TransitionColor;

            // done
            PlayerPrefs.DeleteKey("TeleportedFrom");
        }
    }
}
