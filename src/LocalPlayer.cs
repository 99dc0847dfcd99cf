/*
 * Drives the local player as a scene-wide singleton. It fires the crossbow from controller or
 * touch input, moves the rig for instant or timed teleports, and runs the HUD: HP bar, XP and rank
 * text, damage and death overlays, the fade box and the field-of-view warning. Once
 * SetRemotePlayer supplies a RemoteBattlePlayer, Update pushes a preview and HP to it every frame,
 * and damage, FX and interaction calls are forwarded through it; until then those calls do
 * nothing. Equipment choices collect in a pending Photon hashtable that GotoStartingPosition or
 * EnterSettingRoom creates, SetPlayerEquipment edits, and ExitSettingRoom publishes as custom
 * properties.
 */
using Ximmerse.InputSystem;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Solbezo;
using UnityEngine.UI;

/// <summary>
/// Holds the state of the local player.
/// </summary>
public class LocalPlayer : MonoBehaviour
{
    /// <summary>
    /// Click fires the crossbow only while this is true and the death overlay is hidden.
    /// </summary>
    public  bool StarGame;


    /// <summary>
    /// Local player instance
    /// </summary>
    public static LocalPlayer Instance { get; private set; }

    /// <summary>
    /// A read-only property that exposes the local equipment list.
    /// </summary>
    public static EquipmentList AllEquipment { get { return Instance.equipmentList; } }

    [Header("Local Stats")]
    public string Name;
    /// <summary>
    /// BaseHP plus bonusStats.HP gives the maximum HP written into the network player's HP.y; HP.x
    /// holds the current value.
    /// </summary>
    public float BaseHP;
    /// <summary>
    /// Saved to the PlayerPrefs key "experiencePointsNew" on pause and on destroy, and shown as
    /// five zero-padded digits.
    /// </summary>
    public int XP;
    /// <summary>
    /// Loaded in Start from the PlayerPrefs key "experienceLevel", which gives 0 when the key has
    /// never been written.
    /// </summary>
    public int LV;
    /// <summary>
    /// While true, Update skips the network preview and the teleport stepping.
    /// </summary>
    public bool inSettingRoom { get; private set; }

    [Header("Rig")]
    public EquipmentList equipmentList;
    public MagicCursor MainCursor;
    public Transform Head;

    public Transform PowerUpAttachment;
    /// <summary>
    /// GetAim returns this camera's transform, and broadcast beams start from its position.
    /// </summary>
    public Camera AimCamera;
    public DamageCard DamageDisplay;
    public ShootingBeam AttackBeam;
    /// <summary>
    /// CheckFOV measures the angle from the AR camera's forward direction to this anchor.
    /// </summary>
    public Transform FOVHandAnchor;

    /// <summary>
    /// SpawnFX searches this list in order, so when two entries share an id the first one wins.
    /// </summary>
    [System.Serializable]
    public struct FXEntry
    {
        public string id;
        public GameObject prefab;
    }

    [Header("FXs")]
    public List<FXEntry> FX = new List<FXEntry>();

    [Header("Starting Position")]
    public Vector3 StartingPosition;
    public float StartingRadius;

    public ParticleSystem TeleportStreaks;
    public AudioClip TeleportSound;

    [Header("HUD")]
    public Image HPChart;
    public Text XPText;
    public Text LVText;
    public Text RankText;
    public Text NameText;
    public Image DamageOverlay;
    public Image DeathOverlay;
    public GameObject FOVWarning;
    /// <summary>
    /// Both values are in degrees: x limits the sideways (yaw) angle and y limits the vertical
    /// (pitch) angle.
    /// </summary>
    public Vector2 FOVTolerrance;
    /// <summary>
    /// FadeIn and FadeOut change the alpha of this object's material, then hide or show the object.
    /// </summary>
    public GameObject TransitionBox;

