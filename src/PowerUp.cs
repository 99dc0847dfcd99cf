/*
 * Networked pickup that asks the local player to equip it when the player stares at it or walks
 * into it. While lying in the world it faces the local player's head. It removes itself on the
 * level's KillAll event unless someone holds it, and its destruction returns its slot to the
 * level's spawn inventory.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Solbezo;

public class PowerUp : R_Item, IStareHandler
{
	public GameObject WorldObject, EquipObject, UIObject, BubbleObject;
	public string FX;

	void OnEnable()
	{
		if (LevelDirector.Instance != null)
        	LevelDirector.Instance.KillAll += onKillAll;
	}

	void OnDisable()
	{
		if (LevelDirector.Instance != null)
        	LevelDirector.Instance.KillAll -= onKillAll;
	}

    public void OnStare(StareEventData eventData)
    {
        if (!IsEquipped)
        {
            何志豪拿道具();
        }
	}

    public void 何志豪拿道具()
    {
        LocalPlayer.Instance.SendInteraction("Equip", this.gameObject, default(Vector3));
    }

    public void OnTriggerEnter(Collider c)
	{
        if (c.gameObject.tag.Equals("Player"))
        {
            if (!IsEquipped)
            {
                RemoteBattlePlayer p = c.gameObject.GetComponent<RemoteBattlePlayer>();
                // Only the local player's own body, or a collider without RemoteBattlePlayer,
                // sends the request. Other players' bodies entering the trigger on this client
                // therefore do not claim the item for this player.
                if (p == null || p.isLocalPlayer)
                {
                    LocalPlayer.Instance.SendInteraction("Equip", this.gameObject, Vector3.zero);
                }
            }
        }
	}

	protected virtual void Start()
	{
		EquipObject.SetActive(false);
		BubbleObject.SetActive(false);
		WorldObject.GetComponent<Canvas>().worldCamera = LocalPlayer.Instance.AimCamera;
	}
	
	protected virtual void Update()
	{
        if (!LocalPlayer.Instance)
            return;

        if (IsEquipped)
		{
			transform.localRotation = Quaternion.identity;
		}
		else
		{
			this.transform.LookAt(LocalPlayer.Instance.Head.position, Vector3.up);
			// After LookAt points forward at the head, the half turn leaves the back side facing
			// the player.
			this.transform.Rotate(Vector3.up, 180f);
		}
	}

	void OnDestroy()
	{
		if (LevelDirector.Instance != null)
		{
        	LevelDirector.Instance.KillAll -= onKillAll;

			LevelDirector.Instance.SpawnInv.DecrementCount(this.gameObject);
		}
	}

	protected override void OnEquipped()
	{
		
	}

	protected override void OnUnequipped()
	{
	}

	void onKillAll()
	{
		// Only the owning client destroys it, so one network destroy is issued per item.
		if (!IsEquipped && PhotonView.Get(this).isMine)
			PhotonNetwork.Destroy(this.gameObject);
	}
}
