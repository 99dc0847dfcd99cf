// The start: one battle round of Level0; the host plays the engine's part and prints what a player sees.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

/// <summary>
/// Builds the prefabs and both scenes by hand, then drives the engine one frame at a time, playing
/// the player's taps and aim itself.
/// </summary>
static class Program
{
	/// <summary>
	/// SetParent with worldPositionStays false, followed by the localPosition assignment, makes x,
	/// y and z offsets from the parent, so Obj("Head", rp.transform, 0, 1.7f) sits 1.7 above rp
	/// wherever rp is.
	/// </summary>
	static GameObject Obj(string name, Transform parent = null, float x = 0, float y = 0, float z = 0)
	{
		var g = new GameObject(name);
		if (parent != null) g.transform.SetParent(parent, false);
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}
	/// <summary>
	/// Each call makes a fresh object that holds only the one component T, named and placed as Obj
	/// places it.
	/// </summary>
	static T Add<T>(string name, Transform parent = null, float x = 0, float y = 0, float z = 0) where T : Component => Obj(name, parent, x, y, z).AddComponent<T>();
	// An effect prefab that removes itself a second after it appears.
	static GameObject Fx(string name)
	{
		// Engine.Prefab keeps this template out of the scene, where it receives no messages, so
		// only copies made from it can run the countdown.
		var g = Engine.Prefab(name);
		var s = g.AddComponent<SuicideBehavior>(); s.StartActive = true; s.CountDown = 1f;
		return g;
	}

