/*
 * Extension methods that read and write a PhotonPlayer's XP, level, armor color and feather color
 * as custom properties, using the key constants kept on small companion classes. Each setter sends
 * a one-key hashtable through SetCustomProperties. Each getter reads the player's cached
 * customProperties and falls back to a default when the key is missing: 0 for numbers, an empty
 * string for hex strings, and opaque black for colors. Color setters and getters convert through
 * HexColor, so the property always holds a string.
 */
using System.Collections;
using UnityEngine;

public static class PunPlayerPropertyExtensions
{
    /// <summary>
    /// Replaces the stored value outright; only the one key is sent.
    /// </summary>
    public static void SetXP(this PhotonPlayer player, int newXP)
    {
        ExitGames.Client.Photon.Hashtable xpProp = new ExitGames.Client.Photon.Hashtable();
        xpProp[PunPlayerXP.PlayerXPProp] = newXP;
        player.SetCustomProperties(xpProp);
    }

    /// <summary>
    /// Reads the locally cached value and writes back the sum, so 250 plus 100 is stored as 350.
    /// </summary>
    public static void AddXP(this PhotonPlayer player, int xpToAddToCurrent)
    {
        int xpCurrent = player.GetXP();
        xpCurrent = xpCurrent + xpToAddToCurrent;

        ExitGames.Client.Photon.Hashtable xpProp = new ExitGames.Client.Photon.Hashtable();
        xpProp[PunPlayerXP.PlayerXPProp] = xpCurrent;
        player.SetCustomProperties(xpProp);
    }

    /// <summary>
    /// Gives 0 when the key is missing; a stored value that is not an int fails the unboxing cast.
    /// </summary>
    public static int GetXP(this PhotonPlayer player)
    {
        object xp;
        if (player.customProperties.TryGetValue(PunPlayerXP.PlayerXPProp, out xp))
        {
            return (int)xp;
        }

        return 0;
    }

    public static void SetLV(this PhotonPlayer player, int newLV)
    {
        ExitGames.Client.Photon.Hashtable lvProp = new ExitGames.Client.Photon.Hashtable();
        lvProp[PunPlayerLV.PlayerLVProp] = newLV;
        player.SetCustomProperties(lvProp);
    }

    public static int GetLV(this PhotonPlayer player)
    {
        object lv;
        if (player.customProperties.TryGetValue(PunPlayerLV.PlayerLVProp, out lv))
        {
            return (int)lv;
        }

        return 0;
    }

    /// <summary>
    /// Stores the string as given, without converting it.
    /// </summary>
    public static void SetArmorColorHex(this PhotonPlayer player, string newColor)
    {
        ExitGames.Client.Photon.Hashtable armorColorProp = new ExitGames.Client.Photon.Hashtable();
        armorColorProp[PunPlayerArmorColor.PlayerArmorColorProp] = newColor;
        player.SetCustomProperties(armorColorProp);
    }

    public static void SetArmorColor(this PhotonPlayer player, Color newColor)
    {
        ExitGames.Client.Photon.Hashtable armorColorProp = new ExitGames.Client.Photon.Hashtable();
        string newColorString = HexColor.ColorToHex(newColor);
        armorColorProp[PunPlayerArmorColor.PlayerArmorColorProp] = newColorString;
        player.SetCustomProperties(armorColorProp);
    }

    /// <summary>
    /// Gives an empty string when no armor color has been set.
    /// </summary>
    public static string GetArmorColorHex(this PhotonPlayer player)
    {
        object color;
        if (player.customProperties.TryGetValue(PunPlayerArmorColor.PlayerArmorColorProp, out color))
        {
            return (string)color;
        }

        return string.Empty;
    }

    public static Color GetArmorColor(this PhotonPlayer player)
    {
        object color;
        if (player.customProperties.TryGetValue(PunPlayerArmorColor.PlayerArmorColorProp, out color))
        {
            return HexColor.HexToColor((string)color);
        }

        // The three-argument Color constructor sets alpha to 1, so the fallback is opaque black.
        return new Color(0f, 0f, 0f);
    }

    public static void SetFeatherColorHex(this PhotonPlayer player, string newColor)
    {
        ExitGames.Client.Photon.Hashtable featherColorProp = new ExitGames.Client.Photon.Hashtable();
        featherColorProp[PunPlayerFeatherColor.PlayerFeatherColorProp] = newColor;
        player.SetCustomProperties(featherColorProp);
    }

    public static void SetFeatherColor(this PhotonPlayer player, Color newColor)
    {
        ExitGames.Client.Photon.Hashtable featherColorProp = new ExitGames.Client.Photon.Hashtable();
        string newColorString = HexColor.ColorToHex(newColor);
        featherColorProp[PunPlayerFeatherColor.PlayerFeatherColorProp] = newColorString;
        player.SetCustomProperties(featherColorProp);
    }

    /// <summary>
    /// Gives an empty string when no feather color has been set.
    /// </summary>
    public static string GetFeatherColorHex(this PhotonPlayer player)
    {
        object color;
        if (player.customProperties.TryGetValue(PunPlayerFeatherColor.PlayerFeatherColorProp, out color))
        {
            return (string)color;
        }

        return string.Empty;
    }

    public static Color GetFeatherColor(this PhotonPlayer player)
    {
        object color;
        if (player.customProperties.TryGetValue(PunPlayerFeatherColor.PlayerFeatherColorProp, out color))
        {
            return HexColor.HexToColor((string)color);
        }

        // Opaque black is the fallback here as well.
        return new Color(0f, 0f, 0f);
    }
}
