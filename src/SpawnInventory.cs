/*
 * Asset that caps how many of each prefab may be alive. It tracks a count per entry and sets Dirty
 * whenever a count changes, and Reset zeroes the counts without touching Dirty.
 */
using System;
using UnityEngine;

public class SpawnInventory : ScriptableObject
{
    [Serializable]
    public struct SpawnEntry
    {
        public GameObject Prefab;
        public int MaximumAllowed;
        public int CurrentCount;
    }
	
	public SpawnEntry[] Entries;
	public bool Dirty;

	public void Reset()
	{
		for (int i = 0; i < Entries.Length; i++)
		{
			Entries[i].CurrentCount = 0;
		}
	}
	
	public int Remaining(int index)
	{
		return (Entries[index].MaximumAllowed - Entries[index].CurrentCount);
	}

	public void IncrementCount(int index)
	{
		Entries[index].CurrentCount++;
		Dirty = true;
	}

    public void DecrementCount(GameObject instantiatedPrefab)
    {
        string goName = instantiatedPrefab.name;
        // Instantiated objects carry a "(Clone)" suffix, so "Box(Clone)" is matched as "Box".
        if (goName.EndsWith("(Clone)"))
        {
            goName = goName.Substring(0, goName.Length - "(Clone)".Length);
        }
        for (int i = 0; i < Entries.Length; i++)
        {
            if (Entries[i].Prefab.name.Equals(goName))
            {
                // Only the first entry with a matching name changes, and its count never drops
                // below zero.
                if (Entries[i].CurrentCount > 0)
                {
                    Entries[i].CurrentCount--;
                    Dirty = true;
                }

                break;
            }
        }

        
    }
}
