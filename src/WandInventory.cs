using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The player's wand, which carries the objects picked up.
/// </summary>
public class WandInventory : MonoBehaviour
{
	/// <summary>
	/// The scene's wand.
	/// </summary>
	public static WandInventory PlayerInventory { get; private set; }

	List<GameObject> held = new List<GameObject>();

	void Awake()
	{
		PlayerInventory = this;
	}

	/// <summary>
	/// Parents obj under the wand, keeping the local pose it has, and multiplies its scale.
	/// </summary>
	public void AddObject(GameObject obj, float scale)
	{
		obj.transform.SetParent(transform, false);
		obj.transform.localScale *= scale;
		held.Add(obj);
	}

	/// <summary>
	/// Takes out the first held object whose name starts with name, keeping its world pose; null
	/// when there is none.
	/// </summary>
	public GameObject UseObject(string name)
	{
		GameObject obj = held.Find(o => o != null && o.name.StartsWith(name));
		if (obj != null)
		{
			held.Remove(obj);
			obj.transform.SetParent(null);
		}
		return obj;
	}
}
