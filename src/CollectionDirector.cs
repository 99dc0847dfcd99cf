/*
 * Builds the achievements screen from JSON, either saved under the "achievements" key at start or
 * passed to GetAchievementSuccess as a server response. Each entry shows a title, stat bonuses and
 * an icon fetched from its imageUrl. Entries call back into ShowInfo to fill and open the info
 * dialog, and Escape returns to the Profile scene.
 */
using System.Collections;
using LitJson;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class CollectionDirector : MonoBehaviour
{
    public Text ErrorText;
	/// <summary>
	/// Entry is a template cloned once per achievement, and each clone needs a CollectibleElement
	/// component; ListPanel is the parent the clones are added to.
	/// </summary>
	public RectTransform ListPanel, Entry, InfoDialog;
	public Text InfoName, InfoDescription;

    void Awake()
    {
        Screen.orientation = ScreenOrientation.Portrait;
    }

    // Use this for initialization
    void Start()
    {
        PopulateAchievementList(LitJson.JsonMapper.ToObject(PlayerPrefs.GetString("achievements")));
    }

    void Update()
	{
			if (Input.GetKeyDown (KeyCode.Escape)) {
					BackButton ("Profile");
			}
	}

    public void BackButton(string previousScene)
    {
        SceneManager.LoadScene(previousScene);
    }
	
	public void ShowInfo(string id, string name, string description)
	{
		InfoName.text = name;
		InfoDescription.text = description;
		InfoDialog.gameObject.SetActive(true);
    }

	public void GetAchievementSuccess(string responseData, object cbObject)
	{
        print("Get achievement successful");

        JsonData parsedResponse = JsonMapper.ToObject(responseData);
        // The achievements array sits under "data", and a response without that key leaves the
        // list unchanged.
        JsonData parsedData = parsedResponse["data"];

		if (parsedData.Keys.Contains("achievements"))
		{
			PopulateAchievementList(parsedData["achievements"]);
		}
	}

	public void GetAchievementFailure(int statusCode, int reasonCode, string statusMessage, object cbObject)
	{
		Debug.LogError(ErrorText.text = "Failed to get attributes from brainCloud");
		Debug.LogError(statusMessage);
	}
	
	private void PopulateAchievementList(JsonData data)
	{
        print("Popluating " + data.Count + " achievements to the list");

        for (int i = 0; i < data.Count; ++i)
		{
			RectTransform rect = Instantiate(Entry);
			// Passing false keeps the clone's local layout values instead of its world position,
			// so it sits in the list like the template.
			rect.SetParent(ListPanel, false);
			CollectibleElement element = rect.GetComponent<CollectibleElement>();
			element.Director = this;
            element.Name.text = data[i]["title"].ToString();
			element.Description = data[i]["description"].ToString();
            int atk = 0;
            int hp = 0;

            // ATK and HP in extraData are read as strings and parsed to integers. For ATK "5" and
            // HP "20" the label reads " +20 HP  +5 ATK", and a zero stat is left out.
            if (data[i].Keys.Contains("extraData") && data[i]["extraData"] != null)
            {
                JsonData extra = data[i]["extraData"];
                if (extra.Keys.Contains("ATK"))
                {
                    atk += int.Parse((string) extra["ATK"]);
                }
                if (extra.Keys.Contains("HP"))
                {
                    hp += int.Parse((string) extra["HP"]);
                }
            }

            string stats = string.Empty;
            if (hp != 0)
                stats += " +" + hp + " HP  ";
            if (atk != 0)
                stats += "+" + atk + " ATK";

            element.Buffs.text = stats;

            // Each icon downloads in its own coroutine, so entries appear at once and icons fill
            // in as their downloads finish.
            StartCoroutine(LoadIconImage(data[i]["imageUrl"].ToString(), element.Icon));
		}
	}

	IEnumerator LoadIconImage(string url, Image icon)
	{
		WWW www = new WWW(url);
		yield return www;
		// Each read of www.texture makes a new texture, so it is read once.
		Texture2D texture = www.texture;
		www.Dispose();
		Sprite sprite = Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(.5f,.5f), 100f); 
		icon.sprite = sprite;
    }
}
