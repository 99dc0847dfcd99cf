/*
 * Runs the profile lobby, showing name, email, level, XP, high score with rank, armour and feather
 * colours, and the boosts earned from achievements. Right after login, Start fires four brainCloud
 * requests whose callbacks fill PlayerPrefs and then the UI; on later visits the UI is rebuilt
 * from PlayerPrefs alone. Either way, a positive "experiencePointsNew" is sent as an XP increment,
 * and its callback shows the congratulation panels, posts any new high score and refreshes the
 * next-level target. PlayerPrefs is the store shared by the callbacks, the helpers and other
 * scenes, and SaveData runs before each button-driven scene change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using BrainCloud;
using UnityEngine.SceneManagement;

/*--------------------------------------------------------------------------------------------------
*   Main Controller of the lobby screen. Load player to UI, update player name and XP.
*   Store along with Attributes on to brainCloud when leaving the lobby.
*   After successfully logged in the account, brainCloud also returns experience level and xp,
*   from which we save them to Playerprefs. The start() also checks 
*   if new experience points were earned in the game, if so it increments XP on the server.  
--------------------------------------------------------------------------------------------------*/

public class ProfileDirector : MonoBehaviour
{
    /// <summary>
    /// TutorialYouTubeID is replaced at runtime from the news achievement's extraData, so the
    /// Inspector value holds only until UpdateBuff sees that achievement.
    /// </summary>
    [Header("Links")]
    public string TutorialYouTubeID;

    /// <summary>
    /// NewsDate also comes from the news achievement; it is compared as a plain int with the
    /// "lastNewsDate" preference to decide whether the news dialog opens.
    /// </summary>
    public int NewsDate;

    [Header("Rewards")]
    public Vector2 XPFromAds;
    /// <summary>
    /// XP earned since the last successful upload, read from "experiencePointsNew";
    /// IncrementXPSuccess shows it as the new score and tests it against highXP.
    /// </summary>
    private int xpNew;

    /// <summary>
    /// Hue from 0 to 1 that SaveData rebuilds into the armour colour with fixed saturation 0.5 and
    /// brightness 0.7; GetAttributeSuccess sets it from the server attribute or from a random pick.
    /// </summary>
    public float armorHue { get; set; }
    /// <summary>
    /// Feather counterpart of armorHue, used the same way by SaveData.
    /// </summary>
    public float featherHue { get; set; }

    /// <summary>
    /// Cached values: the XP totals feed the XP text, and highXP and highRank feed the high-score
    /// line and the new-high-score test.
    /// </summary>
    private int currentXP;
    private int nextXP;
    private int oldXP;
    private int highXP;
    private int highRank;

    /// <summary>
    /// Compared with the level returned after an increment to decide whether the new-level panel
    /// opens.
    /// </summary>
    private int currentLV;

    /// <summary>
    /// True only after a fresh login, so the news dialog opens at most once per login even though
    /// UpdateBuff runs again whenever achievements are reloaded.
    /// </summary>
    private bool showNewsIfNew;

    public Text NameText;
    public Text EmailText;
    public InputField NameInputField;
    public Text LVText;
    public Text XPText;
    //***************Congrats Panel Text*****************
    public Text OldXPText;
    public Text NewXPText;
    public Text OldLVText;
    public Text NewLVText;
    public Text NewCollectibleText;
    //***************************************************
    public Text BuffText;

    public Text HighScoreText;
    
    public RectTransform CongratsPanel;
    public RectTransform NewLVPanel;
    public RectTransform NewCollectiblePanel;
    public RectTransform LogOutDialog;
    public RectTransform ExitDialog;
    public Text ErrorText;

    public Image ArmorImage;
    public Image FeatherImage;
    public Slider ArmorSlider;
    public Slider FeatherSlider;

    /// <summary>
    /// Only one of this pair is meant to be visible; Start shows VROnButton and hides VROffButton
    /// when VR mode is stored as off.
    /// </summary>
    public Button VROnButton;
    public Button VROffButton;


    public Text NewsText;
    public GameObject NewsDialog;

    void Awake()
    {
        // lock the screen to portrait
        Screen.orientation = ScreenOrientation.Portrait;
    }