    [Header("Transition")]
    public Color TransitionColor = new Color(0.0f, 0.0f, 0.0f, 1.0f);
    /// <summary>
    /// x is the fade duration in seconds and y is the elapsed time, counted up by FadeIn or FadeOut
    /// and reset to 0 when the fade finishes.
    /// </summary>
    public Vector2 FadeInTime = new Vector2(3f, 0f);
    public Vector2 FadeOutTime = new Vector2(1f, 0f);
    public bool isFadeIn = false;
    public bool isFadeOut = false;


    [HideInInspector]
    public PlayerHUD hud;
    GameObject endGameBox;
    /// <summary>
    /// Holds equipment properties that have not been published yet; SetPlayerEquipment needs one of
    /// the setup methods to have created it.
    /// </summary>
    private ExitGames.Client.Photon.Hashtable updatedEquipmentData;
    /// <summary>
    /// Null until SetRemotePlayer runs and again after Disconnect; most network calls below check
    /// for null.
    /// </summary>
    private RemoteBattlePlayer networkPlayer;


    // Teleporting logic
    bool justTeleported;
    PlayerMotion playerMotion;
    Vector3 teleportTarget;
    /// <summary>
    /// At 0 a teleport is instant; above 0, Update moves the rig toward teleportTarget at this many
    /// units per second.
    /// </summary>
    float teleportSpeed;
    Transform ARAnchor;
    internal PlayerBonusStats bonusStats;

    // Updated In Online, Used for Logic
    internal bool equipmentUpdated;

    /// <summary>
    /// Unity's Awake function, used to initialize the Instance singleton.
    /// </summary>
    void Awake()
    {
        // Set here and in OnEnable, then cleared in OnDisable, so static accessors such as
        // AllEquipment need an enabled instance.
        Instance = this;
        // Removed again in OnDestroy, so the event list keeps no reference to a destroyed player.
        PhotonNetwork.OnEventCall += this.OnEvent;

        // The key is reset each launch and written back with the current XP on OnApplicationPause
        // and OnDestroy.
        PlayerPrefs.SetInt("experiencePointsNew", 0);

        //横屏
        Screen.orientation = ScreenOrientation.LandscapeLeft;
    }

    private void Start()
    {
        // Starts touch polling after 0.03 s and repeats it every 0.33 s, so a held touch calls
        // Click about three times a second.
        InvokeRepeating("InvokeClick", 0.03f, 0.33f);

        hud = GetComponent<PlayerHUD>();
        playerMotion = GetComponent<PlayerMotion>();
        bonusStats = GetComponent<PlayerBonusStats>();
        LV = PlayerPrefs.GetInt("experienceLevel");

        // Transform.Find looks only among Head's children; if none is named "ARCamera", ARAnchor
        // stays null and Update skips CheckFOV.
        ARAnchor = Head.Find("ARCamera");

        FOVWarning.SetActive(false);
        // Besides placing the rig, this call creates updatedEquipmentData and fills in the default
        // equipment.
        GotoStartingPosition();

        // OnEnable runs before Start and sets isFadeIn, so the box shown here fades out over
        // FadeInTime.x seconds.
        isFadeOut = false;
        FadeInTime.y = 0f;
        FadeOutTime.y = 0f;
        TransitionBox.GetComponent<Renderer>().material.color = TransitionColor;
        TransitionBox.SetActive(true);

        // The "D5" format pads with zeros, so 42 is shown as "00042".
        XPText.text = XP.ToString("D5");
    }

