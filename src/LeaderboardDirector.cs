/*
 * Shows one page of a global leaderboard for the signed-in player, and sends anyone without a
 * session back to the Login scene. Start sends a single page request. The success callback takes
 * the "leaderboard" array from the reply, and PopulateLeaderboardList clones the Entry prototype
 * once per row under ListPanel and fills its LeaderboardElement. The row whose playerId matches
 * the "userID" preference is highlighted, and its rank is written to "experiencePointsRank", the
 * key the profile screen reads for its rank display.
 */
using UnityEngine;
using UnityEngine.UI;

using LitJson;
using BrainCloud;

using UnityEngine.SceneManagement;

/*--------------------------------------------------------------------------------------------------
Retrieves and displays a page of the global "perGameXP" leaderboard from brainCloud. Each entry
shows the rank, player name and score, and the current player's row is highlighted.

You can find the full documentation for response data at:
http://getbraincloud.com/apidocs/apiref/#c-leaderboardservicebc
----------------------------------------------------------------------------------------------------*/

public class LeaderboardDirector : MonoBehaviour
{
    /// <summary>
    /// Shows failure messages to the player; each failure callback sets it and logs the same text
    /// in one expression.
    /// </summary>
    public Text ErrorText;

    /// <summary>
    /// Parent that receives every cloned row; its own layout decides where the rows appear.
    /// </summary>
    public RectTransform ListPanel;
    /// <summary>
    /// Prototype row that is cloned once per leader; it must carry a LeaderboardElement component.
    /// </summary>
    public RectTransform Entry;

    private void Awake()
    {
        // Awake runs before Start, so the scene is already locked to portrait before any rows are
        // built.
        Screen.orientation = ScreenOrientation.Portrait;
    }
    
    private void Start()
    {
        // Without a session the leaderboard request cannot be made, so the player is sent to log
        // in instead.
        if (!BrainCloudWrapper.GetBC().IsAuthenticated())
        {
            SceneManager.LoadScene("Login");
        }
        else
        {
            // Asks for the "perGameXP" board sorted highest score first, covering entries from
            // index 0 to 49; the reply arrives later on one of the two callbacks.
            BrainCloudClient.Instance.SocialLeaderboardService.GetGlobalLeaderboardPage("perGameXP", BrainCloudSocialLeaderboard.SortOrder.HIGH_TO_LOW, 0, 49, false, GetLeaderboardSuccess, GetLeaderboardFailure);
        }
    }

    void Update()
    {
        // Android return key
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            // Escape is the Android back key, so it returns to the Profile scene the same way the
            // on-screen back button does.
            BackButton("Profile");
        }
    }

    /* Loads specified scene 
	 * previousScene: scene you want to load
	 */
    public void BackButton(string previousScene)
    {
        // previousScene must name a scene that is included in the build.
        SceneManager.LoadScene(previousScene);
    }

    /* Success callback generated earlier for GetGlobalLeaderboardPage
	 *	 responseData: the response json string from the server
	 *	 cbObject: an optional object from the initial request
	 */
    public void GetLeaderboardSuccess(string responseData, object cbObject)
    {
        print("Get leaderboard successful");

        // parse data from returned json object
        JsonData jsonObj = JsonMapper.ToObject(responseData);
        // Everything this callback uses sits under the reply's "data" object.
        JsonData data = jsonObj["data"];

        // if leaderboard key is in data
        if (data.Keys.Contains("leaderboard"))
        {
            // get leaderboard from data
            JsonData leaders = data["leaderboard"];

            // populate scrollview ui with returned information
            PopulateLeaderboardList(leaders);
        }
    }

    /* Failure callback generated earlier for GetGlobalLeaderboardPage
	 * 	 responseData: the response json string from the server
	 *	 cbObject: an optional object from the initial request
	 */
    public void GetLeaderboardFailure(int statusCode, int reasonCode, string statusMessage, object cbObject)
    {
        // The assignment inside the call shows the message on screen and passes the same text to
        // the log.
        Debug.LogError(ErrorText.text = "Failed to get leaderboard from the cloud");
        // statusMessage carries the server's own reason, which is logged separately from the fixed
        // on-screen text.
        Debug.LogError(statusMessage);
    }

    /* Creates new leaderboard entry for each leader returned from the cloud
	 *	data: leaderboard array returned from the get leaderboard method call
	 */
    void PopulateLeaderboardList(JsonData data)
    {
        // data is the JSON array of leaders, so Count is the number of rows about to be created.
        print("Popluating " + data.Count + " leaders to leaderboard");
        
        for (int i = 0; i < data.Count; ++i)
        {
            // create leaderboard entry using predefined prototype
            RectTransform newEntry = Instantiate(Entry);
            // Passing false keeps the prototype's local layout values instead of its world
            // position, so the row fits the panel.
            newEntry.SetParent(ListPanel, false);

            // get entry object and save leader data
            LeaderboardElement newLeader = newEntry.GetComponent<LeaderboardElement>();
            // Gives the row a link back to this director.
            newLeader.Director = this;
            // Each leader object must carry rank, name, score and playerId; ToString turns the
            // JSON values, numbers included, into display text.
            newLeader.Rank.text = data[i]["rank"].ToString();               // index
            newLeader.Name.text = data[i]["name"].ToString(); // key:player name
            newLeader.Score.text = data[i]["score"].ToString();             // key:score
            // The id is kept for the highlight check below.
            newLeader.Id = data[i]["playerId"].ToString();                  // playerId

            // highlight player row
            if (newLeader.Id == PlayerPrefs.GetString("userID"))
            {
                // Only the current player's row shows the highlight.
                newLeader.Highlight.gameObject.SetActive(true);
                // Stores the player's rank from this page in the preference that
                // ProfileDirector.UpdateHighScore reads, so a rank of 21 later shows as "(21st)".
                PlayerPrefs.SetInt("experiencePointsRank", int.Parse(data[i]["rank"].ToString()));

            } else {
                // Other rows hide the highlight explicitly, because each clone starts with
                // whatever state the prototype had.
                newLeader.Highlight.gameObject.SetActive(false);
            }
        }
    }

}
