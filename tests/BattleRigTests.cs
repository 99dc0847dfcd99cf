/*
 * Builds a small VR battle rig inside the Scene harness and joins a room so the local avatar
 * spawns. Frames are then advanced with Run and simulated mouse and key input to check portal
 * teleports, the equipment setting room, gaze attacks, the field-of-view warning and leaving a
 * room. Rig must run first in every test, because Bob, Mode and Room read the lp, me and bow it
 * assigns. Room adds a rack of four equipment items and a paper-doll board. Vis, Models and Stats
 * read their state back as arrays or a string, so each assertion fits on one line.
 */
using System.Linq;
using Solbezo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using HT = ExitGames.Client.Photon.Hashtable;

public class BattleRigTests : Scene
{
	LocalPlayer lp; RemoteBattlePlayer me; Crossbow bow; MagicCursor cur;
	Equipment[] eq; EquipmentInfoBoard board; PapperDoll doll; Sprite[] sp;

	static Transform T(GameObject p) { return Go("t", p).transform; }
	/// <summary>
	/// Makes prefabs n0, n1 and n2, each with a MeshRenderer, so an equipment index picks a clone
	/// whose name carries that digit, as in "A1(Clone)".
	/// </summary>
	static GameObject[] Pres(string n) { return new[] { 0, 1, 2 }.Select(i => { var g = Engine.Prefab(n + i); g.AddComponent<MeshRenderer>(); return g; }).ToArray(); }
	/// <summary>
	/// Reflects over the public fields of the static type T and gives every Text or Image field a
	/// new child object, named after the field, that holds the component. Other fields are left
	/// alone. Later lines such as lp.DeathOverlay.gameObject and board.atk.text rely on this having
	/// run.
	/// </summary>
	static T Fill<T>(T c) where T : Component
	{
		foreach (var f in typeof(T).GetFields())
			if (f.FieldType == typeof(Text)) f.SetValue(c, Go(f.Name, c.gameObject).AddComponent<Text>());
			else if (f.FieldType == typeof(Image)) f.SetValue(c, Go(f.Name, c.gameObject).AddComponent<Image>());
		return c;
	}

