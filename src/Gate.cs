/*
 * A networked gate whose health bar follows HP every frame. Damage first runs through the base
 * character. If HP falls below zero, it starts the level's loss handling, halves the local
 * player's XP and broadcasts destruction; otherwise it broadcasts the hit point so every client
 * shows splinters and sound.
 */
using UnityEngine;
using UnityEngine.UI;

public class Gate : R_Character
{
    public Image HPChart;

    public Text RoomNameText;

    public GameObject FXSplinter;

    public float DamagePitchVariation;

    private AudioSource DamageSound;
    /// <summary>
    /// Start time of the last hit sound, used to throttle overlapping hits.
    /// </summary>
    private float lastDamageTime;

    // Use this for initialization
    protected override void Start()
    {
        base.Start();

        DamageSound = GetComponent<AudioSource>();

        if (PhotonNetwork.connected)
        {

        }
    }

    void Update()
    {
        // HP.x is current health and HP.y is the maximum; 30 of 120 fills a quarter of the bar.
        HPChart.fillAmount = Mathf.Clamp01(HP.x / HP.y);
    }



    public override void TakeDamage(int source, Vector3 contact, float damage)
    {
        base.TakeDamage(source, contact, damage);

        if (HP.x < 0.0f)
        {
            // LoseGame refills the gate's HP to its maximum and fires KillAll.
            LevelDirector.Instance.LoseGame(this);



            // punish room master with additional penalty
            print("Minus 1/2 XP");
            // A player with 300 XP loses 150.
            PhotonNetwork.player.AddXP(-(PhotonNetwork.player.TagObject as R_RemotePlayer).XP / 2);

            PhotonView.Get(this).RPC("RpcGateDestroyed", PhotonTargets.All);
        }
        else
        {
            PhotonView.Get(this).RPC("RpcGateDamaged", PhotonTargets.All, contact);

        }


    }

    [PunRPC]
    public void RpcGateDamaged(Vector3 contact)
    {
        Instantiate(FXSplinter, contact, Quaternion.identity);

        // A hit sound plays when the previous one has finished or more than 0.2 s has passed since
        // the last one started.
        if (!DamageSound.isPlaying || Time.time - lastDamageTime > 0.2f)
        {
            lastDamageTime = Time.time;
            // A variation of 0.1 gives a pitch between 0.9 and 1.1.
            DamageSound.pitch = Random.Range(1.0f - DamagePitchVariation, 1.0f + DamagePitchVariation);
            DamageSound.PlayOneShot(DamageSound.clip);
        }
    }

    [PunRPC]
    public void RpcGateDestroyed()
    {
        LocalPlayer.Instance.LoseGame();
    }
}