	/// <summary>
	/// args[0] names the room (default Middlefield) and args[1] gives the round length in seconds
	/// (default 30). Returns 1 when the join fails or any script threw, otherwise 0.
	/// </summary>
	static int Main(string[] args)
	{
		string room = args.Length > 0 ? args[0] : "Middlefield";
		// Parsed with the invariant culture so "12.5" means twelve and a half seconds on any
		// locale; a malformed value throws before any object exists.
		float seconds = args.Length > 1 ? float.Parse(args[1], CultureInfo.InvariantCulture) : 30f;
		// The scripts' log is the engine's, not the player's screen; script exceptions are shown.
		TextWriter say = Console.Out;
		// say was captured before this line, so it still reaches the real output. Debug.Log and
		// Debug.LogError, which write to Console.Out and Console.Error, now go nowhere.
		Console.SetOut(TextWriter.Null); Console.SetError(TextWriter.Null);
		var faults = new HashSet<string>();
		// Only exceptions are printed, and each distinct message only once: a script that throws
		// the same error every frame gives one report. Any entry in faults also turns the exit
		// code to 1.
		Application.logMessageReceived += (m, s, t) => { if (t == LogType.Exception && faults.Add(m)) say.WriteLine("script exception: " + m + "\n" + s); };
		// Every Step advances 1/60 s, so the round loop runs 60 frames per simulated second.
		const float dt = 1f / 60f;
		PlayerPrefs.SetString("username", "Player"); // the profile the lobby stored

		// Prefabs the network instantiates by name, and the effects the scripts spawn.
		var rp = Engine.Prefab("RemotePlayer"); rp.tag = "Player";
		// Children are parented before their components are added, as Engine.Prefab requires, so
		// the whole tree stays outside the scene.
		var body = Obj("Body", rp.transform);
		var trail = Add<ParticleSystem>("Trail", body.transform);
		body.AddComponent<Animator>(); body.AddComponent<TeleportTrailConfig>().Trail = trail;
		var halo = Obj("Halo", rp.transform).transform;
		// The collider spans from the feet to 1.8 up: its centre of 0.9, plus or minus half its
		// 1.8 height.
		var pc = rp.AddComponent<BoxCollider>(); pc.size = new Vector3(0.6f, 1.8f, 0.6f); pc.center = new Vector3(0, 0.9f, 0);
		rp.AddComponent<PhotonView>();
		var r = rp.AddComponent<RemoteBattlePlayer>(); // what its scripts touch, hidden for the local player
		r.ClientPreviewBody = body; r.ClientPreviewHead = Obj("Head", rp.transform, 0, 1.7f); r.ClientPreviewHand = Obj("Hand", rp.transform, 0.3f, 1.4f, 0.3f);
		r.HeadBone = Obj("HeadBone", body.transform, 0, 1.6f).transform; r.Forearm = Obj("Forearm", body.transform, 0.3f, 1.3f).transform;
		r.PowerUpAttachment = Obj("PowerUp", r.Forearm).transform; r.armorPos = Obj("Armor", body.transform).transform; r.crossbowPos = Obj("Crossbow", r.Forearm, 0, 0, 0.3f).transform;
		// One empty array serves all three fields. It can hold nothing, so the sharing has no
		// effect, and Instantiate builds new arrays in any case.
		r.FeatherObject = Add<MeshRenderer>("Feather", r.HeadBone).gameObject; r.ArmorObjects = r.armorPrefabs = r.crossbowPrefabs = new GameObject[0];
		r.HaloCanvas = halo; r.HaloRoot = Obj("HaloRoot", rp.transform, 0, 2.3f).transform;
		r.NameText = Add<Text>("Name", halo); r.XPText = Add<Text>("XP", halo); r.RankText = Add<Text>("Rank", halo);
		r.Damage = new Vector2(20, 40); r.DeathFX = Fx("DeathFX");

		var ud = Engine.Prefab("UndeadSoldier");
		var ub = Obj("Body", ud.transform); ub.layer = 12;
		var bc = ub.AddComponent<BoxCollider>(); bc.size = new Vector3(0.8f, 1.8f, 0.8f); bc.center = new Vector3(0, 0.9f, 0);
		// The hand reaches 0.8 forward at height 1. Motion finds Player-tagged colliders within
		// 0.5 of it and sends them OnTriggerEnter itself, because Step sends no trigger messages.
		var uh = Obj("Hand", ud.transform, 0, 1, 0.8f); uh.layer = 12;
		var hs = uh.AddComponent<SphereCollider>(); hs.isTrigger = true; hs.radius = 0.3f;
		uh.AddComponent<EnemyAttack>().Damage = new Vector2(5, 10);
		ud.AddComponent<Animator>(); ud.AddComponent<NavMeshAgent>(); ud.AddComponent<PhotonView>();
		var us = ud.AddComponent<UndeadSoldier>();
		us.RandomHP = new Vector2(60, 120); us.RandomScale = new Vector2(0.9f, 1.1f); us.Speed = new Vector2(0.8f, 1.2f);
		us.StopDistance = 2f; us.MoveDistance = 3f;
		us.HitFire = Fx("HitFire").AddComponent<ParticleSystem>(); us.KillFire = Fx("KillFire").AddComponent<ParticleSystem>();
		// Motion reads Undead in Awake, which runs only on spawned copies after Clone has added
		// every component and copied the fields, so its position in this list does not matter.
		ud.AddComponent<Motion>();

		// The Connect screen: the player types the room name and joins.
		var cu = Obj("ConnectUI");
		var input = cu.AddComponent<InputField>(); cu.AddComponent<MaterialUI.InputFieldConfig>();
		var connect = cu.AddComponent<ConnectUI>(); connect.roomName = input; connect.error = Add<Text>("Error", cu.transform);
		// This first frame lets the connect screen start before the room name is typed.
		Engine.Step(dt);
		input.text = room;
		connect.JoinOrCreate();
		// One more frame passes before the scene is checked, so anything the join left for the
		// next frame has already run.
		Engine.Step(dt);
		// A join counts as successful only if the active scene is Level0; any other name ends the
		// run with exit code 1.
		if (SceneManager.GetActiveScene().name != "Level0") { say.WriteLine("could not join room " + room); return 1; }
		say.WriteLine("joined room \"" + PlayerPrefs.GetString("lastRoomName") + "\" as " + PhotonNetwork.playerName + "; scene Level0 loads");
		UnityEngine.Object.Destroy(cu);

		// Scene Level0.
		var inv = ScriptableObject.CreateInstance<SpawnInventory>();
		// The only spawn entry is the undead prefab with MaximumAllowed 10; spawner.EnabledEntries
		// below holds one flag to match it.
		inv.Entries = new[] { new SpawnInventory.SpawnEntry { Prefab = ud, MaximumAllowed = 10 } };
		// Tagged Player so that Motion's strike test hits the gate as well as the player.
		var gg = Obj("Gate"); gg.tag = "Player";
		// The box is 10 wide, 4 high and 2 deep, and is raised by its centre so it spans heights 0
		// to 4.
		var gc = gg.AddComponent<BoxCollider>(); gc.size = new Vector3(10, 4, 2); gc.center = new Vector3(0, 2, 0);
		// A silent one-channel clip of 22050 samples at 44100 Hz, half a second long.
		gg.AddComponent<AudioSource>().clip = AudioClip.Create("Splinter", 22050, 1, 44100, false);
		gg.AddComponent<PhotonView>();
		var gate = gg.AddComponent<Gate>();
		// The HP bar sits at 4.5, just above the 4-high gate box.
		gate.HP = new Vector2(0, 300); gate.HPChart = Add<Image>("HP", gg.transform, 0, 4.5f); gate.FXSplinter = Fx("Splinter"); gate.DamagePitchVariation = 0.1f;
		var dir = Add<LevelDirector>("LevelDirector"); dir.SpawnInv = inv; dir.MainGate = gate;

		// The local player, also tagged Player, is the other target of Motion's strike test.
		var vr = Obj("VRPlayer"); vr.tag = "Player";
		vr.AddComponent<Rigidbody>(); vr.AddComponent<AudioSource>(); vr.AddComponent<Solbezo.PlayerMotion>();
		var lp = vr.AddComponent<LocalPlayer>(); var hud = vr.AddComponent<PlayerHUD>(); var bonus = vr.AddComponent<PlayerBonusStats>();
		var ui = Obj("HUD", vr.transform).transform;
		// The player and the HUD share one HP image; the watch reads its fill, so 0.75 is printed
		// as 75%.
		lp.HPChart = hud.HPChart = Add<Image>("HP", ui);
		lp.XPText = Add<Text>("XP", ui); lp.XPText.gameObject.AddComponent<Animator>();
		lp.RankText = Add<Text>("Rank", ui); lp.NameText = Add<Text>("Name", ui); bonus.BonusText = Add<Text>("Bonus", ui);
		lp.DamageOverlay = hud.DamageOverlay = Add<Image>("Damage", ui); lp.DamageOverlay.gameObject.AddComponent<Animator>(); lp.DamageOverlay.gameObject.SetActive(false);
		lp.DeathOverlay = hud.DeathOverlay = Add<Image>("Death", ui);
		// The death overlay starts inactive below. The watch's screen entry prints its title and
		// message only while the overlay is active.
		var death = lp.DeathOverlay.gameObject.AddComponent<DeathCountDown>();
		death.Title = Add<Text>("Title", death.transform); death.Message = Add<Text>("Message", death.transform); death.Count = Add<Text>("Count", death.transform);
		death.gameObject.SetActive(false);
		lp.FOVWarning = Obj("FOVWarning", ui);
		lp.TransitionBox = hud.TransitionBox = Add<MeshRenderer>("TransitionBox", ui).gameObject;
		hud.WinBox = Engine.Prefab("WinBox"); hud.WinDialog = Engine.Prefab("WinDialog"); hud.GameOverBox = Engine.Prefab("GameOverBox"); hud.GameOverDialog = Engine.Prefab("GameOverDialog");
		lp.Head = Obj("Head", vr.transform, 0, 1.7f).transform;
		// This Camera is the aiming hand: each frame the round loop turns its transform toward the
		// nearest undead.
		var aim = Add<Camera>("Hand", vr.transform, 0.3f, 1.4f, 0.3f); lp.AimCamera = aim;
		// SPos and EPos lie 0.5 and 20 along the hand's forward axis, so both follow its aim.
		lp.SPos = Obj("SPos", aim.transform, 0, 0, 0.5f).transform; lp.EPos = Obj("EPos", aim.transform, 0, 0, 20).transform;
		lp.PowerUpAttachment = Obj("PowerUp", aim.transform).transform;
		var bow = Add<Crossbow>("Crossbow", aim.transform); bow.CrossBowAudio = bow.gameObject.AddComponent<AudioSource>();
		// Three crossbow children, each with a child named Mesh that holds a SkinnedMeshRenderer.
		for (int i = 0; i < 3; i++) Add<SkinnedMeshRenderer>("Mesh", Obj("Crossbow" + i, bow.transform).transform);
		// Placed 3 ahead at head height 1.7, the same 3 as AppearAtDistance.
		var cursor = Add<MagicCursor>("MagicCursor", vr.transform, 0, 1.7f, 3); cursor.AppearAtDistance = 3;
		cursor.radialImage = Add<Image>("Ring", cursor.transform); cursor.magicParticles = Add<ParticleSystem>("Magic", cursor.transform);
		lp.MainCursor = cursor; lp.Head.gameObject.AddComponent<Solbezo.StareModule>().Cursor = cursor;
		lp.TeleportStreaks = Add<ParticleSystem>("Streaks", vr.transform);
		var card = Fx("DamageCard"); lp.DamageDisplay = card.AddComponent<DamageCard>();
		lp.DamageDisplay.DamageText = card.AddComponent<Text>(); lp.DamageDisplay.RefDistance = 5;
		// The beam template gets its own half-second countdown, and StartActive is not set on it.
		var beam = Engine.Prefab("Beam"); beam.AddComponent<LineRenderer>(); beam.AddComponent<SuicideBehavior>().CountDown = 0.5f;
		lp.AttackBeam = beam.AddComponent<ShootingBeam>(); lp.AttackBeam.Speed = 1;
		lp.FX.Add(new LocalPlayer.FXEntry { id = "Revive", prefab = Fx("Revive") });
		lp.FX.Add(new LocalPlayer.FXEntry { id = "Blood", prefab = Fx("Blood") });
		lp.StartingPosition = new Vector3(0, 0, -10); lp.StartingRadius = 2; lp.BaseHP = 100; lp.StarGame = true;
		Add<EventSystem>("EventSystem");
		Add<PhotonNetworkManager>("PhotonNetworkManager");
		var sp = Obj("Spawner");
		var quad = Obj("Quad", sp.transform, 0, 0, 18);
		quad.transform.localRotation = Quaternion.Euler(-90, 0, 0); quad.transform.localScale = new Vector3(12, 4, 1); quad.AddComponent<MeshRenderer>();
		var spawner = sp.AddComponent<Spawner>(); spawner.Inventory = inv; spawner.EnabledEntries = new[] { true }; spawner.SpawnTimer = new Vector3(0, 1, 1.2f);
		var instructions = Add<InstructionBehavior>("Instructions");

		// The level shows its instructions; the player taps okay, which starts the timer.
		Engine.Step(dt);
		// Called after one Step, so the instructions behaviour has already started before the tap.
		instructions.OnOkay();
		say.WriteLine("instructions dismissed; the timer runs");

		// The round: the player turns the hand to the nearest undead and holds a touch while one stands.
		Func<string> gateHP = () => gate.HP.x.ToString("0") + "/" + gate.HP.y.ToString("0");
		// Each entry pairs a label with a getter, and a line is printed only when the getter's
		// text changes.
		var watch = new List<(string, Func<string>)> {
			("game state", () => dir.CurrentState.ToString()), ("XP", () => lp.XPText.text), ("rank", () => lp.RankText.text),
			("HP", () => Mathf.RoundToInt(lp.HPChart.fillAmount * 100) + "%"), ("gate HP", gateHP),
			("screen", () => death.gameObject.activeSelf ? death.Title.text + ": " + death.Message.text : "") };
		// Starts as nulls, so every non-empty value prints on the first frame. An empty text is
		// stored but never printed, which keeps the screen entry silent while no overlay is up.
		var shown = new string[watch.Count];
		int kills = 0;
		// Runs n frames of dt: 30 s gives 1800 frames and 12.5 s gives 750.
		for (int f = 0, n = Mathf.RoundToInt(seconds * 60); f < n; f++)
		{
			// Motion.All holds every undead ever spawned. The m check drops destroyed ones, Dying
			// drops those already falling, and HP.y > 0 drops those whose HP is not set yet. Ties
			// in distance keep the list's order.
			var near = Motion.All.Where(m => m && !m.U.Dying && m.U.HP.y > 0).OrderBy(m => Vector3.Distance(m.transform.position, vr.transform.position)).FirstOrDefault();
			// Aims above the root by the undead's y scale, so a 1.1 scale is aimed at 1.1 up.
			if (near) aim.transform.LookAt(near.transform.position + Vector3.up * near.transform.localScale.y);
			// The button is held exactly while a target exists. It is set before the Step, so
			// scripts read it during that frame.
			Engine.SetMouseButton(0, near != null);
			Engine.Step(dt);
			// Stamped after the Step, so the time includes this frame, printed like [03.25s].
			string at = "[" + Time.time.ToString("00.00", CultureInfo.InvariantCulture) + "s] ";
			foreach (var m in Motion.All)
			{
				// Skipped while HP.y is unset, which leaves Seen as NaN, so the spawn line waits
				// for the frame the HP appears.
				if (m.U.HP.y <= 0) continue;
				if (float.IsNaN(m.Seen)) { say.WriteLine(at + "undead #" + m.N + " spawned at " + m.transform.position + ", HP " + m.U.HP.y.ToString("0")); }
				else if (m.Seen > m.U.HP.x && !m.Told)
				{
					// Told turns true only with the kill, so every hit is reported until then and
					// the kill is reported once. A kill is noticed only on a frame where HP.x also
					// fell. Example: Seen 80 and HP.x 55 on a live undead print "hit for 25, HP
					// 55".
					m.Told = m.U.Dying;
					say.WriteLine(at + (m.U.Dying ? "killed undead #" + m.N : "hit undead #" + m.N + " for " + (m.Seen - m.U.HP.x).ToString("0") + ", HP " + m.U.HP.x.ToString("0")));
					if (m.U.Dying) kills++;
				}
				// Seen keeps this frame's HP.x as the baseline for the next drop.
				m.Seen = m.U.HP.x;
			}
			for (int i = 0; i < watch.Count; i++)
			{
				string v = watch[i].Item2();
				if (v != shown[i]) { shown[i] = v; if (v != "") say.WriteLine(at + watch[i].Item1 + ": " + v); }
			}
		}
		// Motion.All.Count counts every undead spawned in the round, whether killed or not.
		say.WriteLine("round over after " + seconds + " s: " + Motion.All.Count + " undead came, " + kills + " killed, XP " + lp.XP + ", rank " + lp.RankText.text + ", gate HP " + gateHP());
		return faults.Count == 0 ? 0 : 1;
	}
}