    /*
     *  Called when Scene Loaded
     *      Loads player data from brainCloud right after login, otherwise from
     *      player preferences, and updates the UI
     *      * username               (string)
     *      * email                  (string)
     */
    void Start()
    {
        // verify if player has not logged in
        if (BrainCloudWrapper.GetBC().IsAuthenticated() == false)
        {
            // if not welcome screen
            SceneManager.LoadScene("Login");
        }
        else
        {
            // If player JUST logged in, load player attributes from brainCloud
            if (PlayerPrefs.HasKey("isJustLoggedIn") && PlayerPrefs.GetInt("isJustLoggedIn") == 1)
            {
                // These four requests are independent and their replies can come back in any
                // order; each callback writes PlayerPrefs and refreshes only its own part of the
                // UI.
                BrainCloudClient.Instance.PlayerStateService.GetAttributes(GetAttributeSuccess, GetAttributeFailure);
                BrainCloudClient.Instance.PlayerStatisticsService.GetNextExperienceLevel(GetNextExperienceLevelSuccess, GetNextExperienceLevelFailure);
                BrainCloudClient.Instance.GamificationService.ReadAchievedAchievements(true, GetAchievementSuccess, GetAchievementFailure);
                // The view is requested with 0 and 0 around the player, and the callback takes its
                // first entry as the player's own best score and rank.
                BrainCloudClient.Instance.SocialLeaderboardService.GetGlobalLeaderboardView("perGameXP", BrainCloudSocialLeaderboard.SortOrder.HIGH_TO_LOW, 
                                                                                            0, 0, false, GetLeaderboardViewSuccess, GetLeaderboardViewFailure);
                // Clearing the flag sends later returns to this scene down the PlayerPrefs-only
                // path.
                PlayerPrefs.SetInt("isJustLoggedIn", 0);
                // Lets UpdateBuff open the news dialog once for this login.
                showNewsIfNew = true;
            }
            else {      // if player has logged in before (data already loaded)
                // Update Xp UI
                UpdateXP();

                // Update Buffs UI
                UpdateBuff();

                // Update Feather Color UI
                UpdateFeatherColor();

                // Update Armor Color UI
                UpdateArmorColor();

                // Update Leaderboard Optionally
                UpdateHighScore();

            }

            // if new experience points were earned, increment XP
            if (PlayerPrefs.HasKey("experiencePointsNew") == false)
            {
                // The key is created as 0 so later reads have a defined value, and nothing is sent
                // this time.
                PlayerPrefs.SetInt("experiencePointsNew", 0);
            }
            else
            {
                // On the returning path, UpdateXP and UpdateHighScore have already loaded
                // currentLV and highXP from preferences before this increment is sent, and
                // IncrementXPSuccess compares against them.
                xpNew = PlayerPrefs.GetInt("experiencePointsNew");

                // if experience points is really new
                if (xpNew > 0)
                {
                    // increment experience points
                    BrainCloudClient.Instance.PlayerStatisticsService.IncrementExperiencePoints(xpNew, IncrementXPSuccess, IncrementXPFailure);
                }
            }

            // Update UI Name and Email
            NameText.text = PlayerPrefs.GetString("username");
            // Name and email are read from preferences on both paths.
            EmailText.text = PlayerPrefs.GetString("email");

            // Update VR Mode UI
            if (PlayerPrefs.GetInt("vrMode",1) == 0)
            {
                // "vrMode" defaults to 1 when it is missing, so the buttons are switched only when
                // VR mode was stored as 0; otherwise they keep their scene state.
                VROnButton.gameObject.SetActive(true);
                VROffButton.gameObject.SetActive(false);
            }
        }
    }

    /* Called by Unity every frame.
     */
    private void Update()
    {
        // Releasing X sends a fixed 101 XP through the same path as a finished game, and also
        // records it as "experiencePointsNew".
        if (Input.GetKeyUp("x"))
        {
            xpNew = 101;
			PlayerPrefs.SetInt("experiencePointsNew", xpNew);
			BrainCloudWrapper.GetBC().PlayerStatisticsService.IncrementExperiencePoints(xpNew, IncrementXPSuccess, IncrementXPFailure);
        }

        // Exit
		// Android return key
		if (Input.GetKeyDown(KeyCode.Escape)){
            // open Exit Dialog
            ExitDialog.SetAsLastSibling();
            // SetAsLastSibling puts the dialog last among its siblings, so it draws over them when
            // shown.
            ExitDialog.gameObject.SetActive(true);
        }
    }

	// ---------------------------------------------------------------------------------------
	// BUTTON CLICK EVENTS
	// ---------------------------------------------------------------------------------------