    private void Update()
    {
        // While this controller button is held, Click is called every frame, on top of the touch
        // polling.
        if (ControllerInputManager.GetButton(ControllerType.Controller, 79u))
        {
            Click();
        }

        if (networkPlayer != null && !inSettingRoom)
        {
            networkPlayer.UpdateClientPreview(this);
            // Right after a teleport, interpolation is off so remote copies snap instead of
            // sliding across the jump. Otherwise remote copies walk on the ground and jump in the
            // air.
            if (justTeleported)
                networkPlayer.SetAvatarInterpolationMode(RemoteBattlePlayer.AvatarInterpolationMode.None);
            else networkPlayer.SetAvatarInterpolationMode(playerMotion.OnGround ? RemoteBattlePlayer.AvatarInterpolationMode.Walking : RemoteBattlePlayer.AvatarInterpolationMode.Jumping);
            Instance.UpdateHP(networkPlayer.HP);

            // Disconnect clears networkPlayer, so this block stops running from the next frame.
            if (Input.GetKeyDown(KeyCode.Escape))
                Disconnect();

            //Keys to test damage:
            // H to deal fake self hurt
            // D to deal fake damage
            if (Input.GetKeyUp("d"))
                TakeDamage(-1, transform.position, 33);
            if (Input.GetKeyUp("h"))
                TakeDamage(-1, transform.position, -33);
            // AddXP reads the player's XP custom property and writes it back 100 higher.
            if (Input.GetKeyUp("x"))
                PhotonPlayer.Find(networkPlayer.playerID).AddXP(100);
        }

        // Only speed-based teleports reach this block; instant ones keep teleportSpeed at 0.
        if (justTeleported && teleportSpeed > 0 && !inSettingRoom)
        {
            if (!TeleportStreaks.isPlaying)
                TeleportStreaks.Play();

            // If close to target, stop teleporting
            var diff = teleportTarget - transform.position;
            // Distance to move this frame; at speed 10 and a frame time of 0.02 s, that is 0.2
            // units.
            var displacement = diff.normalized * teleportSpeed * Time.deltaTime;
            // If 0.15 units remain and the step is 0.2, the rig snaps to the target instead of
            // overshooting it.
            if (diff.magnitude < displacement.magnitude)
            {
                transform.position = teleportTarget;
                teleportSpeed = 0f;
                // Keeps justTeleported true for another 0.25 s, so remote copies stay snapped
                // while the rig comes to rest.
                StartCoroutine(FinishTeleporting());
                if (TeleportStreaks.isPlaying)
                    TeleportStreaks.Stop();
            }
            // If not close to target, teleport closer
            else transform.position += displacement;
        }

        if (isFadeIn) FadeIn();
        if (isFadeOut) FadeOut();

        // 检查视距
        if (ARAnchor != null) CheckFOV();
    }

    public Text t;
    private ControllerState ControllerState;

    /// <summary>
    /// Reads the controller state fresh on each call and fires while a finger is on the touch
    /// surface.
    /// </summary>
    private void InvokeClick()//只在手指触摸屏幕持续发送，计时器0.33s
    {
        ControllerState = InputManager.ControllerState;

        if (ControllerState.IsTouching)//手指触摸屏幕持续为true，松手为false
        {
            Click();
        }
    }

    /// <summary>
    /// Fires only when the game has started and the player is not showing as dead.
    /// </summary>
    void Click()
    {
        if (StarGame && !DeathOverlay.gameObject.activeSelf)
        {
            Crossbow.instance.Fire();
            Debug.LogError("设计");
        }
    }

    /// <summary>
    /// Unity calls this both when the app pauses and when it resumes, so XP is saved either way.
    /// </summary>
    void OnApplicationPause(bool paused)
    {
        print("Storing new XP");
        PlayerPrefs.SetInt("experiencePointsNew", XP);
    }

    void OnDestroy()
    {
        print("Storing new XP");
        PlayerPrefs.SetInt("experiencePointsNew", XP);
        PhotonNetwork.OnEventCall -= this.OnEvent;
    }

    /// <summary>
    /// Every time the component is re-enabled, the transition box fades out again.
    /// </summary>
    void OnEnable()
    {
        Instance = this;
        isFadeIn = true;
    }

    void OnDisable()
    {
        Instance = null;
    }

