/*
 * Dismisses the instruction panel, starting the level timer and hiding this object.
 */
using UnityEngine;

public class InstructionBehavior : MonoBehaviour
{
	public void OnOkay()
	{
		LevelDirector.Instance.TimerOn = true;
		this.gameObject.SetActive(false);
	}
}
