/*
 * Spawns GermPrefab as network scene objects at random points on its child quads, whose renderers
 * are hidden at Start. Whenever the elapsed time passes the current limit, Update draws a new
 * limit between 0 and SpawnTimer.z and spawns one. A child is chosen with odds set by its scale
 * product, then a point is sampled within its local unit square.
 */
using UnityEngine;
using System.Collections.Generic;

public class UndeadSpawner : MonoBehaviour {

	public GameObject GermPrefab;
	public Vector3 SpawnTimer; // (current, current max, range)

	List<Transform> Squares = new List<Transform>();
	List<float> Area = new List<float>();

	// Use this for initialization
	void Start () {

		foreach (Transform t in transform) {

			t.GetComponent<Renderer>().enabled = false;

			Squares.Add(t);

			var scale = t.localScale;
			float area = scale.x * scale.y * scale.z;

			Area.Add(area);
		}

		SpawnTimer.x = 0;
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

		float totalArea = 0;
		foreach (float area in Area) {
			totalArea += area;
		}

		// With areas 1 and 3, a pick in [0, 4) selects child 0 below 1, else child 1.
		float pick = Random.Range(0, totalArea);
		float cumulativeArea = 0;
		int targetSquare = 0;
		for (int i = 0; i < Area.Count; i++) {
			cumulativeArea += Area[i];

			if (pick < cumulativeArea) {
				targetSquare = i;
				break;
			}
		}

		Vector3 point = new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f));
		point = Squares[targetSquare].TransformPoint(point);

		Quaternion rot;
		rot = new Quaternion();
		rot.SetLookRotation(Squares[targetSquare].transform.up, Vector3.up);

		PhotonNetwork.InstantiateSceneObject(GermPrefab.name, point, rot, 0, null);
	}

	/// <summary>
	/// Spawns on a given quad, but rotation follows this spawner's up, not the quad's.
	/// </summary>
	public void SpawnOne(SpawnerQuad q) {

		Vector3 point = new Vector3(Random.Range(-0.5f, 0.5f), Random.Range(-0.5f, 0.5f));
		point = q.transform.TransformPoint(point);

		Quaternion rot;
		rot = new Quaternion();
		rot.SetLookRotation(transform.up, Vector3.up);

		PhotonNetwork.InstantiateSceneObject(GermPrefab.name, point, rot, 0, null);
	}

}
