using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using System.Collections;
using System.Collections.Generic;

using Solbezo;

// Remote player that is controlled by the network
public class RemoteBattlePlayer : R_RemotePlayer, IStareHandler, IInventory {

	// ID in photon network
	public int playerID { get; private set; }

	// if this is the local player
	public bool isLocalPlayer { get; private set; }

	// if this player is currently hidden (dead)
	public bool hidden { get; private set; }

	[Header("Battle Stats")]
	public int Rank;

	[Header("Avatar")]
	public GameObject ClientPreviewBody;
	public GameObject ClientPreviewHead;
	public GameObject ClientPreviewHand;
	public Transform HeadBone;
	public Transform Forearm;
	public Transform PowerUpAttachment;
	public Color ArmorColor;
	public Color FeatherColor;
	public GameObject[] ArmorObjects;
	public GameObject FeatherObject;
	public float MaxHeadTurn;

	[Header("Equipment")]
	public GameObject[] armorPrefabs;
	public GameObject[] crossbowPrefabs;
	public Transform armorPos;
	public Transform crossbowPos;
	public Renderer cape;
	public Renderer feather;

	public Color PrimaryColor;
	public Color SecondaryColor;

	[Header("Halo Display")]
	public Transform HaloCanvas;
	public Transform HaloRoot;
	public Text NameText;
	public Text XPText;
	public Text RankText;

	[Header("Take Damage")]
	public float CoolDownTime = .2f;

	[Header("FX")]
	public GameObject DeathFX;

	protected override void Start () {
		base.Start();

		AddInteraction("Equip", OnEquipInteraction);
		
		// Suppresses applying the networked movement mode for the first second (see
		// FinishSpawning), so the avatar stays in None mode and snaps to its synced position.
		recentlySpawned = true;

		avatarInterpolation = AvatarInterpolationMode.None;

		avatarAnimator = ClientPreviewBody.GetComponent<Animator>();
		avatarPosition = transform.position;

		StartCoroutine(FinishSpawning());

		// Re-parents the halo canvas under HaloRoot keeping its local transform, since
		// worldPositionStays is false.
		HaloCanvas.SetParent(HaloRoot, false);
	}

	IEnumerator FinishSpawning() {
		yield return new WaitForSeconds(1.0f);
		recentlySpawned = false;
	}

	void EarlyUpdate() {

	}



	void Update() {
		// Without a local player there is no head to face, so the halo is left as is.
		if (!LocalPlayer.Instance) return;
		HaloCanvas.LookAt(LocalPlayer.Instance.Head.position);
		// LookAt points the canvas's forward at the viewer; UI text reads from behind, so it is
		// flipped 180 degrees.
		HaloCanvas.Rotate(Vector3.up, 180);
	}

	public void OnPhotonInstantiate(PhotonMessageInfo info) {
		playerID = info.sender.ID;

		// Lets code holding only the PhotonPlayer reach this avatar, as TakeDamage does for the
		// killer's XP.
		info.sender.TagObject = this;

		// Read and set player's name from photon network
		NameText.text = Name = info.sender.name;

		XP = info.sender.GetXP();
		LV = info.sender.GetLV();

		// Read and set player's color from photon network
		ArmorColor = info.sender.GetArmorColor();
		FeatherColor = info.sender.GetFeatherColor();

		print("Set armor color to "+ArmorColor);
		print("Set feather color to "+FeatherColor);

		if (info.sender == PhotonNetwork.player) {
			isLocalPlayer = true;

			// Attach to local player
			LocalPlayer.Instance.SetRemotePlayer(this);

			// Hide client preview if local playre
			HideClientPreview();
		} else {
			// Remote avatars apply their current properties once at spawn, because only later
			// changes raise the properties-changed callback.
			OnPhotonPlayerPropertiesChanged(new object[] { info.sender, info.sender.customProperties });
		}

		// register me to battle director
		LevelDirector.Instance.AddPlayer(this);
		// Rank depends on every registered player, so it is recomputed after this one is added.
		LevelDirector.Instance.UpdatePlayerRank();
	}

	void OnDestroy() {
		LevelDirector.Instance.RemovePlayer(this);
	}

	// Avatar smooth damping and interpolation (we are not using photon view smoothing for better result)

	Vector3 avatarPosition;
	Animator avatarAnimator;

	bool recentlySpawned;

	// Mode for messaging avatar state
	public enum AvatarInterpolationMode {
		None,
		Walking,
		Jumping
	}