	/* Called by UI, turns off automatic login, saves player data
     *    and leads to welcome screen.
     */
	public void LogOut() 
    {
		PlayerPrefs.SetInt("automaticLogin", -1);       // offline mode

        // save armor color
        SaveData();

		SceneManager.LoadScene("Login");
	}

	/* Called by UI, saves player data and switches to connect scene,
     *    or to controller setup if the controller has not been set up yet
     */
	public void Connect()
	{
        // Colours and name are saved before the scene changes, because loading another scene
        // destroys this object and its UI.
        SaveData();

        // A controllerSetup value above 0 means setup was done; a missing key or 0 routes to
        // ControllerSetup first.
        if (PlayerPrefs.HasKey("controllerSetup") && PlayerPrefs.GetInt("controllerSetup") > 0)
        {
            SceneManager.LoadScene("Connect");
        } else {
            SceneManager.LoadScene("ControllerSetup");
        }
	}

	/* Called by UI, save VR Mode on/off to PlayerPrefs
	 *	  active: true when button clicked
	 */
	public void SetVRModeActive(bool active)
	{
		// Stored as 1 or 0, the encoding Start reads with a default of 1.
		PlayerPrefs.SetInt("vrMode", (active) ? 1 : 0);
	}

    /* Called by UI, Force Input Field get focus when clicked edit name text button
     */
    public void UpdateInputFieldText()
    {
        // Seeds the field with the current name, then focuses it so typing starts at once.
        NameInputField.text = NameText.text;
        NameInputField.ActivateInputField();
    }

    /* Called by Unity, saves the new name and updates brainCloud
	 *	name:  the new name
	 */
	public void UpdatePlayerName(string name)
	{
		// The name is kept locally even without a session; the server update is attempted only
		// when authenticated.
		PlayerPrefs.SetString("username", name);

		// if player's authenticated, update the brainCloud player name to reflect name changes
		if (BrainCloudWrapper.GetBC().IsAuthenticated())
		{
            // set player name in brainCloud
            BrainCloudWrapper.GetBC().PlayerStateService.UpdatePlayerName(NameText.text, UpdatePlayerNameSuccess, UpdatePlayerNameFailure);
        }
    }

    public void ShowNews()
    {
        // Recording the shown date stops the same news from opening automatically again, since
        // UpdateBuff opens news only when its date is newer.
        PlayerPrefs.SetInt("lastNewsDate", NewsDate);
        NewsDialog.SetActive(true);
    }


    public void PlayTutorial()
    {
        // Rotation is freed so the movie can play in landscape.
        Screen.orientation = ScreenOrientation.AutoRotation;
         // On a device, Handheld.PlayFullScreenMovie pauses Unity while the movie plays, so the
         // coroutine below resumes only after playback.
         Handheld.PlayFullScreenMovie(YoutubeVideo.Instance.RequestVideo(TutorialYouTubeID, 720));
        Debug.Log("The video only plays on mobile device, if you receive one big url on console all it's ok");
        // Restores the portrait lock after a short wait.
        StartCoroutine(SetScreenToPortrait());
    }

    /* Loads next scene after saving data
     */

    public void LoadSceneCollection()
    {
        SaveData();
        SceneManager.LoadScene("Collection");
    }

    public void LoadSceneLeaderboard() 
    {
        SaveData();
        SceneManager.LoadScene("Leaderboard");
    }

    // ---------------------------------------------------------------------------------------
	// ADD MORE BUTTON CLICK EVENTS
	// ---------------------------------------------------------------------------------------

	// go to forum
	public void GotoForum()
	{		
		// open forum page
		Application.OpenURL("http://www.solbezo.com/forum#!/battlez");
	}

	// go to the game's store page
	public void GotoRating()
	{		
		// open google play page
		Application.OpenURL("market://play.google.com/store/apps/details?id=com.Solbezo.BattleZVR");
	}

	// go to the publisher's apps
	public void GotoMoreApps()
	{		
		// open google play page
		Application.OpenURL("market://search?q=pub:Solbezo+Corp.");
	}

    // ---------------------------------------------------------------------------------------
    // ADS
    // ---------------------------------------------------------------------------------------

    public void PlayRewardedAds()
    {
    }

    // ---------------------------------------------------------------------------------------
    // SLIDER FUNCTIONS
    // ---------------------------------------------------------------------------------------
    public void UpdateArmorColor(float hue)
    {
        // Saturation 0.5 and brightness 0.7 match GetAttributeSuccess and SaveData, so only the
        // hue varies and a stored hex colour converts back to the same hue.
        HSBColor c = new HSBColor(hue, 0.5f, 0.7f);
        ArmorImage.GetComponent<Image>().color = c.ToColor();

        // Keeps the slider in step when the colour is set from loaded data.
        ArmorSlider.value = hue;
    }