	void Rig()
	{
		var d = Make<LevelDirector>(); d.SpawnInv = ScriptableObject.CreateInstance<SpawnInventory>(); d.SpawnInv.Entries = new SpawnInventory.SpawnEntry[0];
		var rp = Engine.Prefab("RemotePlayer"); rp.AddComponent<PhotonView>(); rp.AddComponent<SphereCollider>();
		var body = Go("Body", rp); body.AddComponent<Animator>(); body.AddComponent<SphereCollider>(); body.AddComponent<TeleportTrailConfig>().Trail = body.AddComponent<ParticleSystem>();
		var r = Fill(rp.AddComponent<RemoteBattlePlayer>());
		r.ClientPreviewBody = body; r.ClientPreviewHead = Go("CH", rp); r.ClientPreviewHand = Go("CA", rp); r.FeatherObject = Go("Fe", rp); r.FeatherObject.AddComponent<MeshRenderer>();
		r.HeadBone = T(rp); r.Forearm = T(rp); r.armorPos = T(rp); r.crossbowPos = T(rp); r.HaloCanvas = T(rp); r.HaloRoot = rp.transform;
		// Damage 10 against a maximum of 100 is what J14_Gaze counts on: one full stare takes Bob
		// from 100 to 90.
		r.ArmorObjects = new GameObject[0]; r.armorPrefabs = Pres("A"); r.crossbowPrefabs = Pres("C"); r.Damage = V(10, 10, 0); r.HP.y = 100;

		var v = Go("VRPlayer"); v.AddComponent<Rigidbody>(); v.AddComponent<AudioSource>(); v.AddComponent<PlayerMotion>(); Fill(v.AddComponent<PlayerBonusStats>());
		// FOVTolerrance 30 by 10 matches J15_FovWarning: a hand 20 degrees to the side keeps the
		// warning hidden and 40 shows it, while a pitch of 20 already exceeds 10.
		lp = Fill(v.AddComponent<LocalPlayer>()); lp.BaseHP = 100; lp.StarGame = true; lp.FOVTolerrance = new Vector2(30, 10);
		// Both overlays exist only because Fill created them.
		lp.DeathOverlay.gameObject.SetActive(false); lp.DamageOverlay.gameObject.AddComponent<Animator>();
		lp.Head = T(v); lp.Head.localPosition = V(0, 1.7f, 0); lp.AimCamera = Go("ARCamera", lp.Head.gameObject).AddComponent<Camera>();
		lp.FOVHandAnchor = T(v); lp.PowerUpAttachment = T(v); lp.FOVWarning = Go("W"); lp.TransitionBox = Go("Box"); lp.TransitionBox.AddComponent<MeshRenderer>();
		lp.SPos = T(null); lp.EPos = T(null); lp.TeleportStreaks = v.AddComponent<ParticleSystem>(); lp.TeleportSound = Clip(2);
		var b = Engine.Prefab("Beam"); b.AddComponent<LineRenderer>(); b.AddComponent<SuicideBehavior>(); lp.AttackBeam = b.AddComponent<ShootingBeam>();
		// With StareDuration 1, half a second of gaze is expected to leave the cursor's radial
		// fill and the bow's blend weight near halfway.
		var sm = lp.Head.gameObject.AddComponent<StareModule>(); sm.StareDuration = 1;
		// In J14_Gaze the cursor is expected 3.5 from the head at scale 2, which is 3.5 divided by
		// this 1.75.
		cur = Fill(Go("Cursor", v).AddComponent<MagicCursor>()); cur.magicParticles = cur.gameObject.AddComponent<ParticleSystem>(); cur.AppearAtDistance = 1.75f;
		lp.MainCursor = cur; sm.Cursor = cur;
		bow = Go("Bow", v).AddComponent<Crossbow>();
		// Three model children M0 to M2, each with a skinned mesh under a Mesh child; Models reads
		// their active flags by child index.
		for (int i = 0; i < 3; i++) Go("Mesh", Go("M" + i, bow.gameObject)).AddComponent<SkinnedMeshRenderer>();
		// The 0.25 second pull clip is why the bow audio is playing 0.1 seconds into a stare and
		// silent by 0.5.
		bow.CrossBowAudio = bow.gameObject.AddComponent<AudioSource>(); bow.CrossBowPull = Clip(0.25f); bow.CrossBowFire = Clip(2);

		// The prefabs above must already exist, because the avatar is instantiated by the name
		// "RemotePlayer" and then read back from the local player's TagObject.
		PhotonNetwork.JoinOrCreateRoom("R", null, null);
		PhotonNetwork.Instantiate("RemotePlayer", Vector3.zero, Quaternion.identity, 0);
		me = (RemoteBattlePlayer)PhotonNetwork.player.TagObject;
		Run();
		v.transform.rotation = Quaternion.identity;
	}

	/// <summary>
	/// Bob copies every custom property of the local player, so his avatar wears what the local
	/// player has equipped; one frame runs after he spawns.
	/// </summary>
	RemoteBattlePlayer Bob(Vector3 at)
	{
		var p = PhotonNetwork.AddRemotePlayer("Bob");
		foreach (var kv in PhotonNetwork.player.customProperties) p.customProperties[kv.Key] = kv.Value;
		var b = PhotonNetwork.InstantiateFor(p, "RemotePlayer", at, Quaternion.identity).GetComponent<RemoteBattlePlayer>();
		Run();
		return b;
	}

	Portal Portal(Vector3 at)
	{
		var g = Go("Portal"); g.transform.position = at;
		var p = g.AddComponent<Portal>(); p.TeleportSpeed = 6; p.AppearAngle = 30; p.AppearRange = new Vector2(2, 20); p.Pin = Go("Pin", g);
		Go("Pad", g, 5).AddComponent<SphereCollider>();
		return p;
	}

	/// <summary>
	/// Serializes the local avatar into a fresh writing stream and returns the last value written,
	/// the movement mode.
	/// </summary>
	int Mode() { var s = new PhotonStream(true, null); me.OnPhotonSerializeView(s, null); return (int)s.ToArray().Last(); }

