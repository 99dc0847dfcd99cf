// Stand-in for the Photon PUN network client and service: the client's static entry point, rooms and network instantiation.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public enum PhotonTargets { All }

public class RoomOptions
{
	public bool isVisible = true;
	public byte maxPlayers;
}

public class TypedLobby
{
	public static readonly TypedLobby Default = new TypedLobby();
}

public class RaiseEventOptions { }

[System.AttributeUsage(System.AttributeTargets.Method)]
public class PunRPC : System.Attribute { }

// One local client, always connected and the master client unless it joined a room after others, and the server's rooms.
public static class PhotonNetwork
{
	public delegate void EventCallback(byte eventCode, object content, int senderId);
	public static EventCallback OnEventCall;

	class Room
	{
		public string name;
		public bool visible;
		public List<PhotonPlayer> players = new List<PhotonPlayer>();
	}

	static List<Room> rooms = new List<Room>();
	static Room room;
	static int lastPlayerId, lastViewId;

	public static PhotonPlayer player { get; private set; }
	public static string playerName { get { return player.name; } set { player.name = value; } }
	public static bool connected { get { return true; } }
	// The room's first player is its master; outside a room the local client is.
	public static bool isMasterClient { get { return room == null || room.players[0] == player; } }
	public static double time { get { return Time.now; } }

	static PhotonNetwork()
	{
		Reset();
		Engine.Resetting += Reset;
	}

	public static void JoinRandomRoom()
	{
		Room r = rooms.Find(x => x.visible);
		if (r != null) Join(r);
	}

	public static void JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
	{
		Room r = rooms.Find(x => x.name == roomName);
		if (r == null) rooms.Add(r = new Room { name = roomName, visible = roomOptions == null || roomOptions.isVisible });
		Join(r);
	}

	static void Join(Room r)
	{
		room = r;
		r.players.Add(player);
		Engine.Later(() => Broadcast("OnJoinedRoom", null));
	}

	public static void LeaveRoom()
	{
		if (room == null) return;
		room.players.Remove(player);
		if (room.players.Count == 0) rooms.Remove(room);
		room = null;
	}

	internal static List<PhotonPlayer> players { get { return room != null ? room.players : new List<PhotonPlayer> { player }; } }

	public static void LoadLevel(string levelName) { SceneManager.LoadScene(levelName); }

	public static GameObject Instantiate(string prefabName, Vector3 position, Quaternion rotation, int group)
	{
		return Spawn(prefabName, position, rotation, player, player, time);
	}

	public static GameObject InstantiateSceneObject(string prefabName, Vector3 position, Quaternion rotation, int group, object[] data)
	{
		return Spawn(prefabName, position, rotation, null, player, time);
	}

	static GameObject Spawn(string prefabName, Vector3 position, Quaternion rotation, PhotonPlayer owner, PhotonPlayer sender, double timestamp)
	{
		GameObject go = (GameObject)Object.Instantiate(Resources.Load(prefabName), position, rotation);
		foreach (PhotonView view in go.GetComponentsInChildren<PhotonView>())
		{
			if (view.viewID == 0) view.viewID = NewViewId(); // clones that woke have one already
			view.owner = owner;
		}
		go.SendMessage("OnPhotonInstantiate", new PhotonMessageInfo(sender, timestamp));
		return go;
	}

	public static void Destroy(GameObject targetGo) { Object.Destroy(targetGo); }

	public static void Destroy(PhotonView targetView) { Object.Destroy(targetView.gameObject); }

	// Goes to the other clients only; PUN does not deliver it to the sender.
	public static void RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options) { }

	internal static int NewViewId() { return ++lastViewId; }

	// Calls a PUN message on every script of every active object, as PUN does.
	internal static void Broadcast(string methodName, object arg)
	{
		foreach (GameObject go in Engine.SceneObjects) go.SendMessage(methodName, arg);
	}

	// Host side: a remote player joins the local player's room, or sits in an open (visible) room that JoinRandomRoom finds.
	public static PhotonPlayer AddRemotePlayer(string name)
	{
		PhotonPlayer p = new PhotonPlayer(++lastPlayerId, name);
		Room r = room ?? rooms.Find(x => x.visible);
		if (r == null) rooms.Add(r = new Room { name = "Room" + p.ID, visible = true });
		r.players.Add(p);
		return p;
	}

	// Host side: a remote player's PhotonNetwork.Instantiate arriving here, sent sentAgo seconds before.
	public static GameObject InstantiateFor(PhotonPlayer owner, string prefabName, Vector3 position, Quaternion rotation, double sentAgo = 0)
	{
		return Spawn(prefabName, position, rotation, owner, owner, time - sentAgo);
	}

	// Back to a fresh client outside any room, with the engine's Reset.
	static void Reset()
	{
		rooms.Clear();
		room = null;
		OnEventCall = null;
		lastPlayerId = 1;
		lastViewId = 0;
		player = new PhotonPlayer(1, "");
	}
}
