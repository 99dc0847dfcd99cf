/*
 * Switches between menus indexed by MENU values, animating changes by parenting outgoing and
 * incoming menus under an EasyTween's two children. history's top is the current menu; forward
 * moves push, back moves pop. previousMenu and nextMenu come from the admission matrix and are
 * only filled when NONE.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MainMenuManager : MonoBehaviour {
	public Animator animator;
	public Transform canvas;
	public GameObject[] menus;
	public MENU test;
	public EasyTween backAnimation;
	public EasyTween nextAnimation;
	public MENU currentMenu;
	private MENU previousMenu;
	private MENU nextMenu;
	
	/// <summary>
	/// Row is the current menu, column a reachable one, 1 meaning allowed; at 6 by 6, menus may
	/// hold at most six entries for GetNextMenu's loop.
	/// </summary>
	private int[,] admission = {{0,1,0,0,0,1},
								{1,0,1,0,0,0},
								{0,1,0,1,1,0},
								{0,0,1,0,0,1},
								{0,0,1,0,0,1},
								{1,0,0,1,1,0}};

	Stack<MENU> history = new Stack<MENU>();


	void Start () 
	{

		Screen.orientation = ScreenOrientation.Portrait;
		// GetInt returns 0 for an unset key, so the menu is shown unless automatic login was
		// stored; it is still positioned and pushed.
		if(PlayerPrefs.GetInt("automaticLogin") == 0)
		{
			menus[(int)currentMenu].SetActive(true);	
		}
			
		menus[(int)currentMenu].GetComponent<RectTransform>().localScale = Vector3.one;
		menus[(int)currentMenu].GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		history.Push(currentMenu);
		GetPreviousMenu();
		GetNextMenu();
	}
	void Update()
	{
		if(Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.LeftArrow))
		{
			ToPreviousMenu();
		}
		if(Input.GetKeyDown(KeyCode.RightArrow))
		{
			ToNextMenu((int)test);
		}
	}

	public void SetCurrentMenu(MENU menu)
	{
		menus[(int)currentMenu].SetActive(false);
		currentMenu = menu;
		menus[(int)currentMenu].SetActive(true);
		menus[(int)currentMenu].GetComponent<RectTransform>().localScale = Vector3.one;
		menus[(int)currentMenu].GetComponent<RectTransform>().anchoredPosition = Vector2.zero;

		history.Push(currentMenu);

		// Both lookups only fill empty slots, so the old menu's are cleared first.
		previousMenu = MENU.NONE;
		nextMenu = MENU.NONE;
		GetPreviousMenu();
		GetNextMenu();
	}

	public void ToAuthMenu()
	{
		SetAnimationPosition( (int)currentMenu, 	backAnimation.transform.GetChild(1));
		SetAnimationPosition( 0,					backAnimation.transform.GetChild(0));

		backAnimation.OpenCloseObjectAnimation();
		// History is emptied and the new current menu is not pushed, so the count check in
		// ToPreviousMenu blocks back moves until two entries exist again.
		history.Clear();

		
		previousMenu = MENU.NONE;

		currentMenu = MENU.USER_AUTHENTICATION;
		nextMenu = MENU.PLAYER_STATS;
	}

	public void ToNextMenu(int index)
	{
		if(currentMenu == MENU.LOAD_GAME)
			return;
		// Forward moves reverse the back layout: child 1 takes the incoming menu, child 0 the
		// current one.
		SetAnimationPosition( index, 				nextAnimation.transform.GetChild(1));
		SetAnimationPosition( (int)currentMenu,		nextAnimation.transform.GetChild(0));

		nextAnimation.OpenCloseObjectAnimation();


		SetNextMenu((MENU)index);
	}

	public void ToPreviousMenu()
	{
		//si el menu actual es el menu 0 no hacer nada
		// Nor when history holds no menu to return to, since SetBackMenu would refuse.
		if(currentMenu == MENU.USER_AUTHENTICATION || currentMenu == MENU.PLAYER_STATS || history.Count < 2)
			return;
		// Here child 1 holds the menu left and child 0 the one returned to, the history entry
		// beneath the current one that SetBackMenu makes current.
		SetAnimationPosition((int)currentMenu, 		 backAnimation.transform.GetChild(1));
		// Stack.ToArray lists from the top down, so element 1 is the entry under the current menu.
		SetAnimationPosition((int)history.ToArray()[1],  backAnimation.transform.GetChild(0));

		backAnimation.OpenCloseObjectAnimation();
		SetBackMenu();
	}
	

	public void StopAnimateWithParent(Transform parent)
	{
		foreach (Transform t in parent) 
		{
			// Each slot's first child returns under canvas; the one in the slot named CurrentPage
			// is deactivated first.
			if(t.name == "CurrentPage")
				t.GetChild(0).gameObject.SetActive(false);
			t.GetChild(0).transform.parent = canvas;
		}
	}

	public void SetAnimationPosition(int index, Transform parent)
	{
		menus[index].SetActive(true);
		menus[index].GetComponent<RectTransform>().SetParent(parent);


		menus[index].GetComponent<RectTransform>().anchoredPosition = Vector2.zero;
		menus[index].GetComponent<RectTransform>().localScale = Vector3.one;
	}

	//Admission Matrix Methods

	public void GetPreviousMenu()
	{
		if(previousMenu != MENU.NONE)
			return;
		if(currentMenu == MENU.USER_AUTHENTICATION)
		{
			previousMenu = MENU.NONE;
		}else
		{
			// Takes the lowest allowed menu below the current one: for current 2, row
			// {0,1,0,1,1,0} gives 1.
			for(int j = (int)currentMenu, k = 0; k< j ; k++)
			{
				if(admission[j,k] == 1)
				{
					previousMenu = (MENU)k;
					break;
				}
			}
		}
	}

	public void GetNextMenu()
	{
		if(nextMenu != MENU.NONE)
			return;
		if(currentMenu == MENU.LOAD_GAME)
		{
			nextMenu = MENU.NONE;
		}else
		{
			int r = (int)currentMenu;
			// The diagonal is all zero, so the scan effectively starts above the current menu: for
			// current 2 it picks 3.
			for(int j = r ,k = r ; k< menus.Length ; k++)
			{ 

				if(admission[j,k] == 1)
				{
					nextMenu = (MENU)k;
					break;
				}
			}
		}
	}
	
	//Flow Menu Methods
	public bool SetBackMenu()
	{
		if(history.Count > 1)
		{
			// The popped menu becomes nextMenu so a forward move can return to it.
			nextMenu = history.Pop();
			currentMenu = history.Peek();
			previousMenu = MENU.NONE;
			GetPreviousMenu();
			return true;
		}else
		{
			return false;
		}
	}

	public void SetNextMenu(MENU next)
	{
		history.Push(next);
		previousMenu = currentMenu; 
		currentMenu = next;
		nextMenu = MENU.NONE;
		GetNextMenu();
	}

	//Player Settings methods
	public void AllowLandScape()
	{
		Screen.orientation = ScreenOrientation.LandscapeLeft;
	}
}