	AvatarInterpolationMode avatarInterpolation;
	void LateUpdate() {
		// Dead players and the local player's own avatar skip avatar animation; the local body
		// preview is hidden.
		if (hidden || isLocalPlayer) return;

		// fetch server head rotation
		Vector3 headRotation = ClientPreviewHead.transform.eulerAngles;
		float aimingDirection = headRotation.y;
		HeadBone.localRotation = Quaternion.Euler(headRotation.x, 0f, headRotation.z);

		if (avatarInterpolation == AvatarInterpolationMode.Walking) {

			// walking interpolation
			avatarPosition += avatarAnimator.deltaPosition;
			// Only horizontal drift counts; height always follows the synced position.
			avatarPosition.y = transform.position.y;

			float hoffset = Vector3.Distance(avatarPosition, transform.position);

			// Beyond 0.4 units of lag the body turns toward the synced position instead of the
			// head yaw. Move speed is the lag clamped to 1, e.g. 0.7 units gives Move 0.7.
			if (hoffset > 0.4f) {
				Vector3 disp = transform.position - avatarPosition;
				aimingDirection = Mathf.Atan2(disp.x, disp.z) * Mathf.Rad2Deg;
				avatarAnimator.SetFloat("Move", Mathf.Clamp01(hoffset));
			} else {
				avatarAnimator.SetFloat("Move", 0f);
			}
			// Lag of 1 unit or more is left to root motion to close; smaller lag is pulled in 1%
			// per frame.
			if (hoffset < 1f) {
				avatarPosition = Vector3.Lerp(avatarPosition, transform.position, 0.01f);
			}

		} else if (avatarInterpolation == AvatarInterpolationMode.Jumping) {

			// jumping interpolation
			avatarPosition = Vector3.Lerp(avatarPosition, transform.position, 0.2f);

		} else {

			// no interpolation teleport
			avatarPosition = transform.position;
			ClientPreviewBody.GetComponent<TeleportTrailConfig>().BeginTrail();
			avatarAnimator.SetFloat("Move", 0f);

		}


		avatarAnimator.SetBool("Jump", avatarInterpolation == AvatarInterpolationMode.Jumping);

		// apply animation results
		ClientPreviewBody.transform.position = avatarPosition;
		ClientPreviewBody.transform.rotation = Quaternion.Euler(0, aimingDirection, 0);

		// The forearm sits one weapon offset plus 0.1 units back along the hand's forward, so the
		// crossbow lands at the hand.
		float fa = crossbowPos.localPosition.magnitude + 0.1f;
		// The hand's offset from the synced root is reapplied to the smoothed body position,
		// keeping hand and body together.
		Vector3 diff = ClientPreviewHand.transform.position - transform.position;

		Forearm.transform.position = avatarPosition + diff - ClientPreviewHand.transform.forward * fa;
		Forearm.transform.rotation = ClientPreviewHand.transform.rotation * Quaternion.Euler(-90f, 90f, 90f);

	}

	// Photon message for network serialization
	public override void OnPhotonSerializeView(PhotonStream stream, PhotonMessageInfo info) {

		// Write and read order must match exactly: position, head rotation, hand position, hand
		// rotation, mode.
		base.OnPhotonSerializeView(stream, info);

		// position
		Vector3 position = transform.position;
		stream.Serialize(ref position);
		if (stream.isReading) {
			transform.position = position;
		}

		// head rotation
		Quaternion rotation = ClientPreviewHead.transform.rotation;
		stream.Serialize(ref rotation);
		if (stream.isReading) {
			ClientPreviewHead.transform.rotation = rotation;
		}

		// hand position
		position = ClientPreviewHand.transform.position;
		stream.Serialize(ref position);
		if (stream.isReading) {
			ClientPreviewHand.transform.position = position;
		}

		// hand rotation
		rotation = ClientPreviewHand.transform.rotation;
		stream.Serialize(ref rotation);
		if (stream.isReading) {
			ClientPreviewHand.transform.rotation = rotation;
		}

		// movement-jump mode
		int mode = (int) avatarInterpolation;
		stream.Serialize(ref mode);

		// Mode updates received in the first second after spawn are dropped, so the avatar keeps
		// snapping.
		if (stream.isReading && !recentlySpawned) {
			avatarInterpolation = (AvatarInterpolationMode) mode;
		}



	}

