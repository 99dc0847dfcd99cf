/*
 * Holds the custom-property key for a player's armor color string.
 */
using UnityEngine;

public class PunPlayerArmorColor : Photon.MonoBehaviour {
    public const string PlayerArmorColorProp = "ArmorColor";
}
