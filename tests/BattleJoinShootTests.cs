/*
 * Drives the battle flow end to end: joining a room, spawning the local player and its networked
 * avatar, shooting undead, enemy spawning and targeting, damage to players and the gate, ranks,
 * and kill XP. Level builds the whole battle scene in code, from undead templates made by Z to a
 * LocalPlayer and a RemotePlayer prefab wired field by field, and keeps the main pieces in fields
 * that the tests read afterwards. Level must run before a test reads lp, ld, gate, inv, me or the
 * undead templates, and any PlayerPrefs or player properties set before it are what the level
 * starts from. Time moves only through Run, and input only through the Engine and
 * ControllerInputManager setters.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using MaterialUI;
using Ximmerse.InputSystem;
using Xunit;
using H = ExitGames.Client.Photon.Hashtable;

public class BattleJoinShootTests : Scene
{
	/// <summary>
	/// me is not made by Avatar; Level reads it from PhotonNetwork.player.TagObject after its first
	/// Run.
	/// </summary>
	LocalPlayer lp; LevelDirector ld; Gate gate; SpawnInventory inv; RemoteBattlePlayer me; UndeadSoldier zs; UndeadPitcher zp; UndeadBoss zb;

	static T A<T>(GameObject g) where T : Component => g.AddComponent<T>();
	static Text Tx(GameObject p) => A<Text>(Go("t", p));
	static Vector2 V2(float x, float y) => new Vector2(x, y);
	/// <summary>
	/// Instantiates a scene object through PhotonNetwork by the template's name, then returns the
	/// wanted component from the new object.
	/// </summary>
	static T Spawn<T>(T u, Vector3 at) where T : Component => PhotonNetwork.InstantiateSceneObject(u.name, at, Quaternion.identity, 0, null).GetComponent<T>();
	static Vector3 Dest(Component u) => u.GetComponent<NavMeshAgent>().destination;
	static bool Bool(Component u, string b) => u.GetComponent<Animator>().GetBool(b);
	/// <summary>
	/// Each object found is renamed # so the next GameObject.Find skips it; once Find returns null,
	/// every collected object gets its name back, leaving the scene as it was.
	/// </summary>
	static List<GameObject> All(string n) { var l = new List<GameObject>(); for (GameObject g; (g = GameObject.Find(n)) != null; g.name = "#") l.Add(g); l.ForEach(g => g.name = n); return l; }
	/// <summary>
	/// Creates a RemotePlayer for the given player through InstantiateFor and returns its
	/// RemoteBattlePlayer.
	/// </summary>
	static RemoteBattlePlayer Avatar(PhotonPlayer p) => PhotonNetwork.InstantiateFor(p, "RemotePlayer", V(0, 0, 5), Quaternion.identity).GetComponent<RemoteBattlePlayer>();

	/// <summary>
	/// HP is fixed at 137 and scale and speed at 1, so damage and XP are exact: a kill is worth
	/// round(137 × 0.1) = 14 XP, the rule J04 checks. One Fire particle serves as both hit and kill
	/// effect.
	/// </summary>
	static T Z<T>(string n) where T : Undead
	{
		var z = Engine.Prefab(n); z.layer = 12; Go("Anchor", z);
		A<PhotonView>(z); A<Animator>(z); A<NavMeshAgent>(z); A<BoxCollider>(z);
		var u = A<T>(z); u.RandomHP = V2(137, 137); u.RandomScale = u.Speed = V2(1, 1); u.StopDistance = 2; u.MoveDistance = 4;
		u.HitFire = u.KillFire = A<ParticleSystem>(Engine.Prefab("Fire"));
		return u;
	}
	static SpawnInventory.SpawnEntry E(Component u, int m) => new SpawnInventory.SpawnEntry { Prefab = u.gameObject, MaximumAllowed = m };

	void Level()
	{
		// The first achievement grants ATK 5 and HP 20, and the second has null extra data. These
		// match the 120 HP expected later (BaseHP 100 + 20) and the 35..45 damage per shot (Damage
		// 30..40 + 5).
		PlayerPrefs.SetString("achievements", "[{\"extraData\":{\"ATK\":\"5\",\"HP\":\"20\"}},{\"extraData\":null}]");
		A<EventSystem>(Go("ES"));
		zs = Z<UndeadSoldier>("UndeadSoldier"); zp = Z<UndeadPitcher>("UndeadPitcher"); zp.PitchAnchor = zp.transform.GetChild(0); zb = Z<UndeadBoss>("UndeadBoss");
		inv = ScriptableObject.CreateInstance<SpawnInventory>();
		inv.Entries = new[] { E(zs, 2), E(zp, 1), E(zb, 1) };
		// The gate is tagged Player and has a collider, so the spawner quad and enemy attacks in
		// later tests react to it; its maximum HP is 100.
		var gg = Go("Gate"); gg.tag = "Player"; gg.transform.position = V(0, 0, -30); A<BoxCollider>(gg); A<PhotonView>(gg); A<AudioSource>(gg).clip = Clip();
		gate = A<Gate>(gg); gate.HP.y = 100; gate.HPChart = A<Image>(Go("c", gg)); gate.FXSplinter = Engine.Prefab("Splinter"); gate.DamagePitchVariation = .2f;
		ld = A<LevelDirector>(Go("LD")); ld.SpawnInv = inv; ld.MainGate = gate;
		// Also tagged Player; Avatar instantiates it through this name.
		var rp = Engine.Prefab("RemotePlayer"); rp.tag = "Player";
		var body = Go("Body", rp); var halo = Go("Halo", rp);
		A<Animator>(body); A<TeleportTrailConfig>(body).Trail = A<ParticleSystem>(body);
		A<PhotonView>(rp); A<BoxCollider>(rp);
		var r = A<RemoteBattlePlayer>(rp);
		r.ClientPreviewBody = body; r.ClientPreviewHead = Go("H", rp); r.ClientPreviewHand = Go("Hd", rp);
		r.HeadBone = r.Forearm = r.armorPos = r.crossbowPos = r.HaloRoot = Go("B", rp).transform;
		r.HaloCanvas = halo.transform; r.NameText = Tx(halo); r.XPText = Tx(halo); r.RankText = Tx(halo);
		A<MeshRenderer>(r.FeatherObject = Go("F", rp)); r.ArmorObjects = r.armorPrefabs = r.crossbowPrefabs = new GameObject[0];
		r.DeathFX = Engine.Prefab("DeathFX"); r.Damage = V2(30, 40);
		var p = Go("Player"); A<Rigidbody>(p); A<Solbezo.PlayerMotion>(p); A<AudioSource>(p); A<PlayerBonusStats>(p).BonusText = Tx(p);
		lp = A<LocalPlayer>(p);
		// The player is expected to start exactly StartingRadius 5 from StartingPosition, with a
		// one-second fade-in; J02 checks both.
		lp.BaseHP = 100; lp.StartingPosition = V(0, 0, -10); lp.StartingRadius = 5; lp.StarGame = true; lp.FadeInTime.x = 1;
		lp.Head = Go("Head", p).transform; lp.AimCamera = A<Camera>(Go("Aim", p)); lp.PowerUpAttachment = lp.Head; lp.TeleportStreaks = A<ParticleSystem>(p);
		var cur = Go("Cursor"); var mc = lp.MainCursor = A<MagicCursor>(cur); mc.radialImage = A<Image>(cur); mc.magicParticles = A<ParticleSystem>(cur); mc.AppearAtDistance = 1;
		// The shot runs from SPos to EPos, which passes through soldiers spawned at V(0, 1, 5).
		lp.SPos = Go("S").transform; lp.EPos = Go("E").transform; lp.SPos.position = V(0, 1, 0); lp.EPos.position = V(0, 1, 10);
		var bm = Engine.Prefab("Beam"); A<LineRenderer>(bm); A<SuicideBehavior>(bm).CountDown = 1; lp.AttackBeam = A<ShootingBeam>(bm);
		var dc = Engine.Prefab("Card"); var dt = Tx(dc); lp.DamageDisplay = A<DamageCard>(dc); lp.DamageDisplay.DamageText = dt; lp.DamageDisplay.RefDistance = 1;
		lp.FOVWarning = Go("W"); A<MeshRenderer>(lp.TransitionBox = Go("TB"));
		A<Animator>((lp.XPText = Tx(p)).gameObject); lp.RankText = Tx(p); lp.NameText = Tx(p); lp.HPChart = A<Image>(Go("hp", p));
		// The damage and death overlays start inactive; J05 expects a hit to activate the damage
		// overlay.
		var o = Go("DO", p); A<Animator>(o); lp.DamageOverlay = A<Image>(o); o.SetActive(false);
		o = Go("Death", p); lp.DeathOverlay = A<Image>(o); var cd = A<DeathCountDown>(o); cd.Title = Tx(o); cd.Message = Tx(o); cd.Count = Tx(o); o.SetActive(false);
		// Effects are listed by id; J05 expects a Blood clone after the player is hit.
		foreach (var n in new[] { "Blood", "Revive" }) lp.FX.Add(new LocalPlayer.FXEntry { id = n, prefab = Engine.Prefab(n) });
		var cb = Go("Crossbow"); for (int i = 0; i < 3; i++) A<SkinnedMeshRenderer>(Go("m", Go("b", cb)));
		var x = A<Crossbow>(cb); x.CrossBowAudio = A<AudioSource>(cb); x.CrossBowPull = x.CrossBowFire = Clip();
		A<PhotonNetworkManager>(Go("Net"));
		// After the first tick the local avatar can be reached through
		// PhotonNetwork.player.TagObject.
		Run();
		me = (RemoteBattlePlayer)PhotonNetwork.player.TagObject;
		A<InstructionBehavior>(Go("Instructions")).OnOkay();
	}

	[Fact]
	public void J01_Join()
	{
		// With Profile and Connect as the build scenes, build index 1 checked at the end is
		// Connect.
		Engine.BuildScenes = new[] { "Profile", "Connect" };
		PlayerPrefs.SetString("lastRoomName", "Keep"); PlayerPrefs.SetString("username", "Ann"); PlayerPrefs.SetInt("experienceLevel", 4);
		PlayerPrefs.SetString("armorColor", "FF0000"); PlayerPrefs.SetString("featherColor", "00FF00"); PlayerPrefs.SetInt("experiencePointsNew", 9);
		PhotonNetwork.player.SetXP(50);
		var bob = PhotonNetwork.AddRemotePlayer("Bob");
		var f = Go("Room"); var c = A<ConnectUI>(Go("UI")); c.roomName = A<InputField>(f); A<InputFieldConfig>(f); c.error = Tx(f);
		var t = A<Toggle>(Go("T"));
		Run();
		// The field starts at Random with the saved room remembered as Keep; turning Random off
		// brings Keep back and makes the field editable.
		Assert.Equal("Random", c.roomName.text); Assert.Equal("Keep", c.lastRoomName);
		c.OnToggleRandom(t);
		Assert.Equal("Keep", c.roomName.text); Assert.True(c.roomName.interactable);
		// An empty name must show the error, load no scene and join no room, so Bob is not yet
		// found.
		c.roomName.text = ""; c.JoinOrCreate(); Run();
		Assert.Equal("Please enter a room name!", c.error.text); Assert.Null(SceneManager.GetActiveScene().name); Assert.Null(PhotonPlayer.Find(bob.ID));
		// Turning Random on stores the typed Arena as lastRoomName and locks the field on Random.
		c.roomName.text = "Arena"; t.isOn = true; c.OnToggleRandom(t);
		Assert.Equal("Random", c.roomName.text); Assert.False(c.roomName.interactable); Assert.Equal("Arena", c.lastRoomName);
		// Joining loads Level0 in landscape left and fills the player from PlayerPrefs: name Ann,
		// level 4, both colours, XP 0 despite the earlier SetXP(50), and experiencePointsNew reset
		// to 0.
		c.JoinOrCreate(); Run();
		Assert.NotNull(PhotonPlayer.Find(bob.ID));
		Assert.Equal("Level0", SceneManager.GetActiveScene().name); Assert.Equal(ScreenOrientation.LandscapeLeft, Screen.orientation);
		var pl = PhotonNetwork.player;
		Assert.Equal(("Ann", 0, 4, "FF0000", "00FF00"), (pl.name, pl.GetXP(), pl.GetLV(), pl.GetArmorColorHex(), pl.GetFeatherColorHex()));
		Assert.Equal(0, PlayerPrefs.GetInt("experiencePointsNew"));
		// Joining again with Random off saves Arena to PlayerPrefs and leaves the old room, so Bob
		// is gone; the middle mouse button then loads build index 1.
		t.isOn = false; c.OnToggleRandom(t); c.JoinOrCreate();
		Assert.Equal("Arena", PlayerPrefs.GetString("lastRoomName")); Assert.Null(PhotonPlayer.Find(bob.ID));
		Engine.SetMouseButton(2, true); Run();
		Assert.Equal(1, SceneManager.GetActiveScene().buildIndex);
	}

	[Fact]
	public void J02_Spawn()
	{
		// Level 3 and eqArmor 2 are set before Level so the spawned avatar starts from them.
		PhotonNetwork.playerName = "Ann"; PhotonNetwork.player.SetLV(3); PhotonNetwork.player.SetCustomProperties(new H { { "eqArmor", 2 } });
		var bob = PhotonNetwork.AddRemotePlayer("Bob"); bob.SetXP(10);
		Level();
		// 120 HP is BaseHP 100 plus the achievement HP 20, and LV comes from SetLV(3); both name
		// texts show Ann and both ranks 1.
		Assert.Equal(V2(120, 120), me.HP); Assert.Equal(3, me.LV);
		Assert.Equal(("Ann", "Ann", "1", "1"), (me.NameText.text, lp.NameText.text, me.RankText.text, lp.RankText.text));
		Assert.Contains(me, ld.GetPlayerEnumerable()); Assert.False(me.ClientPreviewBody.activeSelf);
		// The player must start exactly 5 from StartingPosition, to three decimal places.
		Assert.Equal(5f, Vector3.Distance(lp.transform.position, lp.StartingPosition), 3);
		// eqCrossbow is filled in as 1 while the eqArmor of 2 set beforehand is kept.
		var pr = PhotonNetwork.player.customProperties; Assert.Equal(1, pr["eqCrossbow"]); Assert.Equal(2, pr["eqArmor"]);
		// XP is shown padded to five digits.
		Assert.Equal("00000", lp.XPText.text);
		// Half a second into the one-second fade the box's alpha is about 0.5; after 1.1 s the box
		// is inactive.
		Run(.5f); Assert.InRange(lp.TransitionBox.GetComponent<Renderer>().material.color.a, .4f, .6f);
		Run(.6f); Assert.False(lp.TransitionBox.activeSelf);
		// Bob's avatar shows his XP 10 and rank 1 and pushes the local player, at 0 XP, to rank 2;
		// a remote avatar keeps its preview body shown, while the local one hid its own.
		var b = Avatar(bob);
		Assert.Equal(("10", "1", "2"), (b.XPText.text, b.RankText.text, lp.RankText.text)); Assert.True(b.ClientPreviewBody.activeSelf);
	}

	[Fact]
	public void J03_Shoot()
	{
		// The soldier sits on the shot line, and the pitcher is set off it at x 3.
		Level(); var s = Spawn(zs, V(0, 1, 5)); var q = Spawn(zp, V(3, 1, 5)); Run();
		// One tick with fire held must land a 35..45 hit, show it rounded on a damage card, set
		// the soldier's Hit flag, and fire a beam aimed at EPos.
		Engine.SetMouseButton(0, true); Run(.1f);
		var card = GameObject.Find("Card(Clone)").GetComponent<DamageCard>();
		Assert.InRange(s.HP.x, 137 - 45, 137 - 35); Assert.Equal(Mathf.RoundToInt(137 - s.HP.x).ToString(), card.DamageText.text);
		Assert.True(Bool(s, "Hit")); Assert.Equal(lp.EPos.position, GameObject.Find("Beam(Clone)").GetComponent<ShootingBeam>().TargetPos);
		// Holding fire for 1.3 s more kills the soldier, sets Die and disables its collider, and
		// adds round(137 × 0.1) = 14 XP, shown as 00014, with rank staying 1.
		Run(1.3f); Engine.SetMouseButton(0, false);
		Assert.True(s.Dying); Assert.True(Bool(s, "Die")); Assert.False(s.GetComponent<Collider>().enabled);
		Assert.Equal((14, "00014", "1"), (me.XP, lp.XPText.text, lp.RankText.text));
		// Moving both ends to x 3 aims at the pitcher; controller button 79 held for 1.5 s kills
		// it and brings XP to 28, two kills of 14.
		lp.SPos.position = V(3, 1, 0); lp.EPos.position = V(3, 1, 10);
		ControllerInputManager.SetButton(ControllerType.Controller, 79, true); Run(1.5f);
		Assert.True(q.Dying); Assert.Equal((28, "00028"), (me.XP, lp.XPText.text));
	}

	[Fact]
	public void J04_Enemies()
	{
		// Wider HP, scale and speed ranges let the test check that spawned soldiers draw from
		// them.
		Level(); zs.RandomHP = V2(100, 200); zs.RandomScale = V2(1, 2); zs.Speed = V2(2, 3);
		var sp = Go("Spawner"); var q0 = Go("Q0", sp); var q1 = Go("Q1", sp);
		q0.transform.localScale = V(1, 1, 0); q0.transform.localRotation = q1.transform.localRotation = Quaternion.Euler(0, 0, -90);
		// Q1 is offset by V(20, 0, 0) and scaled V(4, 4, 1); soldiers spawned on it are expected
		// at x 17.9..22.1.
		q1.transform.localScale = V(4, 4, 1); q1.transform.localPosition = V(20, 0, 0);
		A<MeshRenderer>(q0); A<MeshRenderer>(q1); A<SpawnerQuad>(q0);
		// Only the soldier entry is enabled. While timer y is 100 only the trigger spawns; after y
		// is set to 0, one second must bring the count up to the cap.
		var s = A<Spawner>(sp); s.Inventory = inv; s.EnabledEntries = new[] { true, false, false }; s.SpawnTimer = V(0, 100, .1f);
		Run();
		// A plain rock entering Q0 spawns nothing; the gate collider does, with the soldier facing
		// Q0's up and within 0.8 of the origin.
		q0.SendMessage("OnTriggerEnter", A<BoxCollider>(Go("Rock"))); Assert.Empty(All("UndeadSoldier(Clone)"));
		q0.SendMessage("OnTriggerEnter", gate.GetComponent<Collider>());
		var z = GameObject.Find("UndeadSoldier(Clone)");
		Assert.True(z.transform.forward == q0.transform.up); Assert.True(z.transform.position.magnitude < .8f);
		s.SpawnTimer.y = 0; Run(1);
		// The cap of 2 holds: two soldiers, CurrentCount 2, and no pitcher, since that entry is
		// disabled.
		var l = All("UndeadSoldier(Clone)"); Assert.Equal(2, l.Count); Assert.Equal(2, inv.Entries[0].CurrentCount); Assert.Empty(All("UndeadPitcher(Clone)"));
		var u = l.Find(g => g != z).GetComponent<Undead>();
		// HP is drawn from 100..200, scale from 1..2 and animator speed from 2..3, and XP must
		// equal round(HP.y × 0.1).
		Assert.InRange(u.transform.position.x, 17.9f, 22.1f); Assert.InRange(u.HP.y, 100, 200); Assert.Equal(Mathf.RoundToInt(u.HP.y * .1f), u.XP);
		Assert.InRange(u.transform.localScale.x, 1, 2); Assert.InRange(u.GetComponent<Animator>().speed, 2, 3);
		// The director writes the counts [2, 0, 0] once and writes nothing on the next call while
		// they are unchanged; reading [2, 1, 0] sets the pitcher count to 1.
		var w = new PhotonStream(true, null); ld.OnPhotonSerializeView(w, null); Assert.Equal(new object[] { 2, 0, 0 }, w.ToArray());
		w = new PhotonStream(true, null); ld.OnPhotonSerializeView(w, null); Assert.Empty(w.ToArray());
		ld.OnPhotonSerializeView(new PhotonStream(false, new object[] { 2, 1, 0 }), null); Assert.Equal(1, inv.Entries[1].CurrentCount);
		// A death frees a slot, and with TimerOn off a further second spawns nothing into it.
		u.Die(); Assert.Equal(1, inv.Entries[0].CurrentCount);
		ld.TimerOn = false; Run(1); Assert.Equal(1, inv.Entries[0].CurrentCount);
		// At 0.05 s per spawn the UndeadSpawner is expected to pass 10 soldiers in one second, so
		// it is not held to the inventory cap of 2.
		var us = A<UndeadSpawner>(Go("US")); us.GermPrefab = zs.gameObject; us.SpawnTimer = V(0, 0, .05f); A<MeshRenderer>(Go("q", us.gameObject));
		Run(1); Assert.True(All("UndeadSoldier(Clone)").Count > 10);
		var jp = Engine.Prefab("Junk"); A<Rigidbody>(jp); A<JunkProjectile>(jp).PitchSpeed = V2(5, 6);
		// With AttackInterval 0.5 the pitcher must not be attacking at 0.3 s but must be by 0.6 s.
		lp.transform.position = V(0, 2, 0); zp.AttackInterval = .5f;
		var p = Spawn(zp, V(0, 0, 10)); Run(.3f); Assert.False(Bool(p, "Attack")); Run(.3f); Assert.True(Bool(p, "Attack"));
		// A pitch throws junk at 5..6 units per second toward the player, so its z velocity is
		// negative.
		p.Pitch(); Run();
		var v = GameObject.Find("Junk(Clone)").GetComponent<Rigidbody>().velocity;
		Assert.InRange(v.magnitude, 5, 6); Assert.True(v.z < 0);
		// Once the local avatar is hidden, a pitch adds no junk.
		int junk = All("Junk(Clone)").Count; me.SendSetHidden(true); Run(); p.Pitch(); Run(); Assert.Equal(junk, All("Junk(Clone)").Count);
	}

	[Fact]
	public void J05_EnemyHits()
	{
		// The local player gets the Player tag and a collider so the claw's trigger can hit it.
		Level(); var b = Avatar(PhotonNetwork.AddRemotePlayer("Bob")); lp.tag = "Player"; A<BoxCollider>(lp.gameObject); Run();
		var e = A<EnemyAttack>(Go("Claw")); e.Damage = V2(10, 10); e.transform.position = V(1, 1, 1);
		void Hit(Component c) => e.SendMessage("OnTriggerEnter", c.GetComponent<Collider>());
		// A 10 point hit takes 120 to 110, sets the chart to 110/120, spawns Blood, and shows the
		// damage overlay with its Damage flag.
		Hit(lp); Run();
		Assert.Equal(110, me.HP.x); Assert.Equal(110 / 120f, lp.HPChart.fillAmount, 3); Assert.NotNull(GameObject.Find("Blood(Clone)"));
		Assert.True(lp.DamageOverlay.gameObject.activeSelf); Assert.True(Bool(lp.DamageOverlay, "Damage"));
		// Hitting Bob's avatar changes neither his local HP of 0 nor the local player's 110.
		Hit(b); Assert.Equal((0f, 110f), (b.HP.x, me.HP.x));
		// The gate plays its clip at pitch 0.8..1.2, that is 1 ± DamagePitchVariation 0.2, and
		// spawns a splinter; a hit right after keeps the pitch, and one 0.25 s later draws a new
		// one.
		Hit(gate); var au = gate.GetComponent<AudioSource>(); var pitch = au.pitch;
		Assert.True(au.isPlaying); Assert.InRange(pitch, .8f, 1.2f); Assert.NotNull(GameObject.Find("Splinter(Clone)"));
		Hit(gate); Assert.Equal(pitch, au.pitch); Run(.25f); Hit(gate); Assert.NotEqual(pitch, au.pitch);
		Assert.Equal((70f, .8f), (gate.HP.x, gate.HPChart.fillAmount));
		// Key d takes HP to 77, and key h then brings it back to 110.
		foreach (var k in "dh") { Key(k.ToString()); Assert.Equal(k == 'd' ? 77 : 110, me.HP.x); }
	}

	[Fact]
	public void Rules_Threat()
	{
		// All three undead spawn at V(0, 0, -10), in front of the gate at V(0, 0, -30).
		Level(); var s = Spawn(zs, V(0, 0, -10)); var bo = Spawn(zb, V(0, 0, -10)); var pi = Spawn(zp, V(0, 0, -10));
		// With the player at V(0, 0, 12) the soldier and boss head for it, and the pitcher stops
		// while the soldier does not.
		lp.transform.position = V(0, 0, 12); Run(2.1f);
		Assert.Equal(V(0, 0, 12), Dest(s)); Assert.Equal(V(0, 0, 12), Dest(bo)); Assert.True(Bool(pi, "Stop")); Assert.False(Bool(s, "Stop"));
		// With the player at V(0, 0, 16) the soldier falls back to the gate.
		lp.transform.position = V(0, 0, 16); Run(2.1f);
		Assert.Equal(gate.transform.position, Dest(s));
		// Raised to V(0, 5, 2), the player is ignored by the soldier, which heads for the gate,
		// but boss and pitcher still target it.
		lp.transform.position = V(0, 5, 2); Run(2.1f);
		Assert.Equal(gate.transform.position, Dest(s)); Assert.Equal(V(0, 5, 2), Dest(bo)); Assert.Equal(V(0, 5, 2), Dest(pi));
		// With the player at V(0, 0, -9) the soldier targets it and stops.
		lp.transform.position = V(0, 0, -9); Run(2.1f);
		Assert.Equal(V(0, 0, -9), Dest(s)); Assert.True(Bool(s, "Stop"));
		// A hidden player is dropped as a target, and the soldier returns to the gate.
		me.RpcSetHidden(true); lp.transform.position = V(0, 0, -8); Run(2.1f);
		Assert.Equal(gate.transform.position, Dest(s));
	}

	[Fact]
	public void Rules_RankTies()
	{
		// Ties share a rank and the next rank skips: XP 50, 50, 30 gives 1, 1, 3; raising C to 60
		// gives C rank 1 and both players at 50 rank 2, with the rank texts updated without a Run.
		Level(); var a = PhotonNetwork.AddRemotePlayer("A"); var c = PhotonNetwork.AddRemotePlayer("C"); var ra = Avatar(a); var rc = Avatar(c);
		a.SetXP(50); c.SetXP(30); PhotonNetwork.player.SetXP(50);
		Assert.Equal((1, 1, 3, "1"), (me.Rank, ra.Rank, rc.Rank, lp.RankText.text));
		c.SetXP(60);
		Assert.Equal((2, 2, 1, "2", "2"), (me.Rank, ra.Rank, rc.Rank, lp.RankText.text, ra.RankText.text));
	}

	[Fact]
	public void Rules_Shot()
	{
		// HP 10000 keeps the soldier alive through every shot. Fire is called directly on
		// Crossbow.instance, and Hit returns the HP lost by one call.
		Level(); zs.RandomHP = V2(1e4f, 1e4f); var s = Spawn(zs, V(0, 1, 5)); Run();
		var f = Crossbow.instance; var hp = s.HP.x;
		float Hit() { f.Fire(); var d = hp - s.HP.x; hp = s.HP.x; return d; }
		// Shots 0.3 s apart all land at 35..45; a shot straight after another does nothing, as
		// does one 0.2 s after, while one 0.3 s after lands, so the gap needed lies between 0.2
		// and 0.3 s.
		for (int i = 0; i < 20; i++) { Assert.InRange(Hit(), 35, 45); Run(.3f); }
		Assert.InRange(Hit(), 35, 45); Assert.Equal(0, Hit()); Run(.2f); Assert.Equal(0, Hit()); Run(.1f); Assert.InRange(Hit(), 35, 45);
		// With the death overlay shown, holding fire for a second deals no damage; hidden again
		// but with StarGame off, still none; with StarGame back on, damage resumes.
		Run(.3f); lp.UnhideDeathOverlay(); Engine.SetMouseButton(0, true); Run(1); Assert.Equal(hp, s.HP.x);
		lp.HideDeathOverlay(); lp.StarGame = false; Run(1); Assert.Equal(hp, s.HP.x);
		lp.StarGame = true; Run(.4f); Assert.True(hp > s.HP.x);
	}

	[Fact]
	public void Rules_KillXP()
	{
		// The room is joined and Bob added before Level, and Bob's avatar exists before the undead
		// are spawned.
		PhotonNetwork.JoinOrCreateRoom("R", null, null); var bob = PhotonNetwork.AddRemotePlayer("Bob");
		Level(); Avatar(bob);
		var s = Spawn(zs, V(0, 1, 5)); var t = Spawn(zs, V(0, 1, 5)); var k = Spawn(zb, V(0, 1, 5)); Run();
		// 137 damage leaves HP at exactly 0 without dying; only the next point kills, crediting
		// Bob, whose ID is passed, with 14 XP and spawning the kill Fire.
		s.RpcTakeDamage(bob.ID, Vector3.one, 137);
		Assert.False(s.Dying); Assert.Equal(0, s.HP.x); Assert.True(Bool(s, "Hit"));
		s.RpcTakeDamage(bob.ID, Vector3.one, 1);
		Assert.True(s.Dying); Assert.Equal((14, 0), (bob.GetXP(), me.XP)); Assert.NotNull(GameObject.Find("Fire(Clone)"));
		// Damage after death still lowers HP, 0 − 1 − 50 = −51, but credits no more XP.
		s.RpcTakeDamage(1, Vector3.one, 50); Assert.Equal((14, 0, -51f), (bob.GetXP(), me.XP, s.HP.x));
		// A killer ID of -1 kills without crediting the local player.
		t.RpcTakeDamage(-1, Vector3.zero, 500); Assert.True(t.Dying); Assert.Equal(0, me.XP);
		// Key k kills the boss outright, setting Die and crediting no XP.
		Key("k");
		Assert.True(k.Dying); Assert.True(Bool(k, "Die")); Assert.Equal((14, 0), (bob.GetXP(), me.XP));
	}
}