    /// <summary>
    /// Same steps as UpdateArmorColor(float), applied to the feather image and slider.
    /// </summary>
    public void UpdateFeatherColor(float hue)
    {
        HSBColor c = new HSBColor(hue, 0.5f, 0.7f);
        FeatherImage.GetComponent<Image>().color = c.ToColor();

        FeatherSlider.value = hue;
    }

    public void ExitApp()
    {
        // Application.Quit has no effect inside the editor.
        Application.Quit();
    }

    // ---------------------------------------------------------------------------------------
	// SERVICE CLIENT REQUEST CALLBACKS
	// ---------------------------------------------------------------------------------------

	/* Success callback generated earlier for GetAttributes, called when GetAttributes is completed successfully
	 *	responseData: the response json string from the server
	 *	cbObject: an optional object from the initial request
	 */
	public void GetAttributeSuccess(string responseData, object cbObject)
	{				
		print("Get attributes successful");

		// in some versions, you'll want to use the generic json framework to parse these into specific objects.
		// this esp becomes true when you're saving/sending objects, as opposed to individual key-value pairs.

		JsonData jsonBundle = JsonMapper.ToObject(responseData);
        // The reply must hold data.attributes; each colour attribute there is a hex string.
        JsonData attributes = jsonBundle["data"]["attributes"];


        // get previously saved keys if exists
        if (attributes.Keys.Contains("armorColor"))     // if recently saved
        {
            JsonData color = attributes["armorColor"];
            PlayerPrefs.SetString("armorColor", color.ToString());
            // The hue is read back from the hex so it matches what SaveData will rebuild.
            armorHue = HSBColor.FromColor(HexColor.HexToColor(color.ToString())).h;
        } 
        else {                                          // else give player a new color
            // Without a stored colour a random hue is chosen; converting it to hex and back makes
            // armorHue equal the hue of the stored string rather than the raw random value.
            HSBColor c = new HSBColor(Random.value, 0.5f, 0.7f);
            PlayerPrefs.SetString("armorColor", HexColor.ColorToHex(HSBColor.ToColor(c)));
            armorHue = HSBColor.FromColor(HexColor.HexToColor(PlayerPrefs.GetString("armorColor"))).h;
        }

        // get previously saved keys if exists
        if (attributes.Keys.Contains("featherColor"))   // if previously saved
        {
            JsonData color = attributes["featherColor"];
            PlayerPrefs.SetString("featherColor", color.ToString());
            featherHue = HSBColor.FromColor(HexColor.HexToColor(color.ToString())).h;
        }
        else {                                          // else give player a new color
            // Same random-colour fallback as the armour.
            HSBColor c = new HSBColor(Random.value, 0.5f, 0.7f);
            PlayerPrefs.SetString("featherColor", HexColor.ColorToHex(HSBColor.ToColor(c)));
            featherHue = HSBColor.FromColor(HexColor.HexToColor(PlayerPrefs.GetString("featherColor"))).h;
        }

        // Update UI
        UpdateArmorColor(armorHue);
        // These calls also move the sliders to the loaded hues.
        UpdateFeatherColor(featherHue);
    }

	/* Failure callback generated earlier for GetAttributes
	 *	responseData: the response json string from the server
	 *	cbObject: an optional object from the initial request
	 */
	public void GetAttributeFailure(int statusCode, int reasonCode, string statusMessage, object cbObject)
	{	
		// when you use the service layer, errors will flow back here.

        Debug.LogError(ErrorText.text = "Failed to get attributes from brainCloud");
		Debug.LogError(statusMessage);
	}

    /* Success callback, called when GetExperienceLevels successfully return data from brainCloud.
     *    responseData: the response json string from the server
     *    cbObject: an optional object from the initial request
     */
    public void GetNextExperienceLevelSuccess(string responseData, object cbObject)
    {
        JsonData jsonObj = JsonMapper.ToObject(responseData);
        // Only the experience target of the next level is kept, as "experiencePointsNext".
        int nextXP = int.Parse(jsonObj["data"]["xp_level"]["experience"].ToString());
		// UpdateXP then redraws level and XP from preferences, so after an increment it shows the
		// totals that IncrementXPSuccess stored.
		PlayerPrefs.SetInt("experiencePointsNext", nextXP);

        // populate XP UI with data from brainCloud
        UpdateXP();
    }

