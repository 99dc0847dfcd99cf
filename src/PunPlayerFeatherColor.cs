using UnityEngine;

/// <summary>
/// Holds the custom-property key for a player's feather color string.
/// </summary>
public class PunPlayerFeatherColor : Photon.MonoBehaviour
{
    public const string PlayerFeatherColorProp = "FeatherColor";
}
