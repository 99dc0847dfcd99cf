// Stand-in for the EasyTween UI animation asset: a tween that alternates between open and closed.
using UnityEngine;

public class EasyTween : MonoBehaviour
{
	bool opened;

	// Plays the open animation when closed and the close one when open (no motion here: only the state flips).
	public void OpenCloseObjectAnimation() { opened = !opened; }

	// Host side: whether the last animation played was the open one.
	public bool IsObjectOpened() { return opened; }
}
