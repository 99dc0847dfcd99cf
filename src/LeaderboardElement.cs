/*
 * Holds one leaderboard row's text fields, highlight image and player id, which
 * LeaderboardDirector fills in.
 */
using UnityEngine;
using UnityEngine.UI;

// for leaderboard director to attach player info
public class LeaderboardElement : MonoBehaviour
{
    public LeaderboardDirector Director;

    public string Id;
    
    public Text Rank;	// index
    public Text Name;	// key:player name
    public Text Score;  // key:score
    public Image Highlight;
}
