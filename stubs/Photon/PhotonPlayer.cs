// Stand-in for the Photon PUN network client and service: players and their custom properties.
using System.Collections.Generic;

namespace ExitGames.Client.Photon
{
	public class Hashtable : Dictionary<object, object>
	{
		// As PUN's: a missing key reads as null.
		public new object this[object key]
		{
			get { object v; return TryGetValue(key, out v) ? v : null; }
			set { base[key] = value; }
		}
	}
}

public class PhotonPlayer
{
	public readonly int ID;
	public string name;
	public object TagObject;
	public ExitGames.Client.Photon.Hashtable customProperties { get; } = new ExitGames.Client.Photon.Hashtable();

	internal PhotonPlayer(int id, string name)
	{
		ID = id;
		this.name = name;
	}

	// Merges (a null value removes the key), then tells every script.
	public void SetCustomProperties(ExitGames.Client.Photon.Hashtable propertiesToSet)
	{
		foreach (KeyValuePair<object, object> kv in propertiesToSet)
		{
			if (kv.Value == null) customProperties.Remove(kv.Key);
			else customProperties[kv.Key] = kv.Value;
		}
		PhotonNetwork.Broadcast("OnPhotonPlayerPropertiesChanged", new object[] { this, propertiesToSet });
	}

	public static PhotonPlayer Find(int ID)
	{
		return PhotonNetwork.players.Find(p => p.ID == ID);
	}
}
