/*
 * Moves a two-point beam along its aim. Start stretches the beam to at least MinLength, so a
 * target 2 units away becomes 5 with the default, and then calls SuicideBehavior. Each frame draws
 * the line and then moves both ends by Speed along the direction.
 */
using UnityEngine;

public class ShootingBeam : MonoBehaviour {
	public Vector3 TargetPos;
	public Vector3 StartPos;
	public float Speed;
	public float MinLength = 5f;
	private Vector3 direction;

	void Start () {
		StartPos = transform.position;
		direction = (TargetPos - StartPos).normalized;
		if ((TargetPos - StartPos).magnitude < MinLength)
		{
			TargetPos = StartPos + direction*MinLength;
		}
		GetComponent<SuicideBehavior>().Suicide();
	}
	
	// Update is called once per frame
	void Update () {

		GetComponent<LineRenderer>().SetPosition(0, StartPos);
		GetComponent<LineRenderer>().SetPosition(1, TargetPos);


		StartPos += direction*Speed;
		TargetPos += direction*Speed;
	}
}
