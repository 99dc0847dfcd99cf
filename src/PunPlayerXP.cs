/*
 * Holds the custom-property key for a player's experience points.
 */
using UnityEngine;

public class PunPlayerXP : Photon.MonoBehaviour {
    public const string PlayerXPProp = "xp";
}
