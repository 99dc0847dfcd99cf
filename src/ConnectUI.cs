/*
 * Drives the room-join screen. The name field starts as "Random", and a toggle swaps it between
 * that and the last typed room name. JoinOrCreate copies saved profile values onto the Photon
 * player, then joins a random room or a hidden named one. When Photon reports the room joined, the
 * screen turns landscape and loads Level0.
 */
using UnityEngine;
using MaterialUI;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class ConnectUI : MonoBehaviour
{
	public byte MaxPlayersPerRoom = 6;
	public string lastRoomName = "Middlefield";
	public InputField roomName;
	public Button button;
    public Text error;
	public GameObject load;
    private ControllerState ControllerState;

	void Start ()
	{
        // A saved name replaces the default only when it is non-empty, so the toggle has something
        // to restore.
        if (PlayerPrefs.HasKey("lastRoomName") && PlayerPrefs.GetString("lastRoomName") != string.Empty)
            lastRoomName = PlayerPrefs.GetString("lastRoomName");

        roomName.text = "Random";
        roomName.GetComponent<InputFieldConfig>().RefreshInputField();
	}

    void Update()
    {
        this.ControllerState = InputManager.ControllerState;

        // The middle mouse button or a controller touch leaves for the scene at build index 1.
        if (Input.GetMouseButtonDown(2) || ControllerState.TouchDown) {
            SceneManager.LoadSceneAsync(1);
		}
    }

	public void JoinOrCreate()
	{
        Debug.LogError("here");
		if (string.IsNullOrEmpty(roomName.text))
		{
			print("Please enter a room name!");
            if (error)
                error.text = "Please enter a room name!";
            return;
		}

        PhotonNetwork.playerName = PlayerPrefs.GetString("username");

        //Clear data from last time
        PhotonNetwork.player.SetXP(0);
        PhotonNetwork.player.SetLV(PlayerPrefs.GetInt("experienceLevel"));
        PhotonNetwork.player.SetArmorColorHex(PlayerPrefs.GetString("armorColor"));
        PhotonNetwork.player.SetFeatherColorHex(PlayerPrefs.GetString("featherColor"));
        PlayerPrefs.SetInt("experiencePointsNew", 0);
		
		// The literal text "Random" always means a random room, even when typed by hand.
		if (roomName.text == "Random")
		{
			PhotonNetwork.JoinRandomRoom();
		}
		else
		{
			// A room that is not visible is left out of lobby listings, so players reach it only
			// by its exact name, and it holds at most MaxPlayersPerRoom players.
			RoomOptions options = new RoomOptions() { isVisible = false, maxPlayers = MaxPlayersPerRoom };
			PhotonNetwork.JoinOrCreateRoom(roomName.text, options, TypedLobby.Default);
            PlayerPrefs.SetString("lastRoomName", roomName.text);
		}
	}
	
	public void OnToggleRandom(Toggle t)
	{
		if (t.isOn)
		{
            lastRoomName = roomName.text;
			roomName.text = "Random";
			roomName.interactable = false;
            roomName.DeactivateInputField();
            roomName.GetComponent<InputFieldConfig>().RefreshInputField();
		}
		else
		{
            roomName.text = lastRoomName;
            roomName.interactable = true;
            roomName.ActivateInputField();
		}	
    }

	public void OnJoinedRoom()
	{
        Screen.orientation = ScreenOrientation.LandscapeLeft;

        PhotonNetwork.LoadLevel("Level0");
    }
}
