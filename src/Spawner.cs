/*
 * Spawns networked objects at random times and places, using each child transform as a spawn area
 * with its renderer hidden. A timer picks an area weighted by its volume. The master client then
 * picks a prefab weighted by how many of each enabled inventory entry may still spawn,
 * instantiates it on that area and counts it.
 */
using UnityEngine;
using System.Collections.Generic;

public class Spawner : MonoBehaviour
{
	//x-current timer, y-max timer, z-range
	public Vector3 SpawnTimer;
    public SpawnInventory Inventory;
    [HideInInspector] public bool[] EnabledEntries;
	List<Transform> Squares = new List<Transform>();
	List<float> Area = new List<float>();
	
	void Start()
	{
		foreach (Transform square in transform)
		{
			square.GetComponent<Renderer>().enabled = false;
			Squares.Add(square);
			Area.Add(square.localScale.x * square.localScale.y * square.localScale.z);
		}
		
		SpawnTimer.x = 0f;
	}
	
	void Update()
	{
		SpawnTimer.x += Time.deltaTime;
		
		if (SpawnTimer.x > SpawnTimer.y)
		{
			SpawnTimer.x = 0f;
			// The next wait is random between 0 and SpawnTimer.z seconds.
			SpawnTimer.y = UnityEngine.Random.value * SpawnTimer.z;
			SpawnOne();
		}
	}

	void SpawnOne()
	{
		if (!LevelDirector.Instance.TimerOn)
			return;
		
		float area = 0;
		foreach (float a in Area)
			area += a;

		float rand_area = UnityEngine.Random.Range(0f, area);
		// With volumes 2 and 6 and a draw of 5, subtracting 2 leaves 3 and subtracting 6 leaves
		// -3, so the second area is chosen.
		for (int i = 0; i < Area.Count; i++)
		{
			rand_area -= Area[i];
			if (rand_area <= 0)
			{
				SpawnOne(Squares[i]);
				break;
			}
		}
	}

	public void SpawnOne(Transform quad)
	{
		// Only the master client can instantiate scene objects.
		if (!LevelDirector.Instance.TimerOn || !PhotonNetwork.isMasterClient)
			return;

		int totalRemaining = 0;
        for (int i = 0; i < Inventory.Entries.Length; i++)
        {
            // EnabledEntries needs one flag for every inventory entry.
            if (!EnabledEntries[i])
                continue;
            
            totalRemaining += Inventory.Remaining(i);
        }
		if (totalRemaining <= 0)
			return;

		// With remaining counts 3 and 1, draws 0 to 2 pick the first entry and a draw of 3 picks
		// the second. After the pick, rndIndex holds the chosen entry's index.
		int rndIndex = UnityEngine.Random.Range(0, totalRemaining);
        GameObject prefab = null;
		for (int i = 0; i < Inventory.Entries.Length; i++)
        {
            if (!EnabledEntries[i])
                continue;

            rndIndex -= Inventory.Remaining(i);
            if (rndIndex < 0)
            {
                prefab = Inventory.Entries[i].Prefab;
                rndIndex = i;
                break;
            }
        }

        if (prefab == null)
            return;
        
        // A random point in the quad's local unit square is mapped to world space so it lands on
        // the quad.
        Vector3 randompos = new Vector3(UnityEngine.Random.Range(-0.5f, 0.5f), UnityEngine.Random.Range(-0.5f, 0.5f));
		randompos = quad.TransformPoint(randompos);
		Quaternion rotation = new Quaternion();
		rotation.SetLookRotation(quad.up, Vector3.up);
		PhotonNetwork.InstantiateSceneObject(prefab.name, randompos, rotation, 0, null);
		Inventory.IncrementCount(rndIndex);
    }
}
