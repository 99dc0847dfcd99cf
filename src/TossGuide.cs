/*
 * Draws a predicted throw arc from Aim. Sample i sits at time InitTime + i*DeltaTime, offset
 * InitVel*t along Aim.forward and Gravity*t² vertically, so a negative Gravity bends the arc
 * downward.
 */
using UnityEngine;

public class TossGuide : MonoBehaviour {
	public Transform Aim;
	public float InitVel;
	public float Gravity;
	private LineRenderer line;
	public int Samples = 10;
	public float DeltaTime = 0.1f;
	public float InitTime = 0.5f;

	void Awake()
	{
		line = GetComponent<LineRenderer>();
	}

	void Update () {
		line.SetVertexCount(Samples);
		for(int i = 0; i < Samples; i++)
		{
			float time = i*DeltaTime + InitTime;
			Vector3 offset = new Vector3(
				InitVel*Aim.forward.x*time,
				InitVel*Aim.forward.y*time + Gravity*Mathf.Pow(time, 2f),
				InitVel*Aim.forward.z*time);
			line.SetPosition(i, Aim.position+offset);
		}
	}
}
