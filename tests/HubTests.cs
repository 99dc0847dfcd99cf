/*
 * Drives the hub, maze, key, score, telekinesis, bottle, timer and limb-cutting behaviours by
 * building each scene graph by hand, then asserting on state after calls to Run. The helpers Go,
 * Player, Door, Maze and Model set every field a component reads before time first advances, so
 * the order is build, wire, then Run. State carried between steps lives in PlayerPrefs keys and in
 * ScoreSerializer's cached data, which the constructor clears. Results are read back through
 * "(Clone)" child names, animator parameters, material colours and prefs keys.
 */
using System.Linq;
using System.Reflection;
using MagicalFX;
using Solbezo;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class HubTests : Scene
{
	/// <summary>
	/// xUnit creates a new instance for every test, so each test starts with ScoreSerializer's
	/// cache cleared instead of reading data cached by an earlier test.
	/// </summary>
	public HubTests() => NewSession();

	// A new run of the app: ScoreSerializer reads prefs again.
	static void NewSession() => typeof(ScoreSerializer).GetField("scoreData", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
	static AudioSource Snd(string n, string tag = "Untagged") { var a = Make<AudioSource>(n); a.clip = Clip(); a.gameObject.tag = tag; return a; }
	/// <summary>
	/// Because worldPositionStays is false, x, y and z are offsets from p; with no parent they are
	/// world coordinates.
	/// </summary>
	static GameObject Go(string n, Component p = null, float x = 0, float y = 0, float z = 0)
	{
		var g = new GameObject(n);
		if (p != null) g.transform.SetParent(p.transform, false);
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}
	static bool Near(Vector3 a, Vector3 b, float d = 0.01f) => Vector3.Distance(a, b) < d;

	/// <summary>
	/// Gives the player the SphereCollider that trigger messages receive, and a Box child whose
	/// material colour is the fade that Box reads.
	/// </summary>
	static PlayerTransition Player()
	{
		var pt = Make<PlayerTransition>("VRPlayer");
		pt.gameObject.AddComponent<SphereCollider>();
		pt.TransitionBox = Make<MeshRenderer>("Box", pt).gameObject;
		return pt;
	}
	static Color Box(PlayerTransition pt) => pt.TransitionBox.GetComponent<Renderer>().material.color;

	/// <summary>
	/// Child names matter: J28 finds the teleporter as "Tp". The leaf carries the Animator, a
	/// BoxCollider that is expected to be off while the door is open, and an AudioSource with a
	/// clip so that isPlaying can become true.
	/// </summary>
	static SceneDoor Door(PlayerTransition pt, string scene, bool atOnce)
	{
		var d = Make<SceneDoor>("SceneDoor");
		d.SceneName = scene; d.Player = pt.gameObject; d.StartTransitionWhenDoorOpens = atOnce;
		d.Door = Make<Animator>("Door", d).gameObject;
		d.Door.AddComponent<BoxCollider>();
		d.Door.AddComponent<AudioSource>().clip = Clip();
		d.Interior = Go("Interior", d);
		Make<SceneTeleporter>("Tp", d).gameObject.AddComponent<BoxCollider>().isTrigger = true;
		return d;
	}

	[Fact]
	public void J28_DoorsAndSceneTeleport()
	{
		// Loading Hub first makes it the scene that the teleporter is expected to record under
		// TeleportedFrom.
		SceneManager.LoadScene("Hub");
		var pt = Player();
		var d = Door(pt, "Maze", false);
		var tp = d.transform.Find("Tp").gameObject;
		var an = d.Door.GetComponent<Animator>();
		var col = d.Door.GetComponent<Collider>();
		// After 3.1 seconds with no stare, the interior, the teleporter and the fade box must all
		// still be hidden.
		Run(3.1f);
		Assert.False(d.Interior.activeSelf || tp.activeSelf || pt.TransitionBox.activeSelf);

		// Each stare toggles the door. The first opens it: DoorOpen state, sound, interior and
		// teleporter shown, leaf collider off.
		d.OnStare(null);
		Assert.True(an.GetCurrentAnimatorStateInfo(0).IsName("DoorOpen") && d.Door.GetComponent<AudioSource>().isPlaying);
		Assert.True(d.Interior.activeSelf && tp.activeSelf && !col.enabled);
		d.OnStare(null);
		// Closing brings back the collider and hides the teleporter at once, but the interior
		// stays until about a second later and is gone at 1.05.
		Assert.True(an.GetCurrentAnimatorStateInfo(0).IsName("DoorClose") && col.enabled && d.Interior.activeSelf && !tp.activeSelf);
		Run(1.05f);
		Assert.False(d.Interior.activeSelf);

		d.OnStare(null);
		// Entering the teleporter records the current scene and fades the box. At 0.5 s the alpha
		// is near 0.5 and Hub is still loaded; by about 1.05 s Maze is loaded and the box is
		// opaque.
		tp.SendMessage("OnTriggerEnter", pt.GetComponent<Collider>());
		Assert.Equal("Hub", PlayerPrefs.GetString("TeleportedFrom"));
		Run(0.5f);
		Assert.True(Application.loadedLevelName == "Hub" && Box(pt).a > 0.4f && Box(pt).a < 0.6f);
		Run(0.55f);
		Assert.Equal("Maze", Application.loadedLevelName);
		Assert.True(pt.TransitionBox.activeSelf && Box(pt).a > 0.95f);

		// Two placers compete. Only the one whose TeleportedFrom equals the stored "Hub" moves the
		// player, to (5,0,3) rather than (9,9,9), and the key is then deleted. Its red
		// TransitionColor appears on the box at about half alpha by 1.5 s.
		Object.Destroy(d.gameObject); Object.Destroy(pt.gameObject);
		var o = Make<PlayerPlacer>("FromArena");
		o.TeleportedFrom = "Arena"; o.transform.position = new Vector3(9, 9, 9);
		var pl = Make<PlayerPlacer>("FromHub");
		pl.TeleportedFrom = "Hub"; pl.transform.position = new Vector3(5, 0, 3); pl.TransitionColor = new Color(1, 0, 0, 1);
		var p2 = Player();
		o.Player = pl.Player = p2.gameObject;
		Run(1.5f);
		Assert.True(p2.transform.position == new Vector3(5, 0, 3) && !PlayerPrefs.HasKey("TeleportedFrom"));
		Assert.True(Box(p2).r == 1 && Box(p2).a > 0.45f && Box(p2).a < 0.55f);

		// With StartTransitionWhenDoorOpens true, a single stare opens the door and starts the
		// teleport, records "Maze" and loads Hub about a second later.
		var back = Door(p2, "Hub", true);
		Run();
		back.OnStare(null);
		Assert.Equal("Maze", PlayerPrefs.GetString("TeleportedFrom"));
		Run(1.05f);
		Assert.Equal("Hub", Application.loadedLevelName);
	}

	/// <summary>
	/// An over of -1 leaves the level to the MazeDifficulty pref. Black dark colours and white
	/// bright colours make each floor vertex's red channel read 0 or 255, which the floor checks
	/// depend on. The End prefab gets a trigger so the goal can be entered by message. Scenery
	/// starts at z 20 so that its move can be measured.
	/// </summary>
	static MazeDirector Maze(int over = -1)
	{
		SceneManager.LoadScene("Maze");
		var g = Make<MazeGenerator>("Maze");
		g.WallPrefab = Engine.Prefab("Wall"); g.DoorPrefab = Engine.Prefab("Door"); g.KeyChestPrefab = Engine.Prefab("Chest");
		g.EndPrefab = Engine.Prefab("End");
		g.EndPrefab.AddComponent<BoxCollider>().isTrigger = true;
		g.EndPrefab.AddComponent<MazeEndTrigger>();
		var m = g.gameObject.AddComponent<MazeDirector>();
		m.OverrideLevel = over; m.FirstLevelWithKey = 2; m.FirstLevelWithTwoKeys = 4;
		m.SceneryToMove = Go("Scenery", null, 20, 0, 20).transform;
		m.Floor = Make<MeshFilter>("Floor").gameObject.AddComponent<FloorVertexColorizer>();
		m.Floor.Maze = g;
		m.Floor.DarkColor1 = m.Floor.DarkColor2 = new Color32(0, 0, 0, 255);
		m.Floor.BrightColor1 = m.Floor.BrightColor2 = new Color32(255, 255, 255, 255);
		return m;
	}
	/// <summary>
	/// Counts only direct children named after an instantiated prefab, such as "Wall(Clone)";
	/// objects nested deeper are not counted.
	/// </summary>
	static int Count(Component p, string n) => p.transform.Cast<Transform>().Count(t => t.name == n + "(Clone)");

	[Fact]
	public void J29_Maze()
	{
		// Difficulty 3 is expected to give a 9×9 maze. Since FirstLevelWithKey is 2 and
		// FirstLevelWithTwoKeys is 4, level 3 has one chest and one door.
		PlayerPrefs.SetInt("MazeDifficulty", 3);
		var m = Maze();
		var g = m.GetComponent<MazeGenerator>();
		Run();
		Assert.True(g.SizeInTiles.Equals(new MazeCoord(9, 9)));
		int w = 0;
		// Every occupied tile needs exactly one Wall clone, and the start (0,0) and the far corner
		// (8,8) must stay free.
		for (int x = 0; x < 9; x++) for (int z = 0; z < 9; z++) if (g.IsTileOccupied(x, z)) w++;
		Assert.Equal(w, Count(g, "Wall"));
		Assert.False(g.IsTileOccupied(0, 0) || g.IsTileOccupied(8, 8));
		Assert.True(Count(g, "Chest") == 1 && Count(g, "Door") == 1 && Count(g, "End") == 1);

		var end = g.GetComponentInChildren<MazeEndTrigger>();
		// Reaching the end after 12 seconds records score 12, best level 3 and one play for Maze,
		// and a scoreboard created afterwards shows these.
		Run(12f);
		end.SendMessage("OnTriggerEnter", Make<SphereCollider>("VRPlayer"));
		var b = Make<LevelScoreboard>("Board");
		b.LevelName = "Maze"; b.HighScore = Make<Text>("S", b); b.BestLevel = Make<Text>("L", b); b.TimesPlayed = Make<Text>("T", b);
		Run();
		Assert.Equal(new[] { "12", "3", "1" }, new[] { b.HighScore.text, b.BestLevel.text, b.TimesPlayed.text });
	}

	// Difficulty 1 (none saved) has its own size; an override beats prefs. Occupied tiles and their edges are dark.
	[Theory]
	[InlineData(-1, 6, 0)]
	[InlineData(4, 10, 2)]
	public void MazeSizeKeysAndFloorColours(int over, int size, int keys)
	{
		if (over > 0) PlayerPrefs.SetInt("MazeDifficulty", 2);
		var m = Maze(over);
		var g = m.GetComponent<MazeGenerator>();
		Run();
		Assert.Equal(size, g.SizeInTiles.x);
		Assert.Equal(keys, Count(g, "Chest"));
		// Scenery ends at z = 4 + size, having moved 16 - size from z 20: size 6 leaves it at 10,
		// size 10 at 14.
		Assert.Equal(16 - size, 20 - m.SceneryToMove.position.z, 3);
		// The floor is an n×n vertex grid with n = 4·size + 1 (25 for size 6), indexed as row 4x
		// and column 4z. The centre of tile (x,z) is vertex (4x+2, 4z+2), so tile (1,0) is index
		// 6·25 + 2 = 152.
		int n = 4 * size + 1;
		var c = m.Floor.GetComponent<MeshFilter>().mesh.colors32;
		Assert.Equal(n * n, c.Length);
		for (int x = 0; x < size; x++)
			for (int z = 0; z < size; z++)
			{
				bool o = g.IsTileOccupied(x, z);
				Assert.Equal(o ? 0 : 255, c[(4 * x + 2) * n + 4 * z + 2].r);
				// Row 4x is the edge shared with tile x - 1 and column 4z is the edge shared with
				// tile z - 1. If either side is occupied, the edge is dark. IsTileOccupied is
				// expected to accept -1 here.
				Assert.Equal(o || g.IsTileOccupied(x - 1, z) ? 0 : 255, c[4 * x * n + 4 * z + 2].r);
				Assert.Equal(o || g.IsTileOccupied(x, z - 1) ? 0 : 255, c[(4 * x + 2) * n + 4 * z].r);
			}
		// The last row, n - 1, is the outer edge past tile size - 1 and depends on that tile
		// alone.
		for (int z = 0; z < size; z++)
			Assert.Equal(g.IsTileOccupied(size - 1, z) ? 0 : 255, c[(n - 1) * n + 4 * z + 2].r);
		Assert.Empty(Errors);
	}

	[Fact]
	public void J30_KeysAndDoors()
	{
		// The locked door starts with its collider on. Entering without a key must leave Unlock
		// unset and the audio silent, even after 3 seconds.
		var wand = Make<WandInventory>("Wand");
		var vr = Make<SphereCollider>("VRPlayer");
		var lk = Make<LockedDoorTrigger>("Lock", Go("Frame").transform);
		lk.Door = Make<Animator>("Leaf");
		lk.DoorCollider = lk.Door.gameObject.AddComponent<BoxCollider>();
		lk.DoorAudio = Make<AudioSource>("DoorAudio"); lk.DoorOpen = Clip();
		lk.KeyTarget = Go("Hole", null, 3, 1, 7).transform;
		lk.SendMessage("OnTriggerEnter", vr);
		Run(3);
		Assert.False(lk.Door.GetBool("Unlock") || lk.DoorAudio.isPlaying || !lk.DoorCollider.enabled);

		var ch = Make<KeyChestTrigger>("Chest");
		ch.ChestLid = Make<Animator>("Lid", ch);
		var key = Go("Key", ch);
		// The key's Animator sits on a child of key, so key is the object that moves into the
		// inventory.
		ch.Key = Make<Animator>("KeyModel", key.transform);
		ch.KeyScaleInInventory = 0.1f;
		ch.ChestAudio = Make<AudioSource>("ChestAudio", ch); ch.ChestOpen = Clip();
		// The first entry opens lid and key and plays the chest sound. The second entry, made
		// after the audio is stopped, must not replay it.
		ch.SendMessage("OnTriggerEnter", vr);
		Assert.True(ch.ChestLid.GetBool("OpenChest") && ch.Key.GetBool("OpenChest") && ch.ChestAudio.isPlaying);
		ch.ChestAudio.Stop();
		ch.SendMessage("OnTriggerEnter", vr);
		Assert.False(ch.ChestAudio.isPlaying);
		// Forcing the InInventory state hands the key over: on the next Run it is parented to the
		// wand at local (0, 1.7, 0) with scale 0.5.
		ch.Key.Play("InInventory");
		Run();
		Assert.Same(wand.transform, key.transform.parent);
		Assert.True(key.transform.localScale == Vector3.one * 0.5f && key.transform.localPosition == new Vector3(0, 1.7f, 0));

		// With the key, entering the lock detaches it and moves it to KeyTarget. It is not there
		// at 1.2 s. At 1.5 s it has arrived, UnlockDoor is set and the door audio plays. Only 0.75
		// s later is the key destroyed, Unlock set and the collider turned off.
		lk.SendMessage("OnTriggerEnter", vr);
		Assert.Null(key.transform.parent);
		Run(1.2f);
		Assert.False(Near(key.transform.position, lk.KeyTarget.position) || ch.Key.GetBool("UnlockDoor"));
		Run(0.3f);
		Assert.True(key.transform.position == lk.KeyTarget.position && ch.Key.GetBool("UnlockDoor") && lk.DoorAudio.isPlaying && !lk.Door.GetBool("Unlock"));
		Run(0.75f);
		Assert.True(key == null && lk.Door.GetBool("Unlock") && !lk.DoorCollider.enabled);
	}

	[Fact]
	public void J31_ScoreRecords()
	{
		// Before any write, only the three games with defaults exist and nothing is saved in
		// prefs.
		Assert.Equal(new[] { "Arrow", "Catapult", "Telekinesis" }, ScoreSerializer.RawScoreData.Keys.OrderBy(k => k));
		Assert.False(PlayerPrefs.HasKey("scoreData"));
		// Two starts, then one more after NewSession, give three plays, so the count survives a
		// reload from prefs. Values come back as long (3L), so the expected values must be longs
		// too.
		ScoreSerializer.StartedGame("Arrow");
		ScoreSerializer.StartedGame("Arrow");
		ScoreSerializer.UpdateScore("Arrow", 120, 3);
		Assert.True(ScoreSerializer.GetHighestLevel("Arrow") == 3 && ScoreSerializer.GetHighestLevel("Catapult") == 0);
		NewSession();
		ScoreSerializer.StartedGame("Arrow");
		var a = ScoreSerializer.LoadGameData("Arrow");
		Assert.Equal(new object[] { 3L, 120L, 3L }, new[] { a["timesPlayed"], a["score"], a["level"] });
	}

	[Fact]
	public void BestScoreAndBestLevelKeptApart()
	{
		// Best score and best level are separate maxima: 50/2, 30/4 and 70/1 give score 70 from
		// the third call and level 4 from the second.
		ScoreSerializer.UpdateScore("Maze", 50, 2);
		ScoreSerializer.UpdateScore("Maze", 30, 4);
		ScoreSerializer.UpdateScore("Maze", 70, 1);
		NewSession();
		var m = ScoreSerializer.LoadGameData("Maze");
		Assert.Equal(new object[] { 70L, 4L }, new[] { m["score"], m["level"] });
	}

	[Fact]
	public void J32_TelekinesisAndPuzzleCubes()
	{
		// The test expects grabbing to unmute this source and releasing or dropping to mute it
		// again.
		var la = Make<AudioSource>("Lightning Audio");
		la.mute = true;
		var drop = Snd("CubeDropAudioSource");
		var pre = Engine.Prefab("Grab");
		var fx = pre.AddComponent<TelekinesisGrabEffect>();
		fx.Particles = pre.AddComponent<ParticleSystem>();
		fx.NumParticles = 20; fx.ParticleSize = 0.2f; fx.Speed = 1; fx.Scale = 0.1f;
		// The head at (0,1,0) faces +z toward the cube 5 units away, and holding the mouse button
		// grabs it within one Run.
		var head = Make<GrabModule>("Head");
		head.HelperPrefab = fx;
		head.transform.position = new Vector3(0, 1, 0);
		var cube = Make<PuzzleCube>("Cube");
		cube.gameObject.AddComponent<BoxCollider>();
		cube.transform.position = new Vector3(0, 1, 5);
		cube.Color = 3; cube.FX = Engine.Prefab("Sparks");
		Engine.SetMouseButton(0, true);
		Run();
		Assert.Same(cube.gameObject, head.GrabbedObject);
		// Turning the head 90° about y swings the held cube round to +x, where it is expected near
		// (4.5,1,0).
		head.transform.rotation = Quaternion.Euler(0, 90, 0);
		Run(1);
		Assert.False(la.mute);
		Assert.True(Near(cube.transform.position, new Vector3(4.5f, 1, 0)));
		var p = new ParticleSystem.Particle[20];
		// Twenty particles run from head to cube, growing from Scale 0.1 at the head to
		// ParticleSize 0.2 at the cube.
		Assert.Equal(20, GameObject.Find("Grab(Clone)").GetComponent<ParticleSystem>().GetParticles(p));
		Assert.True(Near(p[0].position, head.transform.position) && Near(p[19].position, cube.transform.position));
		Assert.Equal(0.1f, p[0].size, 3); Assert.Equal(0.2f, p[19].size, 3);
		Engine.SetMouseButton(0, false);
		Run();
		Assert.True(head.GrabbedObject == null && GameObject.Find("Grab(Clone)") == null && la.mute);

		Engine.SetMouseButton(0, true);
		Run();
		Assert.Same(cube.gameObject, head.GrabbedObject);
		// A slot whose colour number differs from the cube's Color 3 is ignored. SlotColor3 spawns
		// Sparks at the cube, plays the drop sound, ends the grab and destroys the cube within 0.1
		// s.
		cube.SendMessage("OnTriggerEnter", Make<BoxCollider>("SlotColor2"));
		Run();
		Assert.Null(GameObject.Find("Sparks(Clone)"));
		cube.SendMessage("OnTriggerEnter", Make<BoxCollider>("SlotColor3"));
		Assert.True(Near(GameObject.Find("Sparks(Clone)").transform.position, cube.transform.position));
		Assert.True(drop.isPlaying && head.GrabbedObject == null);
		Run(0.1f);
		Assert.True(cube == null && la.mute && GameObject.Find("Grab(Clone)") == null);
	}

	[Fact]
	public void J33_BottlesCannonBallsTimers()
	{
		// These two audio sources are told apart only by their tags.
		var sa = Snd("Shatter", "IceCubeShatter_AudioSource");
		var ice = Snd("Ice", "IceCube_AudioSource");
		var shelf = Go("Shelf").transform;
		var off = new Material();
		// Each bottle starts kinematic on the shelf and shares one OffMaterial. ExplodeInSecond
		// 0.5 sets how long after a hit the bottle shatters.
		BottleBehavior B()
		{
			var g = Go("Bottle", shelf);
			g.AddComponent<MeshRenderer>();
			g.AddComponent<Rigidbody>().isKinematic = true;
			var bb = g.AddComponent<BottleBehavior>();
			bb.OffMaterial = off; bb.ExplodeInSecond = 0.5f; bb.Shatter = g.AddComponent<ParticleSystem>();
			return bb;
		}
		var b = new[] { B(), B(), B() };
		var crate = Go("Crate", shelf).AddComponent<Rigidbody>();
		crate.isKinematic = true;
		var un = Make<BottleUnlocker>("Unlocker", shelf);
		var ball = Make<Rigidbody>("Ball");
		ball.isKinematic = true;
		var bc = ball.gameObject.AddComponent<SphereCollider>();
		// A kinematic ball is ignored. Once the ball is dynamic, it frees every bottle on the
		// shelf but leaves the crate kinematic.
		un.SendMessage("OnTriggerEnter", bc);
		Assert.True(b[0].GetComponent<Rigidbody>().isKinematic);
		ball.isKinematic = false;
		un.SendMessage("OnTriggerEnter", bc);
		Assert.True(b.All(x => !x.GetComponent<Rigidbody>().isKinematic) && crate.isKinematic);

		// A bottle tipped 70° counts as hit on the next Run: it switches to OffMaterial and plays
		// the ice sound at a pitch from 0.5 to 1.1. A Floor trigger does not hit a bottle,
		// GroundTrigger does, and the k key hits the rest.
		b[0].transform.rotation = Quaternion.Euler(0, 0, 70);
		b[1].SendMessage("OnTriggerEnter", Make<BoxCollider>("Floor"));
		Run();
		Assert.True(b[0].isHit && ice.isPlaying && !b[1].isHit && !b[2].isHit && ice.pitch >= 0.5f && ice.pitch <= 1.1f);
		Assert.Same(off, b[0].GetComponent<Renderer>().material);
		var ground = Make<BoxCollider>("GroundTrigger");
		b[1].SendMessage("OnTriggerEnter", ground);
		Assert.True(b[1].isHit);
		Engine.SetKey("k", true);
		Run();
		Assert.True(b[2].isHit);
		// Hitting a bottle that is already hit must not replay the ice sound.
		ice.Stop();
		b[0].SendMessage("OnTriggerEnter", ground);
		Assert.False(ice.isPlaying);
		// About 0.5 s after the hits, every bottle plays its shatter particles at scale 0.01 with
		// the shatter sound. By 1.15 s all bottles are destroyed.
		Run(0.55f);
		Assert.True(b.All(x => x.Shatter.isPlaying && x.transform.localScale == Vector3.one * 0.01f) && sa.isPlaying);
		Run(0.6f);
		Assert.True(b.All(x => x == null));

		// The frozen cannon ball puffs at its spawn point (0,2,0) and spawns Hit at the contact
		// point. Its constraints are released at 0.5 s. It outlives the 1-second timers but is
		// gone by about 1.6 s.
		var cb = Go("Cannon", null, 0, 2, 0);
		cb.AddComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezeAll;
		cb.AddComponent<SuicideBehavior>().CountDown = 1;
		var c = cb.AddComponent<CannonBall>();
		c.Puff = Engine.Prefab("Puff").AddComponent<ParticleSystem>();
		c.FX = Engine.Prefab("Hit").AddComponent<ParticleSystem>();
		var smoke = Go("Smoke").AddComponent<SuicideBehavior>();
		smoke.StartActive = true;
		// Of two networked timers with CountDown 1, only the locally instantiated one destroys
		// itself; the copy owned by the remote player remains.
		var np = Engine.Prefab("Net");
		np.AddComponent<PhotonView>();
		var ns = np.AddComponent<NetworkedSuicideBehavior>();
		ns.StartActive = true; ns.CountDown = 1;
		var mine = PhotonNetwork.Instantiate("Net", Vector3.zero, Quaternion.identity, 0);
		var theirs = PhotonNetwork.InstantiateFor(PhotonNetwork.AddRemotePlayer("Bob"), "Net", Vector3.zero, Quaternion.identity);
		// After CountDown 1 the spawner places Blocks at FXCenter. FX_LifeTime objects go after
		// LifeTime 1, and the bolt leaves Ash where it stood.
		var sp = Go("Spawner").AddComponent<SpawnBehavior>();
		sp.StartActive = true; sp.CountDown = 1; sp.FX = Engine.Prefab("Blocks"); sp.FXCenter = Go("Centre", null, 3, 0, 3).transform;
		Go("Flash").AddComponent<FX_LifeTime>().LifeTime = 1;
		var bolt = Go("Bolt", null, 2, 0, 0).AddComponent<FX_LifeTime>();
		bolt.LifeTime = 1; bolt.SpawnAfterDead = Engine.Prefab("Ash");
		Run();
		Assert.True(GameObject.Find("Puff(Clone)").transform.position == new Vector3(0, 2, 0));
		Assert.True(smoke == null);
		cb.SendMessage("OnCollisionEnter", new Collision { contacts = new[] { new ContactPoint { point = new Vector3(1, 0, 1) } } });
		Assert.True(GameObject.Find("Hit(Clone)").transform.position == new Vector3(1, 0, 1));
		Run(0.5f);
		cb.GetComponent<Rigidbody>().constraints = RigidbodyConstraints.None;
		Run(0.4f);
		// At about 0.9 s none of the 1-second timers has fired; at about 1.1 s all have.
		Assert.True(cb != null && mine != null && GameObject.Find("Flash") != null && GameObject.Find("Blocks(Clone)") == null);
		Run(0.2f);
		Assert.True(mine == null && theirs != null && GameObject.Find("Flash") == null && bolt == null && cb != null);
		Assert.True(GameObject.Find("Blocks(Clone)").transform.position == new Vector3(3, 0, 3));
		Assert.True(GameObject.Find("Ash(Clone)").transform.position == new Vector3(2, 0, 0));
		Run(0.5f);
		Assert.True(cb == null);
	}

	// Two arms; R is scaled by BoneModify and bent so that CCDIK can hold its hand.
	static ModelCut Model(int depth, bool bones)
	{
		// Built inactive so that ModelCut, CCDIK and BoneModify wake only once every reference is
		// set, because Unity defers Awake on an inactive object until SetActive(true).
		var z = new GameObject("Zombie");
		z.SetActive(false);
		var mc = z.AddComponent<ModelCut>();
		var l = Go("L", mc, -1, 1, 0); var r = Go("R", mc, 1, 1, 0);
		// Fore is one unit along R's x and Hand one unit up from Fore, so the unscaled hand sits
		// at (2,2,0).
		var hand = Go("Hand", Go("Fore", r.transform, 1, 0, 0).transform, 0, 1, 0);
		mc.cutNode = new[] { l.transform, r.transform }; mc.cutDepth = depth;
		if (bones)
		{
			r.AddComponent<CCDIK>().endEffector = hand.transform;
			z.AddComponent<BoneModify>().modifiers.Add(new BoneModify.BoneModifier { bone = r.transform, probability = 1, remainChildScale = true });
		}
		z.SetActive(true);
		return mc;
	}

	[Fact]
	public void J34_LimbCutting()
	{
		var mc = Model(1, true);
		var r = mc.transform.Find("R");
		var hand = r.Find("Fore").Find("Hand");
		var cam = Make<Camera>("Cam");
		cam.tag = "MainCamera";
		// With the camera at x 1 and the mouse at (960,540), the ray aims at R.
		cam.transform.position = new Vector3(1, 1, -5);
		Make<ModelCutTest>("Test").target = mc;
		Engine.MousePosition = new Vector3(960, 540, 0);
		Run();
		// R grows to 1.2–1.4, Fore keeps world scale one, and CCDIK holds the hand within 0.05 of
		// (2,2,0).
		Assert.InRange(r.localScale.x, 1.2f, 1.4f);
		Assert.True(Near(r.Find("Fore").lossyScale, Vector3.one, 1e-4f));
		Assert.True(Near(hand.position, new Vector3(2, 2, 0), 0.05f));

		// A click is a press and a release, each followed by a Run.
		System.Action click = () => { Engine.SetMouseButton(0, true); Run(); Engine.SetMouseButton(0, false); Run(); };
		click();
		// The cut limb becomes "ModelCut-R", a dynamic body moving at speed 4 toward +x. Its copy
		// keeps R enlarged and shrinks L below 0.01. At cutDepth 1 the copy carries no ModelCut,
		// and the original R is scaled to zero one Run later.
		var cut = GameObject.Find("ModelCut-R");
		var body = cut.GetComponent<Rigidbody>();
		Assert.Equal(4f, body.velocity.magnitude, 3);
		Assert.True(body.velocity.x > 0 && !body.isKinematic);
		var m = cut.transform.GetChild(0);
		Assert.True(m.Find("R").lossyScale.x > 1 && m.Find("L").lossyScale.x < 0.01f);
		Assert.Null(cut.GetComponentInChildren<ModelCut>());
		Run();
		Assert.True(r.localScale == Vector3.zero);

		// Renaming the first clone lets the next Find show whether another cut happened; clicking
		// the already cut R makes none.
		cut.name = "First";
		click();
		Assert.Null(GameObject.Find("ModelCut-R"));
		// From x -1 the ray meets L, whose clone flies toward -x.
		cam.transform.position = new Vector3(-1, 1, -5);
		click();
		Assert.True(GameObject.Find("ModelCut-L").GetComponent<Rigidbody>().velocity.x < 0);
		Assert.True(mc.transform.Find("L").localScale == Vector3.zero);
	}

	[Fact]
	public void BoneModify_BonesPastTheLimitStayUnscaled()
	{
		var z = new GameObject("Z"); z.SetActive(false);
		// With maxModifier 0, A is still scaled into 1.2–1.4, but B and its child stay at scale
		// one.
		var bm = z.AddComponent<BoneModify>(); bm.maxModifier = 0;
		foreach (var n in new[] { "A", "B" }) bm.modifiers.Add(new BoneModify.BoneModifier { bone = Go(n, bm).transform, probability = 1, remainChildScale = true });
		Go("Child", bm.modifiers[1].bone);
		z.SetActive(true); Run();
		Assert.InRange(bm.modifiers[0].bone.localScale.x, 1.2f, 1.4f);
		Assert.True(bm.modifiers[1].bone.localScale == Vector3.one && bm.modifiers[1].bone.GetChild(0).localScale == Vector3.one);
	}

	// A clone within cutDepth can cut again; the clone it makes, past cutDepth, cannot.
	[Fact]
	public void CutDepthLimitsCuttingClones()
	{
		var mc = Model(2, false);
		Run();
		// Cut is called directly here, with no camera or click.
		mc.Cut(mc.transform.Find("R"));
		Run();
		var c1 = GameObject.Find("ModelCut-R").GetComponentInChildren<ModelCut>();
		Assert.NotNull(c1);
		c1.Cut(c1.transform.Find("L"));
		Run();
		Assert.Null(GameObject.Find("ModelCut-L").GetComponentInChildren<ModelCut>());
	}
}
