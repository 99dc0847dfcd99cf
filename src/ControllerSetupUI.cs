/*
 * Controller setup screen shown in portrait. Picking a version saves it under realControlVersion
 * and moves to DoneScene, while Escape or Back goes to BackScene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ControllerSetupUI : MonoBehaviour
{
    public string BackScene;
    public string DoneScene;

	// Use this for initialization
	void Awake () 
    {
        Screen.orientation = ScreenOrientation.Portrait;
    }
	
	// Update is called once per frame
	void Update ()
	{
			if (Input.GetKeyDown (KeyCode.Escape)) {
					Back ();
			}
	}
    public void Back()
    {
        SceneManager.LoadScene(BackScene);
    }
	
	public void SetControllerVersion(int version)
	{	
		PlayerPrefs.SetInt("realControlVersion", version);
        SceneManager.LoadScene(DoneScene); 

        print("Send customEvent " + version);
    }
	
	public void GotoControllerURL()
	{
        // The link is read from a saved preference rather than fixed here.
        Application.OpenURL(PlayerPrefs.GetString("controllerURL"));
	}
	
	/// <summary>
	/// A true answer saves 0 under controllerSetup and false saves 1.
	/// </summary>
	public void ToggleRemember(bool answer)
	{
		if (answer)
			PlayerPrefs.SetInt("controllerSetup", 0);
		else
			PlayerPrefs.SetInt("controllerSetup", 1);
	}
}