    /* Failed callback, called when game fails to get experience level data from brainCloud.
     *    responseData: the response json string from the server
     *    cbObject: an optional object from the initial request
     */
    public void GetNextExperienceLevelFailure(int statusCode, int reasonCode, string statusMessage, object cbObject)
    {
        Debug.LogError(ErrorText.text = "Failed to get your XP. Please check network connection.");
        Debug.LogError(statusMessage);
    }

    /* Success callback generated earlier for ReadAchievedAchievements
     *	 responseData: the response json string from the server
     *	 cbObject: an optional object from the initial request
     * 	Incoming achievements data format: [{id, name, description, extraData}]
     */
    public void GetAchievementSuccess(string responseData, object cbObject)
    {
        // in some versions, you'll want to use the generic json framework to parse these into specific objects.
        // this esp becomes true when you're saving/sending objects, as opposed to individual key-value pairs.

        JsonData jsonBundle = JsonMapper.ToObject(responseData);
        // The achievements array is cached as a JSON string in "achievements", so UpdateBuff can
        // rebuild the boosts without a network call.
        JsonData data = jsonBundle["data"];

        // if data key exists
        if (data.Keys.Contains("achievements"))
        {
            // save achievements array
            PlayerPrefs.SetString("achievements", JsonMapper.ToJson(data["achievements"]));

            // update buff when new achievement is granted
            UpdateBuff();
        }
    }

	/* Called when fails to get achievement
	 *	responseData: the response json string from the server
	 *	cbObject: an optional object from the initial request
	 */
	public void GetAchievementFailure(int statusCode, int reasonCode, string statusMessage, object cbObject)
	{	
		// when you use the service layer, errors will flow back here.
		Debug.LogError(ErrorText.text = "Failed to get attributes from brainCloud");
		Debug.LogError(statusMessage);
	}
    
    /* Success callback, called when GetGlobalLeaderboardView successfully return data from brainCloud.
     *    responseData: the response json string from the server
     *    cbObject: an optional object from the initial request
     */
    public void GetLeaderboardViewSuccess(string responseData, object cbObject)
    {
        print("Get leaderboard view successful");

        // in some versions, you'll want to use the generic json framework to parse these into specific objects.
        // this esp becomes true when you're saving/sending objects, as opposed to individual key-value pairs.
        JsonData jsonBundle = JsonMapper.ToObject(responseData);

        // If "leaderboard" is missing or empty, the preferences are left alone and UpdateHighScore
        // shows the cached values.
        JsonData jsonLeaderboard = jsonBundle["data"];
        if (jsonLeaderboard.Keys.Contains("leaderboard") && jsonLeaderboard["leaderboard"].Count > 0)
        {
            // Entry 0 is read as the player's own score and rank.
            highXP = int.Parse(jsonLeaderboard["leaderboard"][0]["score"].ToString());
            highRank = int.Parse(jsonLeaderboard["leaderboard"][0]["rank"].ToString());

            PlayerPrefs.SetInt("experiencePointsHigh", highXP);
            PlayerPrefs.SetInt("experiencePointsRank", highRank);
        }

		print("HighXP: " + highXP + ", HighRank: " + highRank);
        
        // UpdateHighScore reloads from the preferences just written.
        UpdateHighScore();
    }

    /* Called when game fails to get leaderboard view data from brainCloud.
     *    responseData: the response json string from the server
     *    cbObject: an optional object from the initial request
     */
    public void GetLeaderboardViewFailure(int statusCode, int reasonCode, string statusMessage, object cbObject)
    {
        Debug.LogError(ErrorText.text = "Failed to get leaderboard view. Please check connection");
        Debug.LogError(statusMessage);
    }

