/*
 * Once at start, fills the scoreboard labels with this level's saved data, loaded by LevelName.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class LevelScoreboard : MonoBehaviour {

    public string LevelName;

    public Text HighScore;
    public Text BestLevel;
    public Text TimesPlayed;

	// Use this for initialization
	public void Start () {
        
        Dictionary<string, object> levelData = ScoreSerializer.LoadGameData(LevelName);

        // A label is written only when its key exists and its Text is assigned. Absent data leaves
        // that label's existing text unchanged.
        if (levelData.ContainsKey("score") && HighScore != null)
        {
            HighScore.text = levelData["score"].ToString();
        }

        if (levelData.ContainsKey("level") && BestLevel != null)
        {
            BestLevel.text = levelData["level"].ToString();
        }

        if (levelData.ContainsKey("timesPlayed") && TimesPlayed != null)
        {
            TimesPlayed.text = levelData["timesPlayed"].ToString();
        }
	}
}