    /// <summary>
    /// With StartingPosition at the origin and StartingRadius 5, the rig goes to (0,0,-5); rotating
    /// 90° about the y-axis then moves it to (-5,0,0), and the rig turns with it.
    /// </summary>
    public void GotoStartingPosition()
    {
        teleportSpeed = 0;
        justTeleported = false;
        Teleport(StartingPosition + new Vector3(0, 0, -StartingRadius));
        transform.RotateAround(StartingPosition, Vector3.up, Random.Range(0.0f, 360.0f));

        // Undoes the FreezeAll that a WIN or LOSE state applies.
        gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;

        updatedEquipmentData = new ExitGames.Client.Photon.Hashtable();
        var ph = PhotonNetwork.player.customProperties;
        // Only missing keys go into the pending table, so choices already stored on the player are
        // never replaced with defaults. A stored value that is not an int fails the unboxing cast.
        if (!ph.ContainsKey("eqCrossbow"))
        {
            updatedEquipmentData.Add("eqCrossbow", 1);
            Equipment.settingRoomData.crossbowId = 1;
        }
        else Equipment.settingRoomData.crossbowId = (int)ph["eqCrossbow"];
        if (!PhotonNetwork.player.customProperties.ContainsKey("eqArmor"))
        {
            updatedEquipmentData.Add("eqArmor", 1);
            Equipment.settingRoomData.armorId = 1;
        }
        else Equipment.settingRoomData.armorId = (int)ph["eqArmor"];
        equipmentUpdated = true;

        // Publishes only the defaults added above; if both keys already existed, the table is
        // empty.
        PhotonNetwork.player.SetCustomProperties(updatedEquipmentData);

        // Revives the avatar at full HP: with BaseHP 100 and a bonus of 20, HP becomes (120, 120).
        if (networkPlayer != null)
        {
            networkPlayer.SendSetHidden(false);
            networkPlayer.HP.y = BaseHP + bonusStats.HP;
            networkPlayer.HP.x = networkPlayer.HP.y;
            networkPlayer.AllSpawnFX("Revive", transform.position, Quaternion.identity);
        }
    }

    // 进入设置房间
    public void EnterSettingRoom()
    {
        // Update skips the preview and teleport stepping from now until ExitSettingRoom.
        inSettingRoom = true;
        if (networkPlayer != null)
            networkPlayer.SendSetHidden(true);

        // Starts a fresh pending table; SetPlayerEquipment adds choices to it until
        // ExitSettingRoom publishes it.
        updatedEquipmentData = new ExitGames.Client.Photon.Hashtable();
        var ph = PhotonNetwork.player.customProperties;
        if (!ph.ContainsKey("eqCrossbow"))
        {
            updatedEquipmentData.Add("eqCrossbow", 1);
            Equipment.settingRoomData.crossbowId = 1;
        }
        else Equipment.settingRoomData.crossbowId = (int)ph["eqCrossbow"];
        if (!PhotonNetwork.player.customProperties.ContainsKey("eqArmor"))
        {
            updatedEquipmentData.Add("eqArmor", 1);
            Equipment.settingRoomData.armorId = 1;
        }
        else Equipment.settingRoomData.armorId = (int)ph["eqArmor"];
        equipmentUpdated = true;
    }

    public void ExitSettingRoom()
    {
        inSettingRoom = false;
        if (networkPlayer != null)
            networkPlayer.SendSetHidden(false);

        // Sets the position directly rather than through Teleport, so justTeleported stays as it
        // is and remote copies keep interpolating.
        transform.position = new Vector3(0, 0, -8);
        PhotonNetwork.player.SetCustomProperties(updatedEquipmentData);
    }

    public void ToggleSettingRoom()
    {
        if (inSettingRoom)
            ExitSettingRoom();
        else EnterSettingRoom();
    }

    /// <summary>
    /// bonusStats is fetched again here because this may run before Start has cached it.
    /// </summary>
    public void SetRemotePlayer(RemoteBattlePlayer player)
    {
        if (bonusStats == null) bonusStats = GetComponent<PlayerBonusStats>();
        networkPlayer = player;
        print(networkPlayer);
        // Sets full HP as BaseHP plus bonus, and the current HP to the same value.
        networkPlayer.HP.y = BaseHP + bonusStats.HP;
        networkPlayer.HP.x = networkPlayer.HP.y;
        NameText.text = networkPlayer.Name;
    }

    public void Disconnect()
    {
        PhotonNetwork.LeaveRoom();
        networkPlayer = null;
    }

