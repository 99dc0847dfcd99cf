using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Scene singleton that owns the game state, the timer, the player list and the ranking.
/// </summary>
public class LevelDirector : MonoBehaviour {

    // event classes

    public const byte GameStateChangeEvent = 5; // photon event to change game state

	// Events that fire when the game state changes to a particular state
    public delegate void LevelEvent();
	
	[Header("Stats")]
	public GameState CurrentState;
	public float TimeElapsed;
	public SpawnInventory SpawnInv;
    public Gate MainGate;

    [Header("Timer")]
    public bool TimerOn = true;


    public event LevelEvent KillAll;

    // singleton instance:
    public static LevelDirector Instance { get; private set; }

    /// <summary>Store pointers to players</summary>
    private List<RemoteBattlePlayer> playerList = new List<RemoteBattlePlayer>();
    
    /// <summary>
    /// A second director destroys itself straight away, so Instance keeps the first one.
    /// </summary>
    void Awake()
	{
		Screen.orientation = ScreenOrientation.Portrait;


        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }

        LevelDirector.Instance = this;

        // reset the timer
        this.TimerOn = false;


	}

    // Use this for initialization
    void Start()
    {
        Reset();
        // The timer waits for the instructions to be dismissed (InstructionBehavior.OnOkay).
        this.TimerOn = false;
        SpawnInv.Reset();
    }

    // Update is called once per frame
    void Update()
    {
        UpdateTimer();

        if (Input.GetKeyUp("l"))
            TriggerGameStateChange(GameState.LOSE);

        if (Input.GetKeyUp("n"))
            TriggerGameStateChange(GameState.WIN);

        // The l, n and k keys force a loss, a win or killing every enemy.
        if (Input.GetKeyUp("k")) // kill all enemies (for debugging only)
        {
            print("Kill all enemies");
            if (this.KillAll != null)
                this.KillAll();
        }

    }

    /// <summary>
    /// The counts are written only when the inventory is dirty, and the flag is cleared before they
    /// are sent; a reading client always takes them.
    /// </summary>
    public void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info)
    {
        if (stream.isReading || this.SpawnInv.Dirty)
        {
            this.SpawnInv.Dirty = false;
            // Entries are serialised by index, so every client needs the same order and length.
            for (int i = 0, icount = this.SpawnInv.Entries.Length; i < icount; ++i)
                stream.Serialize(ref this.SpawnInv.Entries[i].CurrentCount);
        }
    }

    /// <summary>Triggered when a remote player have been successfully added</summary>
    public void AddPlayer(RemoteBattlePlayer player)
    {
        this.playerList.Add(player);
    }

    /// <summary>Triggered when a remote player is leaving the game</summary>
    public void RemovePlayer(RemoteBattlePlayer player)
    {
        this.playerList.Remove(player);
    }
    
    /// <summary>Trigerred when a new master client is assigned</summary>
    public void BecomeMasterClient()
    {
        // The first child is switched on only on the new master client.
        transform.GetChild(0).gameObject.SetActive(true);

        // A new master client that takes over during play restarts the timer.
        if (this.CurrentState == GameState.PLAYING)
            Reset();

    }
    /// <summary>
    /// Asking for the current state again does nothing and raises no event.
    /// </summary>
    public void TriggerGameStateChange(GameState newGameState)
    {
        if (newGameState == this.CurrentState)
            return; // do nothing!

        // The local state changes first, then the event goes to the other clients, then the local
        // player is told.
        this.onGameStateChanged(newGameState);

        // trigger a global event with the new GameState variable set:
        PhotonNetwork.RaiseEvent(GameStateChangeEvent, (int)newGameState, true, null);

        LocalPlayer.Instance.OnGameStateChanged(newGameState);
    }


    public void LoseGame(Gate gate)
    {
        // The gate is refilled before the enemies are cleared, so it starts the next round at full
        // health.
        gate.HP.x = gate.HP.y;

        // kill all zombies
        if (this.KillAll != null)
            this.KillAll();


    }


    /// <summary>
    /// Equal XP shares a rank and the next XP skips ranks; XP 50, 50, 30 gives ranks 1, 1, 3.
    /// </summary>
    public void UpdatePlayerRank()
    {
        // sort players by a descending order
        playerList.Sort(ComparePlayerXPInverse);


        // -1 acts as a starting value so the first player always gets rank 1.
        int prevxp = -1;//highest xp
        int prevrank = 1;
        int i;
        int rank = 1;

        for (i = 0; i < playerList.Count; i++)
        {
            if (playerList[i].XP == prevxp)
                rank = prevrank;
            else
            {
                rank = i + 1;
                prevrank = rank;
            }

            playerList[i].RankText.text = rank.ToString();
            playerList[i].Rank = rank;
            prevxp = playerList[i].XP;


            // Only the local player's rank is passed to LocalPlayer.
            if (playerList[i].isLocalPlayer)
                LocalPlayer.Instance.UpdateRank(rank);
        }


    }

    public IEnumerable<RemoteBattlePlayer> GetPlayerEnumerable()
    {
        return playerList;
    }
	
	private void Reset()
	{
        TimeElapsed = 0.0f;
        TimerOn = true;
        CurrentState = GameState.PLAYING;
	}
	
	private void UpdateTimer()
	{
        if (!TimerOn)
            return;
		
		TimeElapsed += Time.deltaTime;
	}
	
	
	// triggered when the game state is changed
	private void onGameStateChanged(GameState newGameState)
	{
        print("new game state: " + newGameState);
		
		CurrentState = newGameState;
		
		// Going back to PLAYING restarts the timer; every other state stops it, resets it to zero
		// and clears all enemies.
		if (newGameState == GameState.PLAYING)
		{
			// reset back to normal game
            this.Reset();
		}
		else
		{
            this.TimerOn = false; // stop the timer
            this.TimeElapsed = 0.0f;

            // kill all zombies
            if (this.KillAll != null)
                this.KillAll();
		}
		
		
		
	}

    /// <summary>
    /// Returns 1 when p1 has less XP, so List.Sort puts the highest XP first.
    /// </summary>
    private int ComparePlayerXPInverse(RemoteBattlePlayer p1, RemoteBattlePlayer p2)
    {
        // invert to keep it descending
        if (p1.XP < p2.XP)
            return 1;
        else if (p1.XP > p2.XP)
            return -1;
        else
            return 0;
    }


    private void DebugPrintXP()
    {
        string debugstr = string.Empty;

        foreach (RemoteBattlePlayer p in playerList)
        {
            debugstr += p.Name + " XP:" + p.XP + "\n";
        }

        print(debugstr);
    }

}