	public void OnPhotonPlayerPropertiesChanged(object[] data) {
		PhotonPlayer player = (PhotonPlayer) data[0];
		// The callback reaches every avatar; only the matching player's properties are applied,
		// but rank is always recomputed.
		if (player.ID == playerID) {

			ExitGames.Client.Photon.Hashtable props = (ExitGames.Client.Photon.Hashtable) data[1];

			if (props.ContainsKey("xp")) {
				XP = (int) props["xp"];
				XPText.text = XP.ToString();

				if (isLocalPlayer) {
					LocalPlayer.Instance.UpdateStats(XP);
				}
			}

			if (!isLocalPlayer) {
				// -1 means the property is absent; UpdateEquipmentData ignores out-of-range ids
				// and keeps the current gear.
				int iArmor = -1;
				int iCrossbow = -1;

				if (props.ContainsKey("eqArmor")) {
					iArmor = (int) props["eqArmor"];
				}

				if (props.ContainsKey("eqCrossbow")) {
					iCrossbow = (int) props["eqCrossbow"];
				}

				UpdateEquipmentData(iArmor, iCrossbow);
			}
		}

		LevelDirector.Instance.UpdatePlayerRank();
	}

	public void OnStare(StareEventData eventData) {
		if (isLocalPlayer) return;
		LocalPlayer.Instance.SendInteraction("Attack", this.gameObject, eventData.worldPosition);
	}

	void OnEquipInteraction(GameObject target, Vector3 position) {
		PowerUp item = target.GetComponent<PowerUp>();
		if (item.Equip(this)) {
		}
	}

	// Handles remote interaction
	//   This is synchronous - no matter if local authoratative or not
	//     all events are sent to all players
	//   Only specifies interactions that happen on holders
	public override void Interact(string id, GameObject target, Vector3 position) {
		base.Interact(id, target, position);

		// run updates on equiped powerup
		if (activePowerUp != null) {
			activePowerUp.OnHolderInteraction(this, id, target, position);
		}
	}

	PowerUp activePowerUp = null;
	public bool CanEquipItem(R_Item item) {
		// simple inventory that holds one item only
		return (activePowerUp == null || item is PowerUpConsume);
	}

	// an item is being equipped
	public void EquipItem(R_Item item) {

		// Only the owning client starts an equip; every client then applies it through the RPC.
		if (!isLocalPlayer) {
			return;
		}

		PhotonView pv = PhotonView.Get(item);
		bool destroy = false;

		if (item is PowerUpConsume) {
			destroy = true; // destroy, don't request ownership
		} else {
			// Ownership is requested so this client can later network-destroy the item on unequip.
			pv.RequestOwnership();
		}

		// equip item remotely
		PhotonView.Get(this).RPC ("RpcEquipItem", PhotonTargets.All, pv.viewID, destroy);
	}

	[PunRPC]
	public void RpcEquipItem(int viewID, bool destroy) {
		PhotonView pv = PhotonView.Find(viewID);

		if (pv == null) return; // sometimes it is destroyed by other incident

		if (destroy) {
			// Only the owner may network-destroy, so other clients ignore the destroy request.
			if (pv.isMine) {
				PhotonNetwork.Destroy(pv);
			}
		} else {
			// activate that item
			activePowerUp = pv.GetComponent<PowerUp>();
			activePowerUp.Holder = this;

			if (isLocalPlayer) {
				// The local player holds the item on its own attachment point because its avatar
				// body is hidden.
				activePowerUp.transform.SetParent(LocalPlayer.Instance.PowerUpAttachment);
			} else {
				activePowerUp.transform.SetParent(PowerUpAttachment);
			}

			activePowerUp.transform.localPosition = Vector3.zero;
			activePowerUp.transform.localRotation = Quaternion.identity;
			activePowerUp.transform.localScale = Vector3.one;
		}
	}

	[PunRPC]
	public void RpcSetHidden(bool hide) {
		hidden = hide;

		// The local player's preview is already hidden in HideClientPreview.
		if (!isLocalPlayer) {
			// turn on/off bodies on remote player - not necessary
			ClientPreviewBody.SetActive(!hide);
			this.gameObject.GetComponent<Collider>().enabled = !hide;
		}
	}

	public void UnequipItem(R_Item item) {
		activePowerUp = null;
		PhotonNetwork.Destroy(item.gameObject);
	}

