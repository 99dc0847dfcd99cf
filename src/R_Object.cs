/*
 * Maps interaction ids to callbacks so that other code can trigger behaviour by name through
 * Interact.
 */
using UnityEngine;
using System.Collections.Generic;

public class R_Object : MonoBehaviour
{
	public delegate void InteractCallback(GameObject target, Vector3 position);
	Dictionary<string, InteractCallback> interactions = new Dictionary<string, InteractCallback>();

	public void AddInteraction(string id, InteractCallback callback)
	{
		// Dictionary.Add throws if the same id is registered twice.
		interactions.Add(id, callback);
	}

	public virtual void Interact(string id, GameObject target, Vector3 position)
	{
		// A null target is ignored silently, unlike an unknown id, which is logged.
		if (target == null)
            return;
        
        if (!interactions.ContainsKey(id))
		{
			Debug.LogError("Unknown interaction requested: " + id);
			return;
		}

		interactions[id](target, position);
	}
}
