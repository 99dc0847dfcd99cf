using UnityEngine;

public class RandomAttachSpawner : MonoBehaviour
{
		//This script will spawn items if they have not already been spawned

		public Transform[] attachNodes; //The locations that the objects will be spawned at
		public GameObject[] spawnObjs; //The objects that can be spawned

		[HideInInspector] public int depth; //The depth of the script (ensures we do not spawn things twice)
	
	void Awake ()
	{
		
		// Instantiate copies this field, so a clone of an object that already ran Awake arrives
		// with depth 1, reaches 2 here and drops the component before its Start can spawn again.
		depth++; //Increment the depth

		if (depth>1) //Has this been Awoken before
		{
			Destroy(this); //If so remove this component as it is not needed
		}
		
	}

	void Start ()
	{
		if (attachNodes.Length > 0 && spawnObjs.Length > 0) { //Make sure we have something to spawn

			for (int i = 0; i < attachNodes.Length; i++) { //Check how many nodes we need to spawn items at

			float random = UnityEngine.Random.Range(0.0f, 1.0f);

			// Each node gets an item with about a 67% chance; rolls up to 0.33 leave it empty.
			if (random > 0.33f){

				int spawnIndex = UnityEngine.Random.Range (0, spawnObjs.Length); //Create a random index
				GameObject prefab = spawnObjs [spawnIndex]; //Set the prefab
				GameObject pSpawn = GameObject.Instantiate (prefab); //Create a copy from the prefab
						
				pSpawn.transform.parent = attachNodes [i]; //Set the parent
				pSpawn.transform.position = attachNodes [i].position; //Match the position
				pSpawn.transform.localScale = prefab.transform.localScale; //Match the scale
				// Each angle is 0 to 1 degree, so the spawned item is only slightly tilted.
				pSpawn.transform.localEulerAngles = new Vector3(
					UnityEngine.Random.Range(0.0f, 1.0f),
					UnityEngine.Random.Range(0.0f, 1.0f),
					UnityEngine.Random.Range(0.0f, 1.0f)
				);
					
				pSpawn.SetActive (true); //Set the new object to be active

			}

			}

		}
	}
}
