using UnityEngine;

/// <summary>
/// Only holds the LowerArm transform assigned in the inspector.
/// </summary>
public class UpperArmCOnfig : MonoBehaviour {
	public Transform LowerArm;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