    /* Success callback, called when 'IncrementExperiencePoints' returns data from brainCloud.
     *    responseData: the response json string from the server
     *    cbObject: an optional object from the initial request
     */
    public void IncrementXPSuccess(string responseData, object cbObject)
    {
        print("Increase XP Successful");

        // parse data from returned json object
        JsonData jsonObj = JsonMapper.ToObject(responseData);
        // experienceLevel and experiencePoints are the player's totals after the increment.
        int xpLevel = int.Parse(jsonObj["data"]["experienceLevel"].ToString());
        int xpPoints = int.Parse(jsonObj["data"]["experiencePoints"].ToString());

        // update xp
        NewXPText.text = xpNew.ToString("D5");

        // A single game's XP counts as a high score only when it beats highXP; for example, xpNew
        // 120 against highXP 90 posts 120 to "perGameXP".
        if (xpNew > highXP) { 
            print("New high score! " + xpNew);
            highXP = xpNew;
            PlayerPrefs.SetInt("experiencePointsHigh", xpNew);

            // record high score on brainCloud
            BrainCloudClient.Instance.SocialLeaderboardService.PostScoreToLeaderboard("perGameXP", highXP, 
                                                                                    string.Empty, PostLeaderboardSuccess, PostLeaderboardFailure);
            // Redraws the high-score line from the updated preference.
            UpdateHighScore();
        }

        // if new level is greater than previous
        if (xpLevel > currentLV)
        {
            
            // For example, with currentLV 3 and xpLevel 4 the panel shows 3 and 4, then currentLV
            // becomes 4, so another increment at the same level hides the panel.
            OldLVText.text = currentLV.ToString();
            NewLVText.text = (xpLevel).ToString();

            NewLVPanel.gameObject.SetActive(true);
            
            // update current experience level
            LVText.text = xpLevel.ToString();
            currentLV = xpLevel;
        }
        else
        {   // do not show new level panel
            NewLVPanel.gameObject.SetActive(false);
        }

        // if new achievements is granted
        JsonData rewards = jsonObj["data"]["rewards"];
        // Achievements unlocked by this increment appear under rewards.playerAchievements, and
        // their count drives the collectible panel.
        if (rewards.Keys.Contains("playerAchievements"))
        {
            int numAchievements = rewards["playerAchievements"].Count;

            // show new achievement panel
            NewCollectiblePanel.gameObject.SetActive(true);

            // update number of new achievements in text ui
			NewCollectibleText.text = NewCollectibleText.text.Replace("{0}", numAchievements.ToString());
            // A count of 1 reads "1 New Collectible" and a count of 2 reads "2 New Collectibles".
            if (numAchievements > 1) {
                NewCollectibleText.text = numAchievements.ToString() + " New Collectibles";
            } else {
                NewCollectibleText.text = numAchievements.ToString() + " New Collectible";
            }

            // update achievement buff
            BrainCloudClient.Instance.GamificationService.ReadAchievedAchievements(true, GetAchievementSuccess, GetAchievementFailure);
        }
        else
        {   // do not show new achievement panel
			NewCollectiblePanel.gameObject.SetActive(false);
        }

        // show congratulatory panel
        CongratsPanel.gameObject.SetActive(true);

        // get freashly updated experience level data from brainCloud
        currentXP = xpPoints;
        // Requests the new next-level target; its callback calls UpdateXP, which reads the
        // experience preferences written at the end of this method.
        BrainCloudWrapper.GetBC().PlayerStatisticsService.GetNextExperienceLevel(GetNextExperienceLevelSuccess, GetNextExperienceLevelFailure);

		// reset increment value
        PlayerPrefs.SetInt("experiencePointsNew", 0);
		// Cached totals that UpdateXP reads on this and later visits.
		PlayerPrefs.SetInt("experiencePoints", xpPoints);
		PlayerPrefs.SetInt("experienceLevel", xpLevel);

    }

    /* Failed callback, called when 'IncrementExperiencePoints' fail to return data from brainCloud.
     *    responseData: the response json string from the server
     *    cbObject: an optional object from the initial request
     */
    public void IncrementXPFailure(int statusCode, int reasonCode, string statusMessage, object cbObject)
    {
        // Failure leaves "experiencePointsNew" unchanged, so the same XP is sent again the next
        // time Start runs.
        Debug.LogError(ErrorText.text = "Failed to increase XP");
        Debug.LogError(statusMessage);
    }

    /* Success callback generated earlier for UpdateAttributes
	 *	responseData: the response json string from the server
	 *	cbObject: an optional object from the initial request
	 */
    public void UpdateAttributeSuccess(string responseData, object cbObject)
    {		

    }

	/* Failure callback generated earlier for UpdateAttributes
	 *	responseData: the response json string from the server
	 *	cbObject: an optional object from the initial request
	 */
	public void UpdateAttributeFailure(int statusCode, int reasonCode, string statusMessage, object cbObject)
	{	
		// when you use the service layer, errors will flow back here.
		Debug.LogError(ErrorText.text = "Failed to update attributes to brainCloud");
		Debug.LogError(statusMessage);
	}

