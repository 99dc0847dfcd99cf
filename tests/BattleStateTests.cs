/*
 * Builds a full battle scene and checks death and respawn, XP changes, losing the gate, game-state
 * switches, power-up spawning, pickup and use, attack FX and remote avatar sync. The scene holds a
 * gate, a level director with a one-entry spawn inventory, and a local player with HUD, death
 * countdown, FX table and damage card. It also holds a networked remote-player prefab and two
 * power-up prefabs. Every prefab made through Pre carries Seen, so each clone adds itself to a
 * shared list in Awake and Spawned can count clones by name. Battle clears that list and must run
 * before helpers that read lp, me, gate, inv or pc.
 */
using System.Collections.Generic;
using System.Linq;
using Solbezo;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class BattleStateTests : Scene
{
	/// <summary>
	/// The list is static and only Battle clears it, so counts are meaningful only after Battle.
	/// </summary>
	class Seen : MonoBehaviour { public static List<GameObject> All = new List<GameObject>(); void Awake() { All.Add(gameObject); } }
	/// <summary>
	/// Only names ending in "(Clone)" match, so the prefab templates themselves are never counted.
	/// </summary>
	static IEnumerable<GameObject> Spawned(string n) { return Seen.All.Where(g => g.name == n + "(Clone)"); }

	LevelDirector dir; LocalPlayer lp; RemoteBattlePlayer me; Gate gate; SpawnInventory inv; DeathCountDown death; Collider pc;

	static GameObject Pre(string n) { var g = Engine.Prefab(n); g.AddComponent<MeshRenderer>(); g.AddComponent<Seen>(); return g; }
	static Text Tx(string n = null, GameObject p = null) { return Go(n ?? "Text", p).AddComponent<Text>(); }
	static GameObject Net(GameObject g) { g.AddComponent<PhotonView>(); g.AddComponent<SphereCollider>(); return g; }
	static Transform Tf(string n, GameObject p) { return Go(n, p).transform; }

	/// <summary>
	/// The quantity text sits under World/Image-Quantity, where J09_PowerUps reads it. fx names the
	/// FX entry spawned when the power-up is used.
	/// </summary>
	static T PU<T>(string n, string fx) where T : PowerUp
	{
		var g = Net(Pre(n)); g.layer = 12;
		var w = Go("World", g); w.AddComponent<Canvas>(); Tx("t", Go("Image-Quantity", w));
		var p = g.AddComponent<T>(); p.WorldObject = w; p.EquipObject = Go("Eq", g); p.BubbleObject = Go("Bub", g); p.FX = fx;
		return p;
	}

	void Battle()
	{
		Seen.All.Clear();
		var fx = new List<LocalPlayer.FXEntry>();
		// FX entries are indexed Blood, Revive, Heal, Zap. Only Zap carries a PlayerAttack, with
		// radius 1 and 30 damage, so in J10_AttackFX a 50 HP zombie hit half a unit away drops to
		// 20.
		foreach (var id in new[] { "Blood", "Revive", "Heal", "Zap" }) fx.Add(new LocalPlayer.FXEntry { id = id, prefab = Pre(id) });
		var pa = Go("Hit", fx[3].prefab).AddComponent<PlayerAttack>(); pa.Radius = 1; pa.Damage = V(30, 30, 0);
		// The bolt fires twice. With Foot aim its Zap lands at the target's position, (3, 0, 3) in
		// J09, not at the passed hit point.
		var bolt = PU<PowerUpEquip>("Bolt", "Zap"); bolt.Quantity = 2; bolt.AimType = AimTypeEnum.Foot;
		// Heals 10 to 20: in PowerUp_PickRulesAndAim 30 HP becomes 40 to 50, and in J09 95 is
		// expected to stop at the maximum of 100.
		PU<PowerUpConsume>("Potion", "Heal").Heal = V(10, 20, 0);
		inv = ScriptableObject.CreateInstance<SpawnInventory>();
		// The only inventory entry is the Potion prefab; in J09 consuming a potion lowers its
		// CurrentCount from 2 to 1.
		inv.Entries = new[] { new SpawnInventory.SpawnEntry { Prefab = (GameObject)Resources.Load("Potion") } };

		var gg = Net(Go("Gate")); gg.transform.position = V(0, 0, 20); gg.tag = "Player"; gg.AddComponent<AudioSource>();
		gate = gg.AddComponent<Gate>(); gate.HP.y = 100; gate.HPChart = Go("GateHP").AddComponent<Image>(); gate.FXSplinter = Pre("Splinter");
		dir = Make<LevelDirector>(); dir.SpawnInv = inv; dir.MainGate = gate;

		var v = Go("VRPlayer"); v.tag = "Player";
		v.AddComponent<Rigidbody>(); v.AddComponent<AudioSource>(); v.AddComponent<PlayerMotion>(); pc = v.AddComponent<SphereCollider>();
		v.AddComponent<PlayerBonusStats>().BonusText = Tx();
		var hud = v.AddComponent<PlayerHUD>();
		lp = v.AddComponent<LocalPlayer>(); lp.BaseHP = 100; lp.FX = fx;
		lp.Head = Tf("Head", v); lp.Head.localPosition = V(0, 1.7f, 0);
		lp.AimCamera = Go("Aim", v).AddComponent<Camera>(); lp.PowerUpAttachment = Tf("PUA", v);
		lp.FOVWarning = Go("FOV"); (lp.TransitionBox = hud.TransitionBox = Go("Box")).AddComponent<MeshRenderer>();
		(lp.XPText = Tx("XP")).gameObject.AddComponent<Animator>(); lp.RankText = Tx(); lp.NameText = Tx(); lp.HPChart = Go("HP").AddComponent<Image>();
		(lp.DamageOverlay = Go("Dmg").AddComponent<Image>()).gameObject.AddComponent<Animator>();
		lp.DeathOverlay = Go("Death").AddComponent<Image>(); death = lp.DeathOverlay.gameObject.AddComponent<DeathCountDown>();
		death.Title = Tx(); death.Message = Tx(); death.Count = Tx(); death.gameObject.SetActive(false);
		lp.SPos = Go("S").transform; lp.EPos = Go("E").transform;
		var beam = Pre("Beam"); beam.AddComponent<LineRenderer>(); beam.AddComponent<SuicideBehavior>(); lp.AttackBeam = beam.AddComponent<ShootingBeam>();
		var card = Pre("Card"); lp.DamageDisplay = card.AddComponent<DamageCard>(); lp.DamageDisplay.DamageText = Tx("t", card); lp.DamageDisplay.RefDistance = 1;
		var dlg = Pre("Dialog"); dlg.AddComponent<Canvas>(); dlg.AddComponent<DialogGameOver>();
		hud.WinBox = Pre("WinBox"); hud.GameOverBox = Pre("LoseBox"); hud.WinDialog = hud.GameOverDialog = dlg;

		var rp = Net(Pre("RemotePlayer")); rp.tag = "Player";
		var body = Go("Body", rp); body.AddComponent<Animator>(); body.AddComponent<TeleportTrailConfig>().Trail = body.AddComponent<ParticleSystem>();
		var r = rp.AddComponent<RemoteBattlePlayer>();
		r.ClientPreviewBody = body; r.ClientPreviewHead = Go("CHead", rp); r.ClientPreviewHand = Go("CHand", rp);
		r.HeadBone = Tf("Bone", rp); r.Forearm = Tf("Arm", rp); r.PowerUpAttachment = Tf("RPUA", rp);
		r.HaloRoot = Tf("HaloRoot", rp); var halo = Go("Halo", rp); r.HaloCanvas = halo.transform;
		r.NameText = Tx("n", halo); r.XPText = Tx("x", halo); r.RankText = Tx("r", halo);
		r.armorPos = Tf("ArmorPos", rp); r.crossbowPos = Tf("BowPos", rp);
		(r.FeatherObject = Go("Feather", rp)).AddComponent<MeshRenderer>();
		r.ArmorObjects = new[] { Go("Cape", rp) }; r.ArmorObjects[0].AddComponent<MeshRenderer>();
		r.armorPrefabs = new[] { Pre("Armor0"), Pre("Armor1") }; r.crossbowPrefabs = new[] { Pre("Bow0"), Pre("Bow1") };
		// A stare hit on this avatar is 5: in J11 Bob goes from 80 to 75 through RpcTakeDamage,
		// then to 70 after OnStare.
		r.DeathFX = Pre("DeathFX"); r.Damage = V(5, 5, 0); r.HP.y = 100;

		PhotonNetwork.JoinOrCreateRoom("R", null, null);
		// The manager is created after joining, and a frame runs before the local avatar is read
		// from TagObject.
		Make<PhotonNetworkManager>();
		Run();
		me = (RemoteBattlePlayer)PhotonNetwork.player.TagObject;
		Run();
	}

	/// <summary>
	/// Extra arguments are key, value pairs written into Bob's custom properties before his avatar
	/// spawns.
	/// </summary>
	RemoteBattlePlayer Bob(Vector3 at, params object[] props)
	{
		var p = PhotonNetwork.AddRemotePlayer("Bob");
		for (int i = 0; i < props.Length; i += 2) p.customProperties[props[i]] = props[i + 1];
		var b = PhotonNetwork.InstantiateFor(p, "RemotePlayer", at, Quaternion.identity).GetComponent<RemoteBattlePlayer>();
		Run();
		return b;
	}

	/// <summary>
	/// The zombie has a fixed 50 HP and scale and speed 1. Hits land on the TargetPart collider of
	/// its Part child, which is on layer 12 like the power-ups.
	/// </summary>
	static Undead Zombie(Vector3 at)
	{
		var g = Go("UndeadSoldier"); g.transform.position = at;
		g.AddComponent<PhotonView>(); g.AddComponent<Animator>(); g.AddComponent<NavMeshAgent>();
		var part = Go("Part", g); part.layer = 12; part.AddComponent<SphereCollider>(); part.AddComponent<TargetPart>();
		var u = g.AddComponent<UndeadSoldier>(); u.RandomHP = V(50, 50, 0); u.RandomScale = u.Speed = V(1, 1, 0);
		u.HitFire = u.KillFire = Pre("Fire").AddComponent<ParticleSystem>();
		return u;
	}

	static PowerUpSpawner.PowerUpParam Par(string n, float p) { return new PowerUpSpawner.PowerUpParam { type = ((GameObject)Resources.Load(n)).GetComponent<PowerUp>(), probability = p }; }
	void Fx(int id, string n, Vector3 at) { lp.SpawnFX(id, n, at, Quaternion.identity); }
	/// <summary>
	/// Instantiates a scene object by prefab name, then runs one frame.
	/// </summary>
	GameObject Place(string n, Vector3 at) { var g = PhotonNetwork.InstantiateSceneObject(n, at, Quaternion.identity, 0, null); Run(); return g; }

	[Fact]
	public void J06_DeathAndRespawn()
	{
		Battle();
		PhotonNetwork.player.SetXP(100);
		var b = Bob(V(0, 0, 5), "xp", 100);
		var bolt = Place("Bolt", V(0, 1, 3));
		bolt.SendMessage("OnTriggerEnter", pc);
		Assert.Equal(lp.PowerUpAttachment, bolt.transform.parent);

		// Both players start at 100 XP. Dying to Bob moves 25 from the local player to him,
		// leaving 75 and 125.
		me.RpcTakeDamage(b.playerID, V(0, 1, 0), 1000);
		Assert.Equal("00075", lp.XPText.text);
		Assert.Equal("125", b.XPText.text);
		Assert.True(death.gameObject.activeSelf);
		Assert.Equal(new[] { "You Are Dead", "Killed by Bob", "10" }, new[] { death.Title.text, death.Message.text, death.Count.text });
		Assert.True(me.hidden);
		Assert.Single(Spawned("Blood"));
		// A second lethal hit while dead changes nothing: XP stays 75 and there is still a single
		// Blood. The held bolt is destroyed.
		me.RpcTakeDamage(b.playerID, V(0, 1, 0), 1000);
		Run();
		Assert.Equal(75, lp.XP);
		Assert.True(bolt == null);

		// The countdown starts at 10, so 10.1 seconds later the player revives at 100 HP with one
		// Revive FX.
		Run(10.1f);
		Assert.False(death.gameObject.activeSelf);
		Assert.False(me.hidden);
		Assert.Equal(100, me.HP.x);
		Assert.Single(Spawned("Revive"));

		b.RpcTakeDamage(1, V(0, 1, 5), 1000);
		Assert.Single(Spawned("DeathFX"));
	}

	[Theory]
	[InlineData(false, "Killed by a blood-thirsty zombie")]
	[InlineData(true, "Killed by going out of bounds")]
	public void Death_OtherSourcesLoseHalfXP(bool outOfBounds, string message)
	{
		// Dying to a zombie or to the bounds trigger costs half the XP, with the half rounded
		// down: 101 leaves 51.
		Battle();
		PhotonNetwork.player.SetXP(101);
		if (outOfBounds) Make<OutOfBoundsTrigger>().SendMessage("OnTriggerEnter", pc);
		else { var ea = Make<EnemyAttack>(); ea.Damage = V(200, 200, 0); ea.SendMessage("OnTriggerEnter", pc); }
		Assert.Equal(51, lp.XP);
		Assert.Equal(message, death.Message.text);
	}

	[Fact]
	public void J07_GateLost()
	{
		Battle();
		PhotonNetwork.player.SetXP(100);
		var u = Zombie(V(0, 0, 10));
		Run();
		// A 100 damage hit empties the gate chart and spawns a splinter, but ends nothing yet. A
		// further hit of 1 then ends the round: the chart is back at 1, the zombie dies, XP halves
		// from 100 to 50 and the lose screen shows.
		var ea = Make<EnemyAttack>(); ea.Damage = V(100, 100, 0);
		ea.SendMessage("OnTriggerEnter", gate.GetComponent<Collider>());
		Run();
		Assert.Equal(0f, gate.HPChart.fillAmount);
		Assert.Single(Spawned("Splinter"));
		Assert.False(death.gameObject.activeSelf);

		ea.Damage = V(1, 1, 0);
		ea.SendMessage("OnTriggerEnter", gate.GetComponent<Collider>());
		Run();
		Assert.Equal(1f, gate.HPChart.fillAmount);
		Assert.True(u.Dying);
		Assert.Equal("00050", lp.XPText.text);
		Assert.Equal(new[] { "You Lose", "The gate was destroyed" }, new[] { death.Title.text, death.Message.text });
	}

	[Fact]
	public void J08_GameState()
	{
		Battle();
		var bob = PhotonNetwork.AddRemotePlayer("Bob");
		var u = Zombie(V(0, 0, 10));
		Make<InstructionBehavior>().OnOkay(); Run(1);
		Assert.Equal(GameState.PLAYING, dir.CurrentState);
		Assert.InRange(dir.TimeElapsed, 0.9f, 1.1f);

		// The n key wins. The timer resets, zombies die and the player body freezes. A WinBox with
		// four children appears, and its third child uses the aim camera.
		Key("n"); Run();
		Assert.Equal(GameState.WIN, dir.CurrentState);
		Assert.Equal(0f, dir.TimeElapsed);
		Assert.True(u.Dying);
		Assert.Equal(RigidbodyConstraints.FreezeAll, lp.GetComponent<Rigidbody>().constraints);
		var box = GameObject.Find("WinBox(Clone)").transform;
		Assert.Equal(4, box.childCount);
		Assert.Equal(lp.AimCamera, box.GetChild(2).GetComponent<Canvas>().worldCamera);

		// Resetting from the win dialog restores 100 HP, returns to rotation-only constraints,
		// destroys the box and restarts the timer.
		me.HP.x = 10;
		box.GetChild(0).GetComponent<DialogGameOver>().OnReset();
		Run(0.5f);
		Assert.Equal(GameState.PLAYING, dir.CurrentState);
		Assert.InRange(dir.TimeElapsed, 0.4f, 0.6f);
		Assert.Equal(RigidbodyConstraints.FreezeRotation, lp.GetComponent<Rigidbody>().constraints);
		Assert.True(box == null);
		Assert.Equal(100, me.HP.x);

		// A LOSE event from Bob also switches the local director, and the menu button on the lose
		// box leaves the room.
		PhotonNetwork.OnEventCall(LevelDirector.GameStateChangeEvent, (int)GameState.LOSE, bob.ID);
		Run();
		Assert.Equal(GameState.LOSE, dir.CurrentState);
		box = GameObject.Find("LoseBox(Clone)").transform;
		Assert.Equal(4, box.childCount);
		box.GetChild(3).GetComponent<DialogGameOver>().OnMenu();
		Assert.Null(PhotonPlayer.Find(bob.ID));
	}

	[Fact]
	public void GameState_RepeatKeysAndInstructions()
	{
		Battle();
		var u = Zombie(V(0, 0, 10));
		var ins = Make<InstructionBehavior>();
		// The timer stays off until the instructions are confirmed.
		Run(); Assert.False(dir.TimerOn);
		ins.OnOkay(); ins.gameObject.SetActive(true); Run(1);
		// Entering PLAYING again while playing is expected not to reset the timer.
		dir.TriggerGameStateChange(GameState.PLAYING);
		Assert.True(dir.TimeElapsed > 0.9f);
		// k kills zombies without a state change. l switches to LOSE and stops the timer, and
		// confirming the instructions afterwards restarts it and hides them.
		Key("k");
		Assert.True(u.Dying);
		Assert.Equal(GameState.PLAYING, dir.CurrentState);
		Key("l");
		Assert.Equal(GameState.LOSE, dir.CurrentState);
		Assert.False(dir.TimerOn);
		ins.OnOkay();
		Run(0.5f);
		Assert.True(dir.TimeElapsed > 0.4f);
		Assert.False(ins.gameObject.activeSelf);
	}

	[Fact]
	public void PowerUpsSpawnOnTheMasterClientOnly()
	{
		// Battle is not called here. Only the Potion prefab is registered, Bob is added before the
		// room is joined, and this client's spawner is expected to spawn nothing within a second.
		PU<PowerUpConsume>("Potion", "Heal");
		PhotonNetwork.AddRemotePlayer("Bob"); PhotonNetwork.JoinRandomRoom();
		var sp = Make<PowerUpSpawner>(); sp.MaxCount = 2; sp.SpawnTimer = V(0, 0.1f, 0.1f);
		Make<MeshRenderer>("Quad", sp); sp.PowerUpList = new[] { Par("Potion", 1) };
		Run(1);
		Assert.Equal(0, sp.CurrentCount);
	}

	[Fact]
	public void J09_PowerUps()
	{
		Battle();
		var sp = Make<PowerUpSpawner>(); sp.MaxCount = 3; sp.SpawnTimer = V(0, 0.1f, 0.1f);
		var q = Make<MeshRenderer>("Quad", sp); q.transform.position = V(30, 0, 30);
		sp.PowerUpList = new[] { Par("Bolt", 1), Par("Potion", 1) };
		Run(2);
		Assert.Equal(3, Spawned("Bolt").Count() + Spawned("Potion").Count());

		var bolt = Place("Bolt", V(0, 1, 5));
		// The beam from SPos to EPos passes through the bolt at z 5 and picks it up.
		lp.SPos.position = V(0, 1, 0); lp.EPos.position = V(0, 1, 10);
		me.RpcSpawnShootingBeam(V(0, 1, 0), V(0, 1, 10));
		Assert.Equal(lp.PowerUpAttachment, bolt.transform.parent);

		var other = Place("Bolt", V(4, 1, 4));
		// While one bolt is held, touching another leaves it unparented, turned so that its
		// forward points away from the head.
		other.SendMessage("OnTriggerEnter", pc);
		Run();
		Assert.Null(other.transform.parent);
		Assert.True((other.transform.position - lp.Head.position).normalized == other.transform.forward);

		inv.Entries[0].CurrentCount = 2;
		var potion = Place("Potion", V(-4, 1, 4));
		me.HP.x = 95;
		potion.SendMessage("OnTriggerEnter", pc);
		Run();
		Assert.Equal(100, me.HP.x);
		Assert.True(potion == null);
		Assert.Equal(1, inv.Entries[0].CurrentCount);
		Assert.Single(Spawned("Heal"));

		// k is expected to remove the loose bolt but keep the held one.
		Key("k");
		Assert.True(other == null);
		Assert.NotNull(bolt);
		var qty = bolt.transform.Find("World").Find("Image-Quantity").GetComponentInChildren<Text>();
		Assert.Equal("2", qty.text);
		var target = Go("Target"); target.transform.position = V(3, 0, 3);
		// Each attack spends one charge and spawns a Zap. The second attack empties the bolt,
		// which is then destroyed.
		lp.SendInteraction("Attack", target, V(1, 1, 1));
		Assert.Equal("1", qty.text);
		Assert.Equal(V(3, 0, 3), Spawned("Zap").Single().transform.position);
		lp.SendInteraction("Attack", target, V(1, 1, 1));
		Run();
		Assert.True(bolt == null);
		Assert.Equal(2, Spawned("Zap").Count());
	}

	[Fact]
	public void PowerUpSpawner_WeightsAndMaxCount()
	{
		Battle();
		// Bolt has weight 0 and Q0 has zero depth. All six spawns are expected to be potions over
		// Q1 near x 30, and the extra SpawnOne after MaxCount adds none.
		var sp = Make<PowerUpSpawner>(); sp.MaxCount = 6; sp.SpawnTimer = V(0, 0.05f, 0.05f);
		var flat = Make<MeshRenderer>("Q0", sp); flat.transform.position = V(-30, 0, 0); flat.transform.localScale = V(4, 4, 0);
		var cube = Make<MeshRenderer>("Q1", sp); cube.transform.position = V(30, 0, 0);
		sp.PowerUpList = new[] { Par("Bolt", 0), Par("Potion", 2) };
		Run(2);
		sp.SpawnOne();
		Assert.Empty(Spawned("Bolt"));
		Assert.Equal(6, Spawned("Potion").Count());
		Assert.All(Spawned("Potion"), g => Assert.InRange(g.transform.position.x, 29.5f, 30.5f));
	}

	[Fact]
	public void PowerUp_PickRulesAndAim()
	{
		Battle();
		var b = Bob(V(0, 0, 5));
		var bolt = Place("Bolt", V(2, 1, 2));
		var pu = bolt.GetComponent<PowerUpEquip>();
		// Bob's collider touching the bolt does not equip it; a stare does. With HitPoint aim, the
		// attack then lands Zap at the given point (1, 2, 3) and costs Bob 5 HP.
		bolt.SendMessage("OnTriggerEnter", b.GetComponent<Collider>());
		Assert.False(pu.IsEquipped);
		pu.AimType = AimTypeEnum.HitPoint;
		pu.OnStare(new StareEventData());
		Assert.Equal(me, pu.Holder);

		var potion = Place("Potion", V(-2, 1, 2));
		me.HP.x = 30;
		potion.GetComponent<PowerUp>().OnStare(new StareEventData());
		Assert.InRange(me.HP.x, 40f, 50f);
		lp.SendInteraction("Attack", b.gameObject, V(1, 2, 3));
		Assert.Equal(V(1, 2, 3), Spawned("Zap").Single().transform.position);
		Assert.Equal(95, b.HP.x);
	}

	[Fact]
	public void J10_AttackFX()
	{
		Battle();
		var u = Zombie(V(0, 0, 10));
		Run();
		// With id 1 the Zap hits for 30 and shows a "30" card. With id 2 the same FX is expected
		// to deal nothing.
		Fx(1, "Zap", V(0, 0, 10.5f));
		Run(2);
		Assert.Equal(20, u.HP.x);
		Assert.Equal("30", Spawned("Card").Single().GetComponentInChildren<Text>().text);

		Fx(2, "Zap", V(0, 0, 10.5f));
		Run();
		Assert.Equal(20, u.HP.x);
		int n = Seen.All.Count;
		// An unknown FX name only logs an error and spawns nothing.
		Fx(1, "Nope", Vector3.zero);
		Assert.Contains("Attempting to spawn invalid FX: Nope", Errors);
		Assert.Equal(n, Seen.All.Count);

		// The zap at z 11 finishes the zombie, and the kill is worth 5 XP.
		Fx(1, "Zap", V(0, 0, 11));
		Run();
		Assert.True(u.Dying);
		Assert.Equal("00005", lp.XPText.text);
	}

	[Fact]
	public void PlayerAttack_TriggerCollisionParticle()
	{
		Battle();
		// Raised to 200 HP so it survives three hits.
		var u = Zombie(V(0, 0, 10)); u.RandomHP = V(200, 200, 0);
		Run();
		// Spawned far from the zombie, so the PlayerAttack only hurts it through the messages sent
		// by hand below.
		Fx(1, "Zap", V(0, 0, -10));
		Run();
		var pa = Spawned("Zap").Single().GetComponentInChildren<PlayerAttack>();
		var part = u.GetComponentInChildren<TargetPart>().GetComponent<Collider>();
		Assert.Equal(200, u.HP.x);
		// A trigger, a collision and a particle collision with the part each deal 30, while
		// touching the gate harms neither the zombie nor the gate.
		pa.SendMessage("OnTriggerEnter", part);
		Assert.Equal(170, u.HP.x);
		pa.SendMessage("OnCollisionEnter", new Collision { collider = part, contacts = new[] { new ContactPoint { point = V(0, 1, 10) } } });
		Assert.Equal(140, u.HP.x);
		pa.SendMessage("OnParticleCollision", part.gameObject);
		Assert.Equal(110, u.HP.x);
		pa.SendMessage("OnTriggerEnter", gate.GetComponent<Collider>());
		Assert.Equal(110, u.HP.x);
		Assert.Equal(100, gate.HP.x);
	}

	[Fact]
	public void J11_RemoteAvatars()
	{
		Battle();
		// xp 40 shows rank 1. Armor index 1 is coloured red, the crossbow is index 0 and the
		// feather is green.
		var b = Bob(V(0, 0, 5), "xp", 40, "eqArmor", 1, "eqCrossbow", 0, "ArmorColor", "#FF0000", "FeatherColor", "#00FF00");
		Assert.Equal(new[] { "Bob", "40", "1" }, new[] { b.NameText.text, b.XPText.text, b.RankText.text });
		Assert.Equal("2", lp.RankText.text);
		var armor = b.armorPos.GetChild(0);
		Assert.Equal("Armor1(Clone)", armor.name);
		Assert.Equal(new Color(1, 0, 0), armor.GetComponent<MeshRenderer>().material.color);
		Assert.Equal(new Color(0, 1, 0), b.FeatherObject.GetComponent<MeshRenderer>().material.color);
		Assert.Equal("Bow0(Clone)", b.crossbowPos.GetChild(0).name);

		// A new crossbow replaces the old model, leaving a single child. Dropping Bob's xp to 0
		// changes the local rank text from 2 to 1.
		PhotonPlayer.Find(b.playerID).SetCustomProperties(new ExitGames.Client.Photon.Hashtable { { "eqCrossbow", 1 }, { "xp", 0 } });
		Run();
		Assert.Equal("Bow1(Clone)", b.crossbowPos.Cast<Transform>().Single().name);
		Assert.Equal("1", lp.RankText.text);

		var q = Quaternion.Euler(0, 90, 0);
		// The read order is HP, body position and rotation, head position and rotation, then mode.
		// Writing back echoes HP and positions, but the mode comes back as 0.
		b.OnPhotonSerializeView(new PhotonStream(false, new object[] { 80f, V(2, 0, 5), q, V(2, 1, 5), q, 1 }), null);
		Run();
		var w = new PhotonStream(true, null);
		b.OnPhotonSerializeView(w, null);
		var o = w.ToArray();
		Assert.Equal(new object[] { 80f, V(2, 0, 5), V(2, 1, 5), 0 }, new[] { o[0], o[1], o[3], o[5] });
		Assert.Equal(V(2, 0, 5), b.ClientPreviewBody.transform.position);
		Assert.True(b.ClientPreviewBody.GetComponent<ParticleSystem>().isPlaying);
		Assert.True((b.HaloCanvas.position - lp.Head.position).normalized == b.HaloCanvas.forward);

		// A hit spawns Blood at the hit point and disables the collider for under 0.25 seconds.
		b.RpcTakeDamage(1, V(0, 1, 5), 5);
		Assert.Equal(V(0, 1, 5), Spawned("Blood").Single().transform.position);
		Assert.False(b.GetComponent<Collider>().enabled);
		Run(0.25f);
		Assert.True(b.GetComponent<Collider>().enabled);

		// Hiding turns off the body and the collider.
		b.OnStare(new StareEventData { worldPosition = V(2, 1, 5) });
		Assert.Equal(70, b.HP.x);
		b.RpcSetHidden(true);
		Assert.False(b.ClientPreviewBody.activeSelf);
		Assert.False(b.GetComponent<Collider>().enabled);
	}

	[Fact]
	public void Avatar_ModeIgnoredInFirstSecond()
	{
		Battle();
		var b = Bob(V(0, 0, 5));
		var body = b.ClientPreviewBody.transform; var an = body.GetComponent<Animator>(); var ps = body.GetComponent<ParticleSystem>();
		var q = Quaternion.identity;
		// Feeds one snapshot with full HP, the same pose for body and head and the given mode,
		// then runs a frame.
		System.Action<Vector3, int> read = (p, m) => { b.OnPhotonSerializeView(new PhotonStream(false, new object[] { 100f, p, q, p, q, m }), null); Run(); };
		// Within the first second, a mode 2 snapshot only places the body and no jump starts.
		read(V(2, 0, 5), 2);
		Assert.Equal(V(2, 0, 5), body.position);
		Assert.False(an.GetBool("Jump"));
		Run(1);
		// After that, mode 2 from x 2 toward x 7 starts a jump, and after one frame the body has
		// reached only x 3. Mode 1 keeps it there with Move 1, and mode 0 snaps it to x 9 and
		// restarts the trail particles.
		read(V(2, 0, 5), 2);
		read(V(7, 0, 5), 2);
		Assert.Equal(V(3, 0, 5), body.position);
		Assert.True(an.GetBool("Jump"));
		read(V(9, 0, 5), 1);
		Assert.Equal(V(3, 0, 5), body.position);
		Assert.Equal(1f, an.GetFloat("Move"));
		ps.Stop();
		read(V(9, 0, 5), 0);
		Assert.Equal(V(9, 0, 5), body.position);
		Assert.True(ps.isPlaying);
	}
}
