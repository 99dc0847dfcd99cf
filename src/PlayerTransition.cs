/*
 * Fades a coloured box in front of the player. Enabling the component starts a fade-in, taking the
 * box from opaque to clear over FadeInTime.x seconds and then hiding it. Setting isFadeOut shows
 * the box and takes it from clear to opaque over FadeOutTime.x seconds, leaving it shown. Each
 * Vector2 holds the duration in x and the elapsed time in y, and both advance on unscaled time.
 */
using UnityEngine;

public class PlayerTransition : MonoBehaviour
{
	public GameObject TransitionBox;

	public bool isFadeIn;
	public bool isFadeOut;

	public Color TransitionColor = new Color( 0 , 0 , 0 , 1 );

	public Vector2 FadeInTime = new Vector2( 3 , 0 );
	public Vector2 FadeOutTime = new Vector2(1, 0);
	
	private void Start()
	{
		// OnEnable runs before Start, so isFadeIn is already true here and the first frame starts
		// fading in.
		isFadeOut = false;
		FadeInTime.y = 0f;
		FadeOutTime.y = 0f;

		TransitionBox.GetComponent<Renderer>().material.color = TransitionColor;
		TransitionBox.SetActive(true);
	}
	
	private void OnEnable()
	{
		isFadeIn = true;
	}
	
	private void Update()
	{
		if (isFadeIn == true)
			FadeIn ();

		if (isFadeOut == true)
			FadeOut ();
	}
	
	private void FadeIn()
	{
		// Alpha is taken before time is added, so the first frame is fully opaque. With a duration
		// of 3 and 1.5 elapsed, alpha is 0.5.
		TransitionBox.GetComponent<Renderer>().material.color = new Color( TransitionColor.r , TransitionColor.g , TransitionColor.b , 1 -  FadeInTime.y / FadeInTime.x );

		FadeInTime.y += Time.unscaledDeltaTime;
		
		if(FadeInTime.y > FadeInTime.x)
		{
			FadeInTime.y = 0;
			isFadeIn = false;
			TransitionBox.SetActive( false ) ;
		}
	}
	
	private void FadeOut()
	{
		if (TransitionBox.activeSelf == false)
		{
			// Alpha is set before activation so the box does not appear for a frame in an older
			// colour.
			TransitionBox.GetComponent<Renderer>().material.color = new Color( TransitionColor.r , TransitionColor.g , TransitionColor.b , FadeOutTime.y / FadeOutTime.x );
			TransitionBox.SetActive( true ) ;
		}

		TransitionBox.GetComponent<Renderer>().material.color = new Color( TransitionColor.r , TransitionColor.g , TransitionColor.b , FadeOutTime.y / FadeOutTime.x );
		
		FadeOutTime.y += Time.unscaledDeltaTime;
		
		if(FadeOutTime.y > FadeOutTime.x)
		{
			FadeOutTime.y = 0;
			isFadeOut = false;
		}
	}
}
