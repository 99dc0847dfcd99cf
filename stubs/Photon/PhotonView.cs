// Stand-in for the Photon PUN network client and service: network views, RPCs, serialisation streams and PUN's MonoBehaviour.
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public class PhotonView : MonoBehaviour
{
	public int viewID { get; internal set; }
	[field: System.NonSerialized] public PhotonPlayer owner { get; internal set; }

	// Owned by the local player, or a scene object (no owner) while the local player is the master client.
	public bool isMine { get { return owner == null ? PhotonNetwork.isMasterClient : owner == PhotonNetwork.player; } }

	// A view placed in the scene gets its id on load.
	void Awake() { if (viewID == 0) viewID = PhotonNetwork.NewViewId(); }

	public static PhotonView Get(Component component) { return component.GetComponent<PhotonView>(); }

	public static PhotonView Find(int viewID)
	{
		foreach (GameObject go in Engine.SceneObjects)
		{
			PhotonView v = go.GetComponent<PhotonView>();
			if (v != null && v.viewID == viewID) return v;
		}
		return null;
	}

	public void RequestOwnership() { owner = PhotonNetwork.player; }

	// PhotonTargets.All: runs the [PunRPC] method at once on every script of this object, with a trailing PhotonMessageInfo if declared.
	public void RPC(string methodName, PhotonTargets target, params object[] parameters)
	{
		foreach (MonoBehaviour script in gameObject.components.OfType<MonoBehaviour>().ToArray())
		{
			for (System.Type t = script.GetType(); t != null; t = t.BaseType)
			{
				MethodInfo m = System.Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
					x => x.Name == methodName && x.IsDefined(typeof(PunRPC), true));
				if (m == null) continue;
				ParameterInfo[] ps = m.GetParameters();
				object[] args = parameters;
				if (ps.Length == parameters.Length + 1 && ps[ps.Length - 1].ParameterType == typeof(PhotonMessageInfo))
				{
					args = new object[ps.Length];
					parameters.CopyTo(args, 0);
					args[parameters.Length] = new PhotonMessageInfo(PhotonNetwork.player, PhotonNetwork.time);
				}
				m.Invoke(script, BindingFlags.DoNotWrapExceptions, null, args, null);
				break;
			}
		}
	}
}

public class PhotonMessageInfo
{
	public readonly PhotonPlayer sender;
	public readonly double timestamp;

	// Host side: the info that comes with remote data.
	public PhotonMessageInfo(PhotonPlayer sender, double timestamp)
	{
		this.sender = sender;
		this.timestamp = timestamp;
	}
}

public class PhotonStream
{
	readonly bool write;
	readonly List<object> data;
	int next;

	// Host side: a writing stream collects values; a reading stream yields incomingData in order.
	public PhotonStream(bool write, object[] incomingData)
	{
		this.write = write;
		data = incomingData == null ? new List<object>() : new List<object>(incomingData);
	}

	public bool isReading { get { return !write; } }

	// Host side: the values written so far.
	public object[] ToArray() { return data.ToArray(); }

	void Serialize<T>(ref T value)
	{
		if (write) data.Add(value);
		else if (next < data.Count) value = (T)data[next++];
	}

	public void Serialize(ref int value) { Serialize<int>(ref value); }
	public void Serialize(ref float value) { Serialize<float>(ref value); }
	public void Serialize(ref Vector3 value) { Serialize<Vector3>(ref value); }
	public void Serialize(ref Quaternion value) { Serialize<Quaternion>(ref value); }
}

namespace Photon
{
	public class MonoBehaviour : UnityEngine.MonoBehaviour { }
}
