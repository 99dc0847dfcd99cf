/*
 * Keeps per-game records in a static nested dictionary, saved as JSON under the PlayerPrefs key
 * "scoreData". Each accessor calls Load first, which reads storage once and then reuses the cached
 * dictionary. With nothing stored, it seeds three empty game entries without saving. StartedGame
 * counts plays and saves every time; UpdateScore keeps the best score and best level and saves
 * only when one rises.
 */
using UnityEngine;
using System.Collections.Generic;

public class ScoreSerializer
{
	static Dictionary<string, object> scoreData;

	public static Dictionary<string, object> RawScoreData
	{
		get
		{
			Load();
			return scoreData;
		}
	}

	public static Dictionary<string, object> LoadGameData(string game)
	{
		Load();

		// An unknown game gets a new empty dictionary in the cache, which is written out by the
		// next Save.
		if (scoreData.ContainsKey(game))
		{
			return scoreData[game] as Dictionary<string, object>;
		}
		else
		{
			Dictionary<string, object> gDict = new Dictionary<string, object>();
			scoreData[game] = gDict;
			return gDict;
		}
	}

    public static void StartedGame(string game)
    {
        Dictionary<string, object> gameDict = LoadGameData(game);

        if(gameDict.ContainsKey("timesPlayed") == false)
        {
            gameDict["timesPlayed"] = 1L;
        }
        else
        {
			// Counts stored here are long, and the cast relies on that type.
			gameDict["timesPlayed"] = (long)gameDict["timesPlayed"] + 1L;
        }

        Save();
    }
	
	public static void UpdateScore(string game, long score, long level)
	{
		Dictionary<string, object> gameDict = LoadGameData(game);

        bool changed = false;
		
		// If either key is missing, both are overwritten. For example, a stored score of 50 with
		// no level is replaced by the new score even when it is lower.
		if(gameDict.ContainsKey("score") == false || gameDict.ContainsKey("level") == false)
		{
			gameDict["score"] = score;
            gameDict["level"] = level;
            changed = true;
		}
		else
		{
			// The two records rise independently. With 80 and level 2 stored, an update of 60 and
			// level 3 keeps 80 and raises the level to 3.
			if((long)gameDict["score"] < score)
			{
				gameDict["score"] = score;
                changed = true;
			}

			if((long)gameDict["level"] < level)
			{
				gameDict["level"] = level;
                changed = true;
			}
		}

        if(changed == true)
            Save();
	}

	public static long GetHighestLevel(string game)
	{
		Dictionary<string, object> gDict = LoadGameData(game);

		// A game never recorded reports level 0.
		if(gDict.ContainsKey("level") == false)
			return 0;

		return (long)gDict["level"];
	}

	public static void Save()
	{
        // Writes the whole cache, covering all games, in one string.
        PlayerPrefs.SetString("scoreData", MiniJSON.Json.Serialize(scoreData));
        PlayerPrefs.Save();
	}

	public static void Load()
	{
		// Once cached, later changes to PlayerPrefs are not reread.
		if(scoreData != null)
			return;
        
        if(PlayerPrefs.HasKey("scoreData") == false)
        {
            scoreData = new Dictionary<string, object>();
            scoreData.Add("Arrow", new Dictionary<string, object>());
            scoreData.Add("Catapult", new Dictionary<string, object>());
            scoreData.Add("Telekinesis", new Dictionary<string, object>());
            return;
        }

        scoreData = MiniJSON.Json.Deserialize(PlayerPrefs.GetString("scoreData")) as Dictionary<string, object>;
	}
}
