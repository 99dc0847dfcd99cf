/*
 * Mirrors the main cursor's Progress as the crossbow's draw. It plays the pull sound at the start
 * of a draw and drives the first blend shape of the active model from 0 to 100. Whenever the
 * equipped crossbow id changes, it shows only the matching child model. Fire spawns the beam at
 * the cursor for all players and replaces the pull sound with the fire sound. Awake stores the
 * latest instance in the static field.
 */
using UnityEngine;

public class Crossbow : MonoBehaviour {
	private MagicCursor MainCursor;
	public float Progress;
	private float PrevProgress;

	public AudioSource CrossBowAudio;
	public AudioClip CrossBowPull;
	public AudioClip CrossBowFire;

	public static Crossbow instance;

	void Awake()
	{
		instance = this;
	}

	// Use this for initialization
	void Start () {
		MainCursor = LocalPlayer.Instance.MainCursor;
	}
	
	// Update is called once per frame
	void Update ()
	{
		Progress = MainCursor.Progress;
		if (Progress > 0.9999f && Progress > PrevProgress && MainCursor.isActiveAndEnabled)
		{
		}
		// Progress just above zero, up to 0.035, counts as the draw start; the isPlaying check
		// stops the clip from retriggering every frame in that window.
		if (Progress <= 0.035f && Progress > 0 && !CrossBowAudio.isPlaying)
		{
			CrossBowAudio.PlayOneShot(CrossBowPull);
		}


		PrevProgress = Progress;


		if (crossbowSkinnedMesh != null)
		{
			crossbowSkinnedMesh.SetBlendShapeWeight(0, Progress*100);
		}

		if (lastEquippedId != Equipment.settingRoomData.crossbowId)
		{
			lastEquippedId = Equipment.settingRoomData.crossbowId;

			transform.GetChild(0).gameObject.SetActive(lastEquippedId == 0);
			transform.GetChild(1).gameObject.SetActive(lastEquippedId == 1);
			transform.GetChild(2).gameObject.SetActive(lastEquippedId == 2);

			// An id of -1 hides all three children and leaves no mesh for the blend shape.
			crossbowSkinnedMesh = lastEquippedId >= 0
				? transform.GetChild(lastEquippedId).GetChild(0).GetComponent<SkinnedMeshRenderer>()
				: null;
		}
	}

	public void Fire()
	{
		LocalPlayer.Instance.SpawnShootingBeamForAll(MainCursor.transform.position);
		CrossBowAudio.Stop();
		CrossBowAudio.PlayOneShot(CrossBowFire);

	}


	/// <summary>
	/// -2 differs from the none id -1 and the child ids 0 to 2, so the first Update applies
	/// visibility.
	/// </summary>
	int lastEquippedId = -2;
	SkinnedMeshRenderer crossbowSkinnedMesh;
}