	void Room()
	{
		// Items are built as Armor 1, Armor 2, Crossbow 1, Crossbow 2, and eq indexes 0 to 3
		// follow that order. Armor i gives attack i and defense 3i; crossbow i gives attack 4i and
		// no defense.
		var rack = Go("Rack"); lp.equipmentList = ScriptableObject.CreateInstance<EquipmentList>();
		eq = new[] { EquipmentType.Armor, EquipmentType.Crossbow }.SelectMany(t => new[] { 1, 2 }.Select(i => {
			var e = Go(t + "" + i, rack).AddComponent<Equipment>(); e.Type = t; e.ID = i;
			e.Stats.Attack = t == EquipmentType.Armor ? i : 4 * i; e.Stats.Defense = t == EquipmentType.Armor ? 3 * i : 0; return e; })).ToArray();
		lp.equipmentList.list = eq.ToList();
		sp = new[] { 0, 1, 2 }.Select(i => Sprite.Create(null, new Rect(), Vector2.zero)).ToArray();
		// Armor and bow sprites share one array, so both are checked by the same index.
		doll = Fill(Go("Doll").AddComponent<PapperDoll>()); doll.papperdoll_armors = doll.papperdoll_bows = sp;
		board = Fill(Go("Board").AddComponent<EquipmentInfoBoard>()); board.papperDoll = doll;
	}

	/// <summary>
	/// One flag per rack item in eq order; an equipped item is expected to be hidden from the rack.
	/// </summary>
	bool[] Vis() { return eq.Select(e => e.gameObject.activeSelf).ToArray(); }
	bool[] Models() { return new[] { 0, 1, 2 }.Select(i => bow.transform.GetChild(i).gameObject.activeSelf).ToArray(); }
	string Stats() { return board.atk.text + " " + board.def.text; }

	[Fact]
	public void J12_Portal()
	{
		Rig();
		var p = Portal(V(0, 1, 10)); var at = p.transform.position;
		// A collider sits between the player and the portal, and the teleport is still expected to
		// end at the portal.
		Go("Decoy", null, 5).AddComponent<BoxCollider>().transform.position = V(0, 1, 5);
		lp.SPos.position = V(0, 1, 0); lp.EPos.position = V(0, 1, 1);
		Run(0.3f);
		Assert.True(p.Pin.activeSelf);
		Assert.InRange(Vector3.Angle(p.transform.forward, lp.Head.position - at), 0, 1);

		// A 0.1 second click starts the glide. 0.4 seconds later the player should be partway
		// along the 10 units, between z 1 and 4, with the streaks and the sound playing.
		Engine.SetMouseButton(0, true); Run(0.1f); Engine.SetMouseButton(0, false); Run(0.4f);
		Assert.InRange(lp.transform.position.z, 1, 4);
		Assert.True(lp.TeleportStreaks.isPlaying && lp.GetComponent<AudioSource>().isPlaying);
		Assert.Equal(0, Mode());
		// Capped at 200 frames, so a glide that never lands fails the next assertion instead of
		// hanging.
		for (int i = 0; i < 200 && lp.transform.position != at; i++) Run();
		Assert.Equal(at, lp.transform.position);
		Assert.False(lp.TeleportStreaks.isPlaying);
		// The mode stays 0 on arrival and becomes non-zero only after a further 0.3 seconds.
		Assert.Equal(0, Mode());
		Assert.False(p.Pin.activeSelf);
		Run(0.3f);
		Assert.NotEqual(0, Mode());
	}

	[Fact]
	public void Portal_GlideSoonAfterATeleportStillArrives()
	{
		Rig();
		var at = lp.transform.position + V(0, 0, 10);
		// A 10 unit glide at speed 6 takes about 1.7 seconds, so two seconds must be enough to
		// arrive and stop the streaks.
		lp.Teleport(at, 6); Run(2);
		Assert.Equal(at, lp.transform.position);
		Assert.False(lp.TeleportStreaks.isPlaying);
	}

	[Fact]
	public void Portal_PinOnlyWithinAngleAndRange()
	{
		Rig();
		// The head is at (0, 1.7, 0) facing +z. Here the portal is about 17 degrees off and 10.4
		// away, so its pin shows. At (10, 1.7, 10) it is 45 degrees off, beyond AppearAngle 30. At
		// (0, 1.7, 25) it is beyond the far limit of 20.
		var p = Portal(V(3, 1.7f, 10));
		Run(); Assert.True(p.Pin.activeSelf);
		p.transform.position = V(10, 1.7f, 10); Run(); Assert.False(p.Pin.activeSelf);
		p.transform.position = V(0, 1.7f, 25); Run(); Assert.False(p.Pin.activeSelf);
	}