    public Vector3 GetCursorPosition()
    {
        return MainCursor.transform.position;
    }

    public Transform GetAim()
    {
        return AimCamera.transform;
    }

    public void ShowDamageCard(Vector3 position, float damage)
    {
        DamageCard newDamageCard = Instantiate(DamageDisplay, position, Quaternion.identity) as DamageCard;
        newDamageCard.Damage = damage;
    }

    public Transform SPos;
    public Transform EPos;
    private Ray ray;

    /// <summary>
    /// The hit test ignores both parameters: its ray runs from SPos toward EPos.
    /// </summary>
    public void SpawnShootingBeam(Vector3 position, Vector3 target)
    {
        ray=new Ray(SPos.position, EPos.position-SPos.position);
        // canFire turns false after each shot and setcantfire turns it back on 0.3 s later.
        if (canFire)
        {
            Debug.LogError("iamjiujiujiu");
            // RaycastAll does not sort its hits by distance, so each break below stops at
            // whichever matching hit comes first in the array.
            RaycastHit[] hits=Physics.RaycastAll(ray);
            foreach(RaycastHit hit in hits)
            {
                if (hit.collider.gameObject.layer == 12)
                {
                    // GetRoot climbs to the top of the hierarchy, and the enemy type is chosen by
                    // a substring of the root's name; for example, "UndeadSoldier(Clone)" takes
                    // the first branch.
                    Transform root = GetRoot(hit.transform);

                    PowerUp p = null;
                    Undead undead = null;

                    if (root)
                    {
                        if (root.name.IndexOf("UndeadSoldier") > -1)
                        {
                            undead = root.GetComponent<UndeadSoldier>();
                        }
                        else if (root.name.IndexOf("UndeadPitcher") > -1)
                        {
                            undead = root.GetComponent<UndeadPitcher>();
                        }
                        else if (root.name.IndexOf("UndeadBoss") > -1)
                        {
                            undead = root.GetComponent<UndeadBoss>();
                        }
                    }

                    // Damaging an enemy ends the scan, so one shot hurts at most one enemy.
                    if (undead)
                    {
                        undead.takedamage();
                        break;
                    }

                    // Looks for an equip power-up first, then a consumable, on the hit transform
                    // itself rather than its root. There is no break here, so several pickups
                    // along the ray can all trigger.
                    p = hit.transform.GetComponent<PowerUpEquip>();
                    if (!p)
                        p = hit.transform.GetComponent<PowerUpConsume>();
                    if (p)
                    {
                        p.何志豪拿道具();
                    }
                }
                if (hit.collider.gameObject.layer == 5)
                {
                    // On this layer, the portal component sits on the collider's parent, and the
                    // first portal found ends the scan.
                    Transform t = hit.transform.parent;
                    if (t)
                    {
                        Portal p = t.GetComponent<Portal>();
                        if (p)
                        {
                            p.何志豪要飞上天上();
                            break;
                        }

                    }   
                }

            }
            // The beam visual spawns whether or not anything was hit.
            ShootingBeam beam = Instantiate(AttackBeam, position, Quaternion.identity) as ShootingBeam;
            beam.TargetPos = EPos.position;
            canFire = false;
            Invoke("setcantfire",0.3f);
        }

      
    }

    public bool canFire = true;
    void setcantfire()
    {
        canFire = true;
    }

    /// <summary>
    /// Without a network player nothing is broadcast, so no beam appears.
    /// </summary>
    public void SpawnShootingBeamForAll(Vector3 target)
    {
        if (networkPlayer != null)
            networkPlayer.AllSpawnShootingBeam(GetAim().position, target);
    }