// The engine's part for an undead: walk root motion, agent movement, the attack clip's hand trigger.
class Motion : MonoBehaviour
{
	/// <summary>
	/// Every Motion that ever awoke, in order. Entries are never removed, so destroyed undead stay
	/// listed and the round loop has to filter them.
	/// </summary>
	public static readonly List<Motion> All = new List<Motion>();
	/// <summary>
	/// Numbers undead 1, 2, 3 in Awake order for the whole run.
	/// </summary>
	static int count;
	/// <summary>
	/// NonSerialized keeps Instantiate's field copy off these fields, so each clone keeps its own
	/// starting values; a Seen of NaN means the undead has not been reported yet.
	/// </summary>
	[NonSerialized] public Undead U;
	[NonSerialized] public int N;
	[NonSerialized] public float Seen = float.NaN;
	[NonSerialized] public bool Told;
	/// <summary>
	/// Stopped time since the last strike, scaled by the animator speed. It grows only while
	/// stopped and not dying, and it keeps its value through walking.
	/// </summary>
	float swing;

	void Awake() { U = GetComponent<Undead>(); N = ++count; All.Add(this); }

	/// <summary>
	/// While walking, sets the Animator's deltaPosition to 1.2 per second along forward, times the
	/// animator speed: at speed 1 and 60 fps that is 0.02 a frame. While stopped and alive, it
	/// strikes every 1.5 scaled seconds, which is 90 frames at speed 1.
	/// </summary>
	void Update()
	{
		var a = GetComponent<Animator>();
		bool walk = !U.Dying && !a.GetBool("Stop");
		a.deltaPosition = walk ? transform.forward * (1.2f * a.speed * Time.deltaTime) : Vector3.zero;
		// The short-circuit adds to swing only when the undead is neither walking nor dying, and
		// the method returns until swing reaches 1.5.
		if (walk || U.Dying || (swing += Time.deltaTime * a.speed) < 1.5f) return;
		swing = 0;
		// Needs an EnemyAttack somewhere below the undead, which the prefab's Hand provides.
		var hand = GetComponentInChildren<EnemyAttack>();
		// Every Player-tagged collider within 0.5 of the hand is sent to OnTriggerEnter on the
		// hand object, so one strike can reach both the player and the gate.
		foreach (var c in Physics.OverlapSphere(hand.transform.position, 0.5f))
			if (c.CompareTag("Player")) hand.SendMessage("OnTriggerEnter", c);
	}

	void LateUpdate()
	{
		var agent = GetComponent<NavMeshAgent>();
		// The agent's velocity is applied by hand after all Updates have run; a disabled agent
		// leaves the position unchanged.
		if (agent.enabled) transform.position += agent.velocity * Time.deltaTime;
	}
}