	[Fact]
	public void J13_SettingRoom()
	{
		Rig(); Room();
		// With armor 2 and a null crossbow, the rack is expected to hide Armor 2 and Crossbow 1.
		// The stats "6 6" are 2 + 4 attack and 6 defense, so a null crossbow is expected to act as
		// crossbow 1.
		PhotonNetwork.player.SetCustomProperties(new HT { { "eqCrossbow", null }, { "eqArmor", 2 } });
		lp.EnterSettingRoom(); Run();
		Assert.True(me.hidden);
		Assert.Equal(new[] { true, false, false, true }, Vis());
		Assert.Equal("6 6", Stats());
		Assert.True(doll.papperdoll_armor.sprite == sp[2] && doll.papperdoll_bow.sprite == sp[1] && doll.papperdoll_helmet.enabled);
		Assert.Equal(new[] { false, true, false }, Models());

		// Picking Armor 1 swaps it with Armor 2 on the rack at once, but the stats follow a frame
		// later: 1 + 4 and 3 give "5 3". Crossbow 2 then gives "9 3".
		eq[0].SelectEquipment();
		Assert.Equal(new[] { false, true, false, true }, Vis());
		Run();
		Assert.Equal("5 3", Stats());
		eq[3].SelectEquipment();
		Assert.Equal(new[] { false, true, true, false }, Vis());
		Run();
		Assert.Equal("9 3", Stats());
		Assert.Equal(sp[2], doll.papperdoll_bow.sprite);
		Assert.Equal(new[] { false, false, true }, Models());

		// Leaving is expected to put the player at (0, 0, -8) and unhide the avatar. Bob, who
		// copies the stored properties, then wears A1 and C2.
		lp.ExitSettingRoom(); Run();
		Assert.Equal(V(0, 0, -8), lp.transform.position);
		Assert.False(me.hidden);
		var b = Bob(V(3, 0, 0));
		Assert.Equal("A1(Clone) C2(Clone)", b.armorPos.GetChild(0).name + " " + b.crossbowPos.GetChild(0).name);
	}

	[Fact]
	public void SettingRoom_EmptySlotsHideAndAddNothing()
	{
		Rig(); Room();
		// Armor -1 is an empty slot: only Crossbow 2 counts, giving "8 0". The second call changes
		// only the crossbow key, so both slots end up empty.
		PhotonNetwork.player.SetCustomProperties(new HT { { "eqCrossbow", 2 }, { "eqArmor", -1 } });
		lp.EnterSettingRoom(); Run();
		Assert.Equal("8 0", Stats());
		Assert.False(doll.papperdoll_armor.enabled || doll.papperdoll_helmet.enabled);
		Assert.Equal(new[] { true, true, true, false }, Vis());
		PhotonNetwork.player.SetCustomProperties(new HT { { "eqCrossbow", -1 } });
		lp.EnterSettingRoom(); Run();
		Assert.Equal("0 0", Stats());
		Assert.False(doll.papperdoll_bow.enabled || doll.papperdoll_bowString.enabled);
		Assert.Equal(new[] { false, false, false }, Models());
	}

