/*
 * Drives UI Animator bools for a drop/up panel, a pop-up and a black background, plus an
 * option-menu EasyTween; barOpen lets each bar method act only when the state changes.
 */
using UnityEngine;

public class MenuAnimation : MonoBehaviour {
	public Animator dropAnimator;
	public Animator popUpAnimtor;
	public Animator blackgroundAnimator;
	public EasyTween optionMenuAnimator;
	private bool barOpen = false;

	/// <summary>
	/// PlayedDown and PlayedUp clear the bool the Set methods raised.
	/// </summary>
	public void PlayedDown()
	{
		dropAnimator.SetBool("down",false);
	}

	public void PlayedUp()
	{
		dropAnimator.SetBool("up",false);
	}

	public void SetDropAnimation()
	{
		dropAnimator.SetBool("up",false);
		dropAnimator.SetBool("down",true);
	}

	public void SetUpAnimation()
	{
		dropAnimator.SetBool("down",false);
		dropAnimator.SetBool("up",true);
	}

	public void OpenPopUp()
	{
		popUpAnimtor.SetBool("open",true);
	}
	
	public void ClosePopUp()
	{
		popUpAnimtor.SetBool("open",false);
	}

	public void SetDropBarAnimation()
	{
		if(!barOpen)
		{
			blackgroundAnimator.SetBool("open",true);
			optionMenuAnimator.OpenCloseObjectAnimation();
			barOpen = true;
		}

	}

	public void SetCloseBarAnimation()
	{
		if(barOpen)
		{
			blackgroundAnimator.SetBool("open",false);
			popUpAnimtor.SetBool("open",false);
			// The same call opens the menu in SetDropBarAnimation, so barOpen keeps it
			// alternating.
			optionMenuAnimator.OpenCloseObjectAnimation();
			barOpen = false;
		}
		
		
	}
}