	// server self enforcement - this isn't affected by network delay
	public override void TakeDamage(int source, Vector3 contact, float damage) {

		base.TakeDamage(source, contact, damage);

		// spawn blood effect
		if (isLocalPlayer) {

			AllSpawnFX("Blood", contact, Quaternion.identity);
			LocalPlayer.Instance.DamageEffect();

		} else {

			LocalPlayer.Instance.SpawnFX(playerID, "Blood", contact, Quaternion.identity);

			// prevent plenty of hits during cooldown
			Collider col = this.gameObject.GetComponent<Collider>();
			col.enabled = false;
			StartCoroutine(TurnOnColliderInSeconds(col, CoolDownTime));

		}

		// The hidden check keeps the death from being counted again once the player is hidden.
		if (HP.x < 0 && !hidden) {
			if (isLocalPlayer) {
				
				// Dropping XP after death
				string killer;
				int loss;

				// Non-negative sources are Photon player IDs; negative values are environment
				// kills, -5 being out of bounds.
				if (source >= 0) {
					var pp = PhotonPlayer.Find(source);
					killer = pp.name;

					int killerXP = (pp.TagObject as RemoteBattlePlayer).XP;
					// Loss is half of my XP weighted by the killer's share of the combined XP,
					// e.g. my 100 vs killer 100: 50 * 100 / 201 = 24.9, rounded to 25. The +1
					// keeps the divisor non-zero when both are 0.
					loss = Mathf.RoundToInt(XP / 2f * killerXP / (killerXP + XP + 1));

					// Gain XP for the killer
					pp.AddXP(loss);

					// Lose XP for myself
					PhotonNetwork.player.AddXP(-loss);

					print("My XP: "+XP+", Killer's XP: "+killerXP+", Lose "+loss+" to "+killer);
				} else {
					// Killed by something other than a player
					loss = XP / 2;

					// Lose XP for myself
					PhotonNetwork.player.AddXP(-loss);

					switch (source) {
					case -5:
						killer = "going out of bounds";
						break;
					default:
						killer = "a blood-thirsty zombie";
						break;
					}

					print("Lose "+loss+" to "+killer);
				}


				Kill("You Are Dead", "Killed by " + killer);
				
			} else {
				// the remote died
				Instantiate(DeathFX, transform.position, transform.rotation);
			}

		}

	}

	public void Kill(string title, string message) {

		// Only the owning client drives death; the others follow through RpcSetHidden.
		if (!isLocalPlayer) return;

		// release active powerup
		// this will trigger unequip event on all instances
		if (activePowerUp != null) {
			activePowerUp.Unequip();
		}

		// this will call RpcSetHidden on all players and stop showing client preview
		SendSetHidden(true);

		// show death countdown
		var deathText = LocalPlayer.Instance.DeathOverlay.GetComponent<DeathCountDown>();
		deathText.gameObject.SetActive(true);
		deathText.Begin(title, message, 10f);

	}

	public void SendSetHidden(bool hide) {
		PhotonView.Get(this).RPC("RpcSetHidden", PhotonTargets.All, hide);
	}

	public void SetAvatarInterpolationMode(AvatarInterpolationMode mode) {
		avatarInterpolation = mode;
	}

	void HideClientPreview() {

		ClientPreviewBody.SetActive(false);

		HaloCanvas.gameObject.SetActive(false);

		Collider[] cols = GetComponentsInChildren<Collider>();
		foreach (Collider col in cols) {
			col.enabled = false;
		}

	}

	public void UpdateClientPreview(LocalPlayer player) {

		// update body preview
		transform.position = player.transform.position;

		ClientPreviewHead.transform.rotation = player.Head.rotation;

		Transform aim = player.GetAim();

		ClientPreviewHand.transform.position = aim.position;
		ClientPreviewHand.transform.rotation = aim.rotation;

	}

	void UpdateEquipmentData(int armorId, int crossbowId) {

		// replace wearing armor
		if (armorId >= 0 && armorId < armorPrefabs.Length) {
			foreach (Transform child in armorPos) {
				Destroy(child.gameObject);
			}

			GameObject armor = Instantiate(armorPrefabs[armorId]);
			armor.transform.SetParent(armorPos, false);

			// Colors are set after instantiation, so ArmorColor must already be read, as
			// OnPhotonInstantiate does before this runs.
			armor.GetComponent<MeshRenderer>().material.color = ArmorColor;
		}

		// replace carrying crossbow
		if (crossbowId >= 0 && crossbowId < crossbowPrefabs.Length) {
			foreach (Transform child in crossbowPos) {
				Destroy(child.gameObject);
			}

			GameObject crossbow = Instantiate(crossbowPrefabs[crossbowId]);
			crossbow.transform.SetParent(crossbowPos, false);
		}

		// recolor armor
		foreach (GameObject obj in ArmorObjects) {
			obj.GetComponent<MeshRenderer>().material.color = ArmorColor;
		}

		// recolor feather
		FeatherObject.GetComponent<MeshRenderer>().material.color = FeatherColor;

	}

	public override void Die() {

		LocalPlayer.Instance.UnhideDeathOverlay();

		// send hide attribute to all players
		SendSetHidden(true);

	}

	IEnumerator ResetInSeconds(float second) {
		yield return new WaitForSeconds(second);
		HP.x = HP.y;
	}

	IEnumerator TurnOnColliderInSeconds(Collider c, float t) {
		
		yield return new WaitForSeconds(t);

		c.enabled = true;
	}
}