	[Fact]
	public void J14_Gaze()
	{
		Rig();
		// The head first looks along -x at nothing. Bob is 4 ahead on +z, the power-up 4 along +x
		// and the door 4 behind on -z, so yaws of 0, 90 and 180 aim at each in turn.
		lp.Head.localRotation = Quaternion.Euler(0, -90, 0);
		var c = Engine.Prefab("Card"); lp.DamageDisplay = Fill(c.AddComponent<DamageCard>()); lp.DamageDisplay.RefDistance = 1;
		var b = Bob(V(0, 1.7f, 4));
		var g = Go("PU"); g.transform.position = V(4, 1.7f, 0); g.AddComponent<PhotonView>(); g.AddComponent<SphereCollider>();
		var pu = g.AddComponent<PowerUp>(); pu.WorldObject = Go("W", g); pu.WorldObject.AddComponent<Canvas>(); pu.EquipObject = Go("E", g); pu.BubbleObject = Go("B", g);
		Run();
		Assert.False(bow.CrossBowAudio.isPlaying);

		lp.Head.localRotation = Quaternion.identity; Run(0.1f);
		Assert.True(bow.CrossBowAudio.isPlaying);
		Run(0.4f);
		Assert.False(bow.CrossBowAudio.isPlaying);
		Assert.True(V(0, 1.7f, 3.5f) == cur.transform.position && V(2, 2, 2) == cur.transform.localScale);
		Assert.Equal(2f, cur.magicParticles.startSize, 3);
		Assert.InRange(cur.radialImage.fillAmount, 0.45f, 0.55f);
		Assert.InRange(bow.transform.GetChild(1).GetComponentInChildren<SkinnedMeshRenderer>().GetBlendShapeWeight(0), 45, 55);
		Assert.Equal(100, b.HP.x);
		Run(1f);
		Assert.Equal(90, b.HP.x);

		// Looking away clears the fill. 0.8 seconds back on Bob is short of StareDuration 1, so
		// his HP stays 90.
		lp.Head.localRotation = Quaternion.Euler(0, -90, 0); Run();
		Assert.Equal(0, cur.radialImage.fillAmount);
		lp.Head.localRotation = Quaternion.identity; Run(0.8f);
		Assert.Equal(90, b.HP.x);
		// The power-up is not yet equipped after 0.3 seconds of gaze, but it is attached after 1.1
		// in total.
		lp.Head.localRotation = Quaternion.Euler(0, 90, 0); Run(0.3f);
		Assert.False(pu.IsEquipped);
		Run(0.8f);
		Assert.Equal(lp.PowerUpAttachment, pu.transform.parent);

		var sd = Go("SD"); sd.transform.position = V(0, 1.7f, -4); Go("Tp", sd).AddComponent<SceneTeleporter>();
		var door = Go("Door", sd); door.AddComponent<Animator>(); door.AddComponent<AudioSource>(); door.AddComponent<BoxCollider>();
		var d = sd.AddComponent<SceneDoor>(); d.Door = door; d.Interior = Go("In", sd); d.Player = lp.gameObject;
		lp.Head.localRotation = Quaternion.Euler(0, 180, 0); Run(1.1f);
		Assert.True(d.Interior.activeSelf);
	}

	[Fact]
	public void J15_FovWarning()
	{
		Rig();
		foreach (var (yaw, pitch, shown) in new[] { (0, 0, false), (20, 0, false), (0, -20, true), (40, 0, true), (-5, 5, false) })
		{
			// Puts the hand anchor one unit from the head in the direction turned by pitch and
			// yaw; a negative Euler pitch turns upward.
			lp.FOVHandAnchor.position = lp.Head.position + Quaternion.Euler(pitch, yaw, 0) * Vector3.forward;
			Run();
			Assert.Equal(shown, lp.FOVWarning.activeSelf);
		}
	}

	[Fact]
	public void J16_Leave()
	{
		Rig();
		var bob = PhotonNetwork.AddRemotePlayer("Bob");
		// In the room the d key is expected to take the avatar from 100 to 67 HP. After escape
		// leaves the room, Bob is gone and the same key changes nothing.
		Key("d");
		Assert.Equal(67, me.HP.x);
		Key("escape");
		Assert.Null(PhotonPlayer.Find(bob.ID));
		Key("d");
		Assert.Equal(67, me.HP.x);

		// Rejoining and relinking the avatar brings Bob back, and re-enabling the player keeps it
		// as LocalPlayer.Instance.
		PhotonNetwork.JoinOrCreateRoom("R", null, null); lp.SetRemotePlayer(me); Run();
		Assert.NotNull(PhotonPlayer.Find(bob.ID));
		lp.gameObject.SetActive(false); lp.gameObject.SetActive(true); Run();
		Assert.Equal(lp, LocalPlayer.Instance);
		// Both pausing and destroying the player store XP under "experiencePointsNew".
		lp.XP = 41; lp.SendMessage("OnApplicationPause", true);
		Assert.Equal(41, PlayerPrefs.GetInt("experiencePointsNew"));
		var dg = Go("Dialog"); dg.AddComponent<Canvas>(); dg.AddComponent<DialogGameOver>().OnMenu();
		Assert.Null(PhotonPlayer.Find(bob.ID));
		Key("d");
		Assert.Equal(100, me.HP.x);

		lp.XP = 42; Object.Destroy(lp.gameObject); Run();
		Assert.Equal(42, PlayerPrefs.GetInt("experiencePointsNew"));
		// A WIN event that arrives after the local player is destroyed is expected to leave the
		// director in PLAYING.
		PhotonNetwork.OnEventCall?.Invoke(LevelDirector.GameStateChangeEvent, (int)GameState.WIN, bob.ID);
		Assert.Equal(GameState.PLAYING, LevelDirector.Instance.CurrentState);
	}
}