    /// <summary>
    /// Searches FX for the id; an unknown id logs an error and spawns nothing. PlayerAttack
    /// components found in the spawned object get the owner's id.
    /// </summary>
    public void SpawnFX(int playerID, string id, Vector3 position, Quaternion rotation)
    {
        GameObject prefab = null;
        foreach (var entry in FX)
        {
            if (entry.id.Equals(id))
            {
                prefab = entry.prefab;
                break;
            }
        }
        if (prefab == null)
        {
            Debug.LogError("Attempting to spawn invalid FX: " + id);
            return;
        }

        GameObject spawned = Instantiate<GameObject>(prefab, position, rotation);
        PlayerAttack[] paList = spawned.transform.GetComponentsInChildren<PlayerAttack>();
        foreach (PlayerAttack pa in paList)
            pa.playerID = playerID;
    }

    /// <summary>
    /// When no position is given, the default is (0,0,0).
    /// </summary>
    public void SendInteraction(string id, GameObject target, Vector3 position = new Vector3())
    {
        if (networkPlayer != null)
            networkPlayer.Interact(id, target, position);
    }

    /// <summary>
    /// Damage is only forwarded; HP changes come back through networkPlayer.HP in Update.
    /// </summary>
    public void TakeDamage(int source, Vector3 contact, float damage)
    {
        if (networkPlayer != null)
            networkPlayer.TakeDamage(source, contact, damage);
    }

    /// <summary>
    /// Events with other codes are ignored. The payload is unboxed to int and then cast to
    /// GameState.
    /// </summary>
    void OnEvent(byte eventcode, object content, int senderid)
    {
        if (eventcode == LevelDirector.GameStateChangeEvent)
            OnGameStateChanged((GameState)(int)content);
    }

    /// <summary>
    /// WIN or LOSE freezes all rigidbody motion and shows the end dialog. PLAYING restores the
    /// rotation-only freeze, hides the dialog and refills HP.
    /// </summary>
    public void OnGameStateChanged(GameState newGameState)
    {
        // The director's state is updated for every state; only WIN, LOSE and PLAYING also change
        // the rig and the HUD.
        LevelDirector.Instance.CurrentState = newGameState;

        if (newGameState == GameState.WIN || newGameState == GameState.LOSE)
        {
            gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
            hud.ShowEndGameDialog(newGameState == GameState.WIN);
        }
        else if (newGameState == GameState.PLAYING)
        {
            gameObject.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeRotation;
            hud.HideEndGameDialog();

            // Refills current HP to the stored maximum.
            if (networkPlayer != null)
                networkPlayer.HP.x = networkPlayer.HP.y;
        }

    }

    /// <summary>
    /// Moves the rig at once; teleportSpeed 0 keeps Update's stepping block idle, and
    /// justTeleported clears 0.25 s later.
    /// </summary>
    public void Teleport(Vector3 position)
    {
        teleportSpeed = 0;
        transform.position = teleportTarget = position;
        justTeleported = true;
        StartCoroutine(FinishTeleporting());
    }
    public void Teleport(Vector3 position, float speed)
    {
        TeleportAtSpeed(position, speed);
    }

    void TeleportAtSpeed(Vector3 position, float speed)
    {
        // A FinishTeleporting still pending from an earlier teleport would end this one mid-flight.
        StopAllCoroutines();
        teleportSpeed = speed;
        justTeleported = true;
        teleportTarget = position;
        // Needs an AudioSource on this GameObject.
        GetComponent<AudioSource>().PlayOneShot(TeleportSound);
    }

    IEnumerator FinishTeleporting()
    {
        // The delay keeps remote interpolation set to None for a short time after a teleport.
        yield return new WaitForSeconds(0.25f);
        justTeleported = false;
    }

    /// <summary>
    /// Writes into the pending table and the setting-room cache. Cape and Feather change nothing
    /// except setting equipmentUpdated.
    /// </summary>
    public void SetPlayerEquipment(EquipmentType type, int id, Color color)
    {
        switch (type)
        {
            case EquipmentType.Crossbow: updatedEquipmentData["eqCrossbow"] = id;
                Equipment.settingRoomData.crossbowId = id;
                break;
            case EquipmentType.Armor: updatedEquipmentData["eqArmor"] = id;
                Equipment.settingRoomData.armorId = id;
                break;
            case EquipmentType.Cape: break;
            case EquipmentType.Feather: break;
        }

        equipmentUpdated = true;
    }