    /* Success callback generated earlier for 'UpdatePlayerName'
     */
    public void UpdatePlayerNameSuccess(string responseData, object cbObject)
    {
    }

    /* Failure callback generated earlier for 'UpdatePlayerName'
     */
    public void UpdatePlayerNameFailure(int statusCode, int reasonCode, string statusMessage, object cbObject)
    {
        Debug.LogError(ErrorText.text = "Failed to update your name. Please check network connection.");
        Debug.LogError(statusMessage);
    }

    /* Success callback generated earlier for PostScoreToLeaderboard
	 *	 responseData: the response json string from the server
	 *	 cbObject: an optional object from the initial request
	 */
	public void PostLeaderboardSuccess(string responseData, object cbObject)
	{

	}

	/* Failure callback generated earlier for PostScoreToLeaderboard
	 * 	 responseData: the response json string from the server
	 *	 cbObject: an optional object from the initial request
	 */
	public void PostLeaderboardFailure(int statusCode, int reasonCode, string statusMessage, object cbObject)
	{
        Debug.LogError(ErrorText.text = "Failed to post leaderboard. Please check network connection.");
        Debug.LogError(statusMessage);
    }



    // ---------------------------------------------------------------------------------------
    // HELPER FUNCTIONS
    // ---------------------------------------------------------------------------------------

    /* Called when achieved achievements
     */
    private void UpdateBuff()
    {
        // Rebuilds the boosts from the achievements cached by GetAchievementSuccess.
        JsonData jsonObj = JsonMapper.ToObject(PlayerPrefs.GetString("achievements"));
        // The sums start at 0 on every call, so repeated calls do not pile up.
        int atkBoost = 0;
        int hpBoost = 0;

        for (int i = 0; i < jsonObj.Count; ++i)
        {
            // if extra data peoperty is in achievement list
            if (jsonObj[i].Keys.Contains("extraData"))
            {
                // get extra data json object
                JsonData extraData = jsonObj[i]["extraData"];
                // Skips entries whose extraData is a JSON null.
                if (extraData == null) continue;

                // apply boost to attack
                if (extraData.Keys.Contains("ATK"))
                {
                    // The cast requires ATK to be a JSON string such as "5"; the values from all
                    // achievements are added together.
                    atkBoost += int.Parse((string)extraData["ATK"]);
                }

                // apply boost to health
                if (extraData.Keys.Contains("HP"))
                {
                    // HP values are summed the same way.
                    hpBoost += int.Parse((string)extraData["HP"]);
                }

                // if newsBulletin is achieved in achievement list
                if (jsonObj[i]["id"].ToString() == "news")
                {
                    // update latest news date/description/tutorialYoutubeID to playerprefs
                    NewsText.text = jsonObj[i]["description"].ToString();
                    // The news achievement must carry date, tutorialYoutubeID and controllerURL in
                    // its extraData.
                    NewsDate = int.Parse(jsonObj[i]["extraData"]["date"].ToString());
                    TutorialYouTubeID = jsonObj[i]["extraData"]["tutorialYoutubeID"].ToString();
                    PlayerPrefs.SetString("controllerURL", jsonObj[i]["extraData"]["controllerURL"].ToString());

                    //if date of latest news is greater than the last news saved on playerprefs, show news
                    if (NewsDate > PlayerPrefs.GetInt("lastNewsDate") && showNewsIfNew)
                    {
                        // For example, a news date of 20 against a stored lastNewsDate of 15 opens
                        // the dialog once, and ShowNews then stores 20.
                        ShowNews();
                        showNewsIfNew = false;
                    }
                }
            }

            // update buff text bar
            string boostStr = string.Empty;
            if (hpBoost != 0) { boostStr += " +" + hpBoost + " HP  "; }
            if (atkBoost != 0) { boostStr += "+" + atkBoost + " ATK"; }

            // For example, HP "10" and "5" plus ATK "3" across achievements give " +15 HP  +3
            // ATK"; with no boosts the text is empty.
            BuffText.text = boostStr;
        }
    }

    /* Called when game starts, load experience points/level to UI from Playerprefs */
    private void UpdateXP()
    {
        /* populate XP UI with data from Playerprefs */
        currentLV = PlayerPrefs.GetInt("experienceLevel");
        // Preferences that are missing read as 0.
        currentXP = PlayerPrefs.GetInt("experiencePoints");
        nextXP = PlayerPrefs.GetInt("experiencePointsNext");

        // print to UI
        LVText.text = currentLV.ToString();
        // D5 pads to five digits, so 120 out of 500 shows "00120/00500".
        XPText.text = currentXP.ToString("D5") + "/" + nextXP.ToString("D5");
    }

