using UnityEngine;
using System.Collections.Generic;

public class PowerUpSpawner : MonoBehaviour {

	[System.Serializable]
	public struct PowerUpParam {
		public PowerUp type;
		public float probability;
	}

	/// <summary>
	/// Delays are random in 0..z seconds, so the mean wait is z/2.
	/// </summary>
	public Vector3 SpawnTimer; // (current, current max, range)

	public int CurrentCount;
	public int MaxCount;

	public PowerUpParam[] PowerUpList;

	List<Transform> Squares = new List<Transform>();
	List<float> Area = new List<float>();

	// Use this for initialization
	void Start () {
		foreach (Transform t in transform) {

			// Child quads only mark spawn areas and are hidden. Volume (x*y*z) is used as the
			// weight, so a child with zero scale on any axis is never picked.
			t.GetComponent<Renderer>().enabled = false;

			Squares.Add(t);

			var scale = t.localScale;
			float area = scale.x * scale.y * scale.z;

			Area.Add(area);
		}

		SpawnTimer.x = 0;

		// spawn initial
		SpawnAll();
	}
	
	// Update is called once per frame
	void Update () {

		SpawnTimer.x += Time.deltaTime;

		if (SpawnTimer.x > SpawnTimer.y) {

			SpawnTimer.x = 0;
			SpawnTimer.y = Random.value * SpawnTimer.z;

			SpawnOne();
		}

	}

	public void SpawnOne() {

		// CurrentCount is only increased here, so once MaxCount is reached this spawner spawns
		// nothing more. Only the master client can instantiate scene objects.
		if (CurrentCount >= MaxCount || !PhotonNetwork.isMasterClient) return;

		// find which area was gonna choosen
		float ta = 0;
		foreach (float ai in Area) {
			ta += ai;
		}

		// Weighted pick, e.g. weights 1 and 3: r below 1 picks the first, 1 to 4 the second.
		float r = Random.Range(0, ta);
		float ca = 0;
		int targetSquare = 0;
		for (int i = 0; i < Area.Count; i++) {
			ca += Area[i];

			if (r < ca) {
				targetSquare = i;
				break;
			}
		}

		// find which power up was chosen
		float pp = 0;
		foreach (PowerUpParam pup in PowerUpList) {
			pp += pup.probability;
		}

		float rp = Random.value * pp;
		float cp = 0;
		int targetPowerUp = 0;
		for (int i = 0; i < PowerUpList.Length; i++) {
			cp += (PowerUpList[i].probability);
			if (rp < cp) {

				targetPowerUp = i;
				break;
			}
		}

		// spawn powerup
		Vector3 point = new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f));
		point = Squares[targetSquare].TransformPoint(point);

		// Scene objects belong to the room rather than a player, so they survive player
		// departures.
		PhotonNetwork.InstantiateSceneObject(PowerUpList[targetPowerUp].type.name, point, Quaternion.identity, 0, null);

		CurrentCount++;
	}

	public void SpawnAll() {
		while (CurrentCount < MaxCount && PhotonNetwork.isMasterClient) {
			SpawnOne();
		}
	}

}