    /// <summary>
    /// Also restarts the XP text's "Bounce" animation.
    /// </summary>
    public void UpdateStats(int xp)
    {
        XP = xp;
        XPText.text = XP.ToString("D5");
        XPText.GetComponent<Animator>().Play("Bounce");
    }

    /// <summary>
    /// x is current HP and y is maximum HP; (30, 120) fills the bar to 0.25, and the clamp keeps
    /// overheal at a full bar.
    /// </summary>
    public void UpdateHP(Vector2 HP)
    {
        HPChart.fillAmount = Mathf.Clamp01(HP.x / HP.y);
    }

    public void UpdateRank(int rank)
    {
        RankText.text = rank.ToString();
    }

    public void DamageEffect()
    {
        DamageOverlay.gameObject.SetActive(true);
        DamageOverlay.GetComponent<Animator>().SetTrigger("Damage");
    }

    public void UnhideDeathOverlay()
    {
        DeathOverlay.gameObject.SetActive(true);
    }
    public void HideDeathOverlay()
    {
        DeathOverlay.gameObject.SetActive(false);
    }


    /// <summary>
    /// Alpha falls from 1 to 0; with a duration of 3 and 1.5 s elapsed, alpha is 0.5. Unscaled time
    /// keeps the fade running when timeScale is 0.
    /// </summary>
    void FadeIn()
    {
        TransitionBox.GetComponent<Renderer>().material.color = new Color(TransitionColor.r, TransitionColor.g, TransitionColor.b, 1f - FadeInTime.y / FadeInTime.x);
        FadeInTime.y += Time.unscaledDeltaTime;
        if (FadeInTime.y > FadeInTime.x)
        {
            FadeInTime.y = 0f;
            isFadeIn = false;
            TransitionBox.SetActive(false);
        }
    }

    /// <summary>
    /// Alpha rises from 0 to 1, and the box stays visible when the fade finishes.
    /// </summary>
    void FadeOut()
    {
        if (!TransitionBox.activeSelf)
        {
            TransitionBox.GetComponent<Renderer>().material.color = new Color(TransitionColor.r, TransitionColor.g, TransitionColor.b, FadeOutTime.y / FadeOutTime.x);
            TransitionBox.SetActive(true);
        }
        TransitionBox.GetComponent<Renderer>().material.color = new Color(TransitionColor.r, TransitionColor.g, TransitionColor.b, FadeOutTime.y / FadeOutTime.x);
        FadeOutTime.y += Time.unscaledDeltaTime;
        if (FadeOutTime.y > FadeOutTime.x)
        {
            FadeOutTime.y = 0f;
            isFadeOut = false;
        }
    }

    /// <summary>
    /// Needs networkPlayer to be set; this call has no null check.
    /// </summary>
    public void LoseGame()
    {
        networkPlayer.Kill("You Lose", "The gate was destroyed");
    }

    void CheckFOV()
    {
        // Projecting onto the plane whose normal is the camera's right axis keeps only the
        // vertical offset, so xAngle is pitch. The next line uses the up axis, so yAngle is yaw.
        float xAngle = Vector3.Angle(ARAnchor.forward, Vector3.ProjectOnPlane(FOVHandAnchor.position - ARAnchor.position, ARAnchor.right));
        float yAngle = Vector3.Angle(ARAnchor.forward, Vector3.ProjectOnPlane(FOVHandAnchor.position - ARAnchor.position, ARAnchor.up));

        if (xAngle > FOVTolerrance.y || yAngle > FOVTolerrance.x)
            FOVWarning.SetActive(true);
        else FOVWarning.SetActive(false);
    }

    /// <summary>
    /// Recurses up through the parents and returns the topmost transform, or trans itself when it
    /// has no parent.
    /// </summary>
    public Transform GetRoot(Transform trans)
    {
        if (trans.parent != null)
        {
            return GetRoot(trans.parent);
        }
        else
        {
            return trans;
        }
    }
}
