/*
 * Spawn area that asks its parent Spawner to spawn on it whenever a Player-tagged collider enters.
 */
using UnityEngine;

public class SpawnerQuad : MonoBehaviour
{
	Spawner ParentSpawner;

	void Start()
	{
		ParentSpawner = GetComponentInParent<Spawner>();
	}
	
	void OnTriggerEnter(Collider c)
	{
		if (c.CompareTag("Player"))
		{
			print("spawn one zombie");
			ParentSpawner.SpawnOne(transform);
		}
	}
}