    private void UpdateArmorColor()
    {
        // Turns the cached hex colour back into a hue and reuses the slider function to paint the
        // image and set the slider.
        string hexColor = PlayerPrefs.GetString("armorColor");
        float hue = HSBColor.FromColor(HexColor.HexToColor(hexColor)).h;
        UpdateArmorColor(hue);

    }

    private void UpdateFeatherColor()
    {
        string hexColor = PlayerPrefs.GetString("featherColor");
        float hue = HSBColor.FromColor(HexColor.HexToColor(hexColor)).h;
        UpdateFeatherColor(hue);

    }

    /* Called when game starts, load high score/ranking from PlayerPrefs */
    void UpdateHighScore()
    {
        // A missing key is created as 0 and the field keeps its current value instead of being
        // overwritten.
        if (PlayerPrefs.HasKey("experiencePointsHigh") == false)
            PlayerPrefs.SetInt("experiencePointsHigh", 0);                  // Initialize prefs value to 0
        else
            highXP = PlayerPrefs.GetInt("experiencePointsHigh");

        if (PlayerPrefs.HasKey("experiencePointsRank") == false)
            PlayerPrefs.SetInt("experiencePointsRank", 0);                  // Initialize prefs value to 0
        else
            highRank = PlayerPrefs.GetInt("experiencePointsRank");

        string output = highXP.ToString("D5");
        print("output: " + highXP.ToString());

        // Rank 0 means no known rank, so no suffix is added.
        if (highRank > 0)
        {
            // 11th, 12th and 13th take "th"
            bool isTeen = highRank % 100 >= 11 && highRank % 100 <= 13;
            // For example, 21 gives "(21st)", 112 gives "(112th)" because 112 % 100 is 12, and 3
            // gives "(3rd)"; with highXP 420 the text is "00420 (21st)".
            if (!isTeen && highRank.ToString().EndsWith("1")) { output += " (" + highRank + "st)"; }
            else if (!isTeen && highRank.ToString().EndsWith("2")) { output += " (" + highRank + "nd)"; }
            else if (!isTeen && highRank.ToString().EndsWith("3")) { output += " (" + highRank + "rd)"; }
            else { output += " ("  + highRank + "th)"; }
        }
        
        HighScoreText.text = output;
    }

    /* Store player prefs to instances */
    void SaveData()
    {
        // get body color from slider
        HSBColor c = new HSBColor(armorHue, 0.5f, 0.7f);                // Read current armorHue
        // Only the hues are kept; rebuilding each with the fixed saturation and brightness gives
        // the hex strings stored locally and on the server.
        string armorColor = HexColor.ColorToHex(c.ToColor());
        HSBColor fc = new HSBColor(featherHue, 0.5f, 0.7f);                // Read current featherHue
        string featherColor = HexColor.ColorToHex(fc.ToColor());
        // The attribute JSON is built by hand with the armorColor and featherColor keys that
        // GetAttributeSuccess reads back.
        string playerTint = "{\"armorColor\": \"" + armorColor + "\", \"featherColor\": \"" + featherColor + "\"}";

        // save to playerprefs
        PlayerPrefs.SetString("armorColor", armorColor);
        PlayerPrefs.SetString("featherColor", featherColor);
        // The name is taken from the displayed text, not from the input field.
        PlayerPrefs.SetString("username", NameText.text);

        // if authenticated, upload data to server
        if (BrainCloudWrapper.GetBC().IsAuthenticated())
        {
            // set player armor color in brainCloud
            BrainCloudWrapper.GetBC().PlayerStateService.UpdateAttributes(playerTint, false, UpdateAttributeSuccess, UpdateAttributeFailure);
            // Both uploads run in the background; their success callbacks do nothing and their
            // failures only show an error.
            BrainCloudWrapper.GetBC().PlayerStateService.UpdatePlayerName(NameText.text, UpdatePlayerNameSuccess, UpdatePlayerNameFailure);
        }
    }

    /* Set game to Portrait after a short delay to revert the effect of playing the youtube tutorial */
    IEnumerator SetScreenToPortrait()
    {
        // Runs once the paused movie playback has ended.
        yield return new WaitForSeconds(.01f);
        Screen.orientation = ScreenOrientation.Portrait;
    }

}
