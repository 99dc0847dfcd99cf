/*
 * Holds the custom-property key for a player's level.
 */
using UnityEngine;

public class PunPlayerLV : Photon.MonoBehaviour {
    public const string PlayerLVProp = "lv";
}
