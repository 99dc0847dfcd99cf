/*
 * Door toggled by staring, with the closed flag picking open or close. Start wires the child
 * SceneTeleporter with the scene name and the player's PlayerTransition, then hides it and the
 * interior. Opening plays animation and sound, shows the interior, enables the teleporter
 * (teleporting at once if StartTransitionWhenDoorOpens) and disables the door's collider. Closing
 * reverses those steps, and the interior goes one second later.
 */
using UnityEngine;
using System.Collections;
using Solbezo;

public class SceneDoor : MonoBehaviour, IStareHandler
{
	public string SceneName;
	public GameObject Player;
	public GameObject Door;
	public GameObject  Interior;
	public bool OpensInward;
	public bool  StartTransitionWhenDoorOpens;


	private SceneTeleporter teleporter;

	private Collider DoorCollider;

	private bool closed = true;
	private AudioSource DoorAudio;

	public void Start()
	{

		DoorAudio = Door.GetComponent<AudioSource> ();

		// The teleporter must be found among the children. Its fields are filled before it is
		// deactivated.
		teleporter = GetComponentInChildren<SceneTeleporter>();
		teleporter.SceneName = this.SceneName;
		teleporter.Transition = Player.GetComponent<PlayerTransition>();
		teleporter.gameObject.SetActive(false);
	
		DoorCollider = Door.GetComponent<Collider>();  

		Interior.SetActive (false);

	}
	
	public void OpenDoor()
	{
		closed = false;
		// A pending TurnOffInterior from a close less than a second ago must not hide it.
		StopAllCoroutines();
		Door.GetComponent<Animator>().Play("DoorOpen");

		DoorAudio.Play ();

		Interior.SetActive (true);
		if(StartTransitionWhenDoorOpens)
		{
			teleporter.gameObject.SetActive(true);
			teleporter.Teleport();
		}
		else
		{
			teleporter.gameObject.SetActive(true);
		}

		// The collider stays off while the door is open, and CloseDoor turns it back on.
		DoorCollider.enabled = false;

	}
	
	public void CloseDoor()
	{
		closed = true;

		DoorAudio.Play ();

		Door.GetComponent<Animator>().Play("DoorClose");

		DoorCollider.enabled = true;

		teleporter.gameObject.SetActive(false);

		// The delayed hide is what OpenDoor's StopAllCoroutines cancels.
		StartCoroutine(TurnOffInterior());

	}
	
	public void OnStare(Solbezo.StareEventData eventData)
	{
		if(this.closed)
		{
			OpenDoor();
		}
		else
		{
			CloseDoor();
		}
	}

	IEnumerator TurnOffInterior()
	{
		yield return new WaitForSeconds(1f);
		Interior.SetActive (false);
	}
}
