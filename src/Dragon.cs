/*
 * Fires the child Animator's Action trigger with a random State in [0,1] after each random delay;
 * Timer.x counts elapsed seconds against the deadline Timer.y.
 */
using UnityEngine;

public class Dragon : MonoBehaviour {
	public Vector2 Timer;
	public Vector2 ActionTime;
	void Start () {
		setActionTime();
	}
	void Update () {
		Timer.x += Time.deltaTime;
		if (Timer.x > Timer.y)
		{
			GetComponentInChildren<Animator>().SetFloat("State",Random.value);
			GetComponentInChildren<Animator>().SetTrigger("Action");
			setActionTime();
		}
	}
	
	void setActionTime()
	{
		Timer.x = 0.0f;
		Timer.y = Random.Range(ActionTime.x,ActionTime.y);
	}

}
