/*
 * Shows one tutorial page at a time, the one indexed by Progress. Next and Back move the index,
 * and Skip jumps to the last page. Moving past the last page, or skipping, destroys the entry
 * phase object. updatePages also picks the buttons: the first page shows Next and Skip, middle
 * pages add Back, and the last page shows Back and Start.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class EntryPhaseDirector : MonoBehaviour
{
    public GameObject           EntryPhase;
	public Canvas EntryCanvas;
    public Canvas[]             TutorialCanvases;
    public RectTransform[]      Pages;

	public int Progress;

    public Button   BackButton;
    public Button   NextButton;
    public Button   SkipButton;
    public Button   StartButton;

	void Start()
	{
		updatePages();
	}

	public void Next()
	{
		Progress++;
		if (Progress < Pages.Length)
		{
			updatePages();
		}
		else
		{
			startGame();
		}
	}

	public void Back()
	{
		// From page 1 this reaches 0; the else branch also pulls any lower value back to 0 before
		// the refresh.
		Progress--;
		if (Progress > 0)
		{
			updatePages();
		}
		else
		{
			Progress = 0;
		}
		updatePages();
	}

	public void Skip()
	{
		// Progress is set to the last page before the entry phase is destroyed, matching what
		// finishing with Next leaves.
		Progress = Pages.Length-1;
		startGame();
	}

	private void updatePages()
	{
		// A negative index is clamped and returns without changing page or button visibility.
		if (Progress < 0)
		{
			Progress = 0;
			return;
		}
		for (int i = 0; i < Pages.Length; i++)
		{
			if (i != Progress)
			{
				Pages[i].gameObject.SetActive(false);
			}
			else
			{
				Pages[i].gameObject.SetActive(true);
			}
		}
		if (Progress == 0)
		{
			BackButton.gameObject.SetActive(false);
			NextButton.gameObject.SetActive(true);
			SkipButton.gameObject.SetActive(true);
			StartButton.gameObject.SetActive(false);
		}
		else if (Progress > 0 && Progress < Pages.Length - 1)
		{
			BackButton.gameObject.SetActive(true);
			NextButton.gameObject.SetActive(true);
			SkipButton.gameObject.SetActive(true);
			StartButton.gameObject.SetActive(false);
		}
		else
		{
			BackButton.gameObject.SetActive(true);
			NextButton.gameObject.SetActive(false);
			SkipButton.gameObject.SetActive(false);
			StartButton.gameObject.SetActive(true);
		}
	}

		private void startGame() {
				Destroy (EntryPhase);
				
		}
    
}
