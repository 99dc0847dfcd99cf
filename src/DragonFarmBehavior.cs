/*
 * Each frame picks an Animator State from distance and facing toward Target and the player's
 * distance, then pushes the Rigidbody: State 1 uses walk values, State 2 fly values, State 0 adds
 * nothing.
 */
using UnityEngine;

public class DragonFarmBehavior : MonoBehaviour {

	public Transform 	Target;
	public float 		WalkSpeed;
	public float 		WalkOmega;
	public float 		FlySpeed;
	public float 		FlyOmega;
	public float 		FlyHeight;
	public float 		ActionDist;

	float targetDist;
	float playerDist;
	// Use this for initialization
	void Start () 
	{
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (Input.GetKey("0"))
		{
			GetComponent<Animator>().SetInteger("State",0);
		}
		if (Input.GetKey("1"))
		{
			GetComponent<Animator>().SetInteger("State",1);
		}
		if (Input.GetKey("2"))
		{
			GetComponent<Animator>().SetInteger("State",2);
		}
		Vector3 t_dirToTarget = Target.position - transform.position;
		Vector3 t_flatDir = new Vector3(t_dirToTarget.x, 0, t_dirToTarget.z);
		targetDist = t_dirToTarget.magnitude;
		playerDist = (transform.position - LocalPlayer.Instance.transform.position).magnitude;
		t_dirToTarget.Normalize();
		// Target counts as reached only within ActionDist with a facing Dot of at least 0.8, about
		// 37 degrees off forward; otherwise it moves unless the player is near.
		if(targetDist > ActionDist || Vector3.Dot(t_dirToTarget,transform.forward) < 0.8f)
		{
			if (playerDist > ActionDist)
			{
				// A Dot above 0.3 with up puts the target more than about 17 degrees above
				// horizontal, so State 2 is chosen.
				if (Vector3.Dot(t_dirToTarget,Vector3.up) > 0.30f )
				{
					GetComponent<Animator>().SetInteger("State",2);
				}
				else
				{
					GetComponent<Animator>().SetInteger("State",1);
				}
			}
			else
			{
				GetComponent<Animator>().SetInteger("State",0);
			}
		}
		else
		{
				GetComponent<Animator>().SetInteger("State",0);
		}
		// The cross product's y sign turns toward the flattened target direction, and its length
		// shrinks as the facing lines up.
		Vector3 t_torqueDir = Vector3.Cross(transform.forward,t_flatDir.normalized);
		if (GetComponent<Animator>().GetInteger("State") == 1)
		{
			// VelocityChange is added every Update without deltaTime scaling, so the push is per
			// frame.
			GetComponent<Rigidbody>().AddForce(transform.forward* WalkSpeed, ForceMode.VelocityChange);
			GetComponent<Rigidbody>().AddTorque(t_torqueDir * WalkOmega, ForceMode.VelocityChange);
		}
		else if( GetComponent<Animator>().GetInteger("State") == 2)
		{
			GetComponent<Rigidbody>().AddForce(t_flatDir.normalized * FlySpeed, ForceMode.VelocityChange);
			GetComponent<Rigidbody>().AddTorque(t_torqueDir * FlyOmega, ForceMode.VelocityChange);
		}else
		{

		}
	}
}
