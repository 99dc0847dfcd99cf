/*
 * Totals the ATK and HP bonuses found in the extraData of saved achievement JSON, then shows them
 * in BonusText. The totals are built in Awake so Attack and HP are ready before Start.
 */
using System;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class PlayerBonusStats : MonoBehaviour
{
    public float Attack;
    public float HP;
    public Text BonusText;

    void Awake()
    {
        Attack = 0f;
		HP = 0f;

        string s = PlayerPrefs.GetString("achievements");
        // With no saved achievements both totals stay at zero and the label ends up empty.
        if (string.IsNullOrEmpty(s))
        {
            return;
        }

        JsonData parsedAchievements = JsonMapper.ToObject(s);

        for (int i = 0; i < parsedAchievements.Count; i++)
        {
            if (parsedAchievements[i].Keys.Contains("extraData"))
            {
                JsonData extra = parsedAchievements[i]["extraData"];
                if (extra == null)
                {
                    continue;
                }
                if (extra.Keys.Contains("ATK"))
                {
                    Attack += int.Parse((string) extra["ATK"]);
                }
                if (extra.Keys.Contains("HP"))
                {
                    HP += int.Parse((string) extra["HP"]);
                }
            }
        }
    }


    void Start()
    {
        string stats = string.Empty;


        // For bonuses of ATK 5 and HP 20 the label reads "+5 ATK  +20 HP"; a zero total is
        // skipped.
        if (Attack != 0)
            stats += "+" + Attack + " ATK ";
		
		if (HP != 0)
			stats += " +" + HP + " HP";

        BonusText.text = stats;
    }
}
