/*
 * Sets up a floating damage number once at start. It shows the rounded damage, scales the card
 * with its distance from the local player's head, and turns it to face that head.
 */
using UnityEngine;
using UnityEngine.UI;

public class DamageCard : MonoBehaviour {

	public float Damage;
	public Text DamageText;
	public float RefDistance;
	// Use this for initialization
	void Start () 
	{
		DamageText.text = string.Empty + Mathf.RoundToInt(Damage);
		float distance = Vector3.Distance(LocalPlayer.Instance.Head.position, transform.position);
		// At RefDistance the scale is 1; at twice that distance it is 2.
		float factor = distance/RefDistance;
		transform.localScale = new Vector3(factor, factor, factor);
		transform.LookAt(LocalPlayer.Instance.Head.position);
	}
}
