/*
 * Builds small scenes in code for the ambient, effect, input and colour scripts, moves simulated
 * time forward with Run, and asserts the resulting transforms, audio state, line points, colours
 * and player properties. Each test creates its own objects, sets inputs through the Engine setters
 * before the Run that should read them, and checks the outcome afterwards. The static helpers
 * compare floats, vectors and colours within a tolerance, so float rounding in the scripts under
 * test does not fail an assertion.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class AmbientTests : Scene
{
	/// <summary>
	/// Adds an AudioSource on the component's own object and gives it a clip from Clip(), so tests
	/// can assert isPlaying and pitch on a source that is ready to play.
	/// </summary>
	static AudioSource Src(Component c) { var s = c.gameObject.AddComponent<AudioSource>(); s.clip = Clip(); return s; }
	/// <summary>
	/// Passes when a lies within tol of e on either side; the default 0.01 absorbs float error from
	/// angle and position maths.
	/// </summary>
	static void Near(float e, float a, float tol = 0.01f) { Assert.InRange(a, e - tol, e + tol); }
	static void Near(Vector3 e, Vector3 a) { Assert.True(Vector3.Distance(e, a) < 0.01f, a + " vs " + e); }
	/// <summary>
	/// Sums the absolute differences of all four channels, alpha included, so a colour passes only
	/// when the total drift across them is under 0.01.
	/// </summary>
	static void Same(Color e, Color a) { Assert.True(System.Math.Abs(e.r - a.r) + System.Math.Abs(e.g - a.g) + System.Math.Abs(e.b - a.b) + System.Math.Abs(e.a - a.a) < 0.01f, a + " vs " + e); }
	static Transform T(string n) { return new GameObject(n).transform; }

	[Fact]
	public void J35_WalkingSounds()
	{
		// A box centred at y -0.5 with height 1 puts the ground's top face at y 0, spanning 100 by
		// 100 around the origin.
		var ground = Make<BoxCollider>("Ground");
		ground.transform.position = new Vector3(0, -0.5f, 0); ground.transform.localScale = new Vector3(100, 1, 100);
		var go = new GameObject("Player", typeof(Solbezo.PlayerMotion), typeof(Solbezo.WalkModule));
		var fx = go.AddComponent<PlayerWalkEffect>(); var s = fx.Source = Src(fx); fx.WalkingClip = s.clip;
		Run();
		var p = new float[2];
		// Each 0.8 unit step must start the clip with a pitch in 0.7..1.3; stopping the source
		// after each step lets the next isPlaying check start fresh, and the two pitches must
		// differ, so the pitch is drawn again per step.
		for (int i = 0; i < 2; i++)
		{
			go.transform.position += new Vector3(0.8f, 0, 0); Run();
			Assert.True(s.isPlaying); Assert.InRange(p[i] = s.pitch, 0.7f, 1.3f); s.Stop();
		}
		Assert.NotEqual(p[0], p[1]);
		// A 0.3 unit move is too short to sound, a 0.8 move made 5 units above the ground plays
		// nothing, and the same move back down onto the ground plays again.
		go.transform.position += new Vector3(0, 0, 0.3f); Run(); Assert.False(s.isPlaying);
		go.transform.position += new Vector3(0.8f, 5, 0); Run(); Assert.False(s.isPlaying);
		go.transform.position += new Vector3(0.8f, -5, 0); Run(); Assert.True(s.isPlaying);
		// Ticks once more after destroying the player, so an exception from the effect during
		// teardown would fail the test.
		Object.Destroy(go); Run();
	}

	[Fact]
	public void J36_AmbientMotion()
	{
		// Speeds are checked per second: after the two half-second runs the driver's yaw must be
		// 90 and the disc's 30.
		var driver = Make<GearBehavior>(); driver.Speed = 90;
		// With HasDriver set the gear is expected to follow its driver at SpeedRatio, 90 × 0.5 =
		// 45, so its own Speed of 1000 plays no part.
		var gear = Make<GearBehavior>(); gear.HasDriver = true; gear.Driver = driver; gear.SpeedRatio = 0.5f; gear.Speed = 1000;
		var disc = Make<TargetDiscBehavior>(); disc.SpinSpeed = 30;
		// Moving at -10 along z from -45, one second would reach -55, 5 past ResetPos -50; the
		// expected z of 45 is SpawnPos 50 less that 5 unit overshoot, with x and y left at 3 and
		// 1.
		var land = Make<TerrainMover>(); land.Speed = -10; land.SpawnPos = 50; land.ResetPos = -50; land.transform.position = new Vector3(3, 1, -45);
		var grass = Make<GrassMover>();
		// The head's z roll of 270 is the input from which the test expects Factor 0.5, and the
		// dragon, with Magnitude 1 and Boundary -3..3, is expected at x 3.5.
		var head = Make<CardboardHeadOffset>(); head.transform.localRotation = Quaternion.Euler(0, 0, 270);
		var dragon = Make<FlyingDragon>(); dragon.HeadOffset = head; dragon.Magnitude = 1; dragon.Boundary = new Vector2(-3, 3);
		Run(0.5f);
		// Grass up is sampled between the two half-second runs; the later sample must lean toward
		// +x and +z and differ from the first, so the grass keeps moving.
		var up = grass.transform.up;
		Run(0.5f);
		Near(90, driver.transform.eulerAngles.y); Near(45, gear.transform.eulerAngles.y); Near(30, disc.transform.eulerAngles.y);
		Near(3, land.transform.position.x); Near(1, land.transform.position.y); Near(45, land.transform.position.z, 0.2f);
		var up2 = grass.transform.up;
		Assert.True(up2.x > 0 && up2.z > 0 && Vector3.Distance(up, up2) > 1e-3f, up + " " + up2);
		Near(0.5f, head.Factor); Near(3.5f, dragon.transform.position.x);
		// Holding Horizontal at -1 for a second must flip both results to their mirrored values,
		// Factor -0.5 and dragon x -3.5.
		Engine.SetAxis("Horizontal", -1); Run(1);
		Near(-0.5f, head.Factor); Near(-3.5f, dragon.transform.position.x);
	}

	[Fact]
	public void J37_DragonsAndSounds()
	{
		// With ActionTime 1..2 the Action flag must still be off at 0.9 s and on by 2.1 s, and the
		// next wait stored in Timer.y must come from the same 1..2 range.
		var d = Make<Dragon>(); d.ActionTime = new Vector2(1, 2); var anim = Make<Animator>("Body", d);
		Run(0.9f); Assert.False(anim.GetBool("Action"));
		Run(1.2f); Assert.True(anim.GetBool("Action")); Assert.InRange(d.Timer.y, 1f, 2f);
		// A State of -1 lies outside 0..1; two more seconds must bring it back inside that range.
		anim.SetFloat("State", -1); Run(2); Assert.InRange(anim.GetFloat("State"), 0f, 1f);

		// The player object stays inactive while LocalPlayer's references are filled and is
		// activated only afterwards, so its start-up code runs with every field already set.
		var pgo = new GameObject("Player", typeof(Rigidbody)); pgo.SetActive(false);
		var lp = pgo.AddComponent<LocalPlayer>(); lp.Head = pgo.transform; lp.FOVWarning = new GameObject("W");
		lp.TransitionBox = new GameObject("Box", typeof(MeshRenderer)); lp.XPText = Make<Text>(); lp.StartingPosition = new Vector3(0, 0, -50);
		pgo.SetActive(true);
		var target = T("Target");
		var farm = new GameObject("Farm", typeof(Animator), typeof(Rigidbody)).AddComponent<DragonFarmBehavior>();
		farm.Target = target; farm.WalkSpeed = 1; farm.WalkOmega = 2; farm.FlySpeed = 3; farm.FlyOmega = 4; farm.ActionDist = 5;
		var fa = farm.GetComponent<Animator>(); var rb = farm.GetComponent<Rigidbody>();
		// Zeroes the velocity first so the asserted velocity is only what this one tick sets, then
		// checks the Animator's State integer and the Rigidbody velocity.
		void Step(Vector3 t, int state, Vector3 v)
		{
			rb.velocity = Vector3.zero; target.position = t; Run();
			Assert.Equal(state, fa.GetInteger("State")); Near(v, rb.velocity);
		}
		// The farm starts at the origin facing +z: a ground target off to the right gives walking
		// state 1 at WalkSpeed 1 straight ahead with a positive turn rate, a target high above
		// gives flying state 2 at FlySpeed 3, and a target 3 units away, inside ActionDist 5,
		// gives state 0 and no motion.
		Step(new Vector3(20, 0, 10), 1, Vector3.forward); Assert.True(rb.angularVelocity.y > 0);
		Step(new Vector3(0, 30, 10), 2, new Vector3(0, 0, 3));
		Step(new Vector3(0, 0, 3), 0, Vector3.zero);
		// With the player placed 2 units from the farm, the far ground target that made it walk
		// before now leaves it in state 0 with zero velocity.
		pgo.transform.position = new Vector3(0, 0, 2); Step(new Vector3(20, 0, 10), 0, Vector3.zero);

		var b = Make<Bahamut>(); b.FX = Make<ParticleSystem>("Fire", b); b.Fire(); Assert.True(b.FX.isPlaying);
		var dec = Make<DragonEventController>(); var fly = dec.DragonFly_AudioSource = Src(dec); var roar = dec.DragonRoar_AudioSource = Src(dec);
		// Stopping the fly sound must leave the roar playing, so each stop call touches only its
		// own source.
		dec.PlayDragonFlySound(); dec.PlayDragonRoarSound(); dec.StopDragonFlySound();
		Assert.False(fly.isPlaying); Assert.True(roar.isPlaying);
		dec.StopDragonRoarSound(); Assert.False(roar.isPlaying);

		// After 0.2 s a residual clip must be playing with a pitch from PitchRange and a new wait
		// in Timer.y within 0..1; ResidualAudio keeps a null first entry, so res is the only
		// source that can be heard.
		var ae = Make<AudioEvents>(); ae.PitchRange = new Vector2(0.8f, 1.2f); ae.ResidualTimer = new Vector3(0, 0, 1);
		var res = Src(ae); ae.ResidualAudio = new[] { null, res }; ae.Audio = new[] { Src(ae) };
		Run(0.2f);
		Assert.True(res.isPlaying); Assert.InRange(res.pitch, 0.8f, 1.2f); Assert.InRange(ae.ResidualTimer.y, 0f, 1f);
		ae.PlayAudio(0); Assert.True(ae.Audio[0].isPlaying); Assert.InRange(ae.Audio[0].pitch, 0.8f, 1.2f);
		ae.StopAudio(0); Assert.False(ae.Audio[0].isPlaying);
	}

	[Fact]
	public void J38_EffectsAndGuides()
	{
		// Tagged MainCamera so scripts that look up Camera.main find this camera.
		var cam = Make<Camera>(); cam.tag = "MainCamera";
		ParticleSystem Mp(float m)
		{
			var p = Make<ParticleSystem>(); p.transform.position = new Vector3(0, m * 5.7735f, 10);
			var s = p.gameObject.AddComponent<MagicParticleScaler>(); s.InnerRadius = 0.2f; s.OuterRadius = 0.8f; s.InnerSize = 1; s.OuterSize = 3;
			return p;
		}
		var ps = new[] { Mp(0.1f), Mp(0.5f), Mp(1) };

		var aim = T("Aim"); aim.position = Vector3.up;
		var guide = new GameObject("Guide", typeof(LineRenderer)).AddComponent<TossGuide>(); guide.Aim = aim; guide.InitVel = 10; guide.Gravity = -5;

		ShootingBeam Beam(float z)
		{
			// Each beam also carries a SuicideBehavior with CountDown 0.5, which is why both beams
			// are expected to be gone after the later runs.
			var go = new GameObject("Beam", typeof(LineRenderer)); go.AddComponent<SuicideBehavior>().CountDown = 0.5f;
			var bm = go.AddComponent<ShootingBeam>(); bm.TargetPos = new Vector3(0, 0, z); bm.Speed = 0.5f; return bm;
		}
		var beams = new[] { Beam(2), Beam(20) };

		// Moves to (4,0,0), yaws to 90 and scales to 2 over one second with easing at both ends;
		// DestroyOnFinish should remove it after OnFinished has fired once.
		var gi = Make<GameObjectInterpolator>(); gi.TargetPosition = new Vector3(4, 0, 0); gi.Rotate = true; gi.TargetRotation = Quaternion.Euler(0, 90, 0);
		gi.TargetScale = Vector3.one * 2; gi.Duration = 1; gi.Easing = EaseMode.Both; gi.DestroyOnFinish = true;
		int done = 0; gi.OnFinished = o => done++;

		// The tree is built inactive so the spawner starts only after all 12 attach nodes are
		// parented under it.
		var tree = new GameObject("Tree"); tree.SetActive(false);
		var sp = tree.AddComponent<RandomAttachSpawner>(); sp.spawnObjs = new[] { Engine.Prefab("Gem") };
		sp.attachNodes = Enumerable.Range(0, 12).Select(i => T("N" + i)).ToArray();
		foreach (var n in sp.attachNodes) n.SetParent(tree.transform);
		tree.SetActive(true);

		Run();
		// 0.5 lies halfway between InnerRadius 0.2 and OuterRadius 0.8 and must give size 2,
		// halfway between InnerSize 1 and OuterSize 3; 0.1 and 1 lie outside that range and must
		// give the end sizes 1 and 3.
		Assert.Equal(new[] { 1f, 2f, 3f }, ps.Select(p => Mathf.Round(p.startSize * 100) / 100));
		var line = guide.GetComponent<LineRenderer>();
		// The 10 expected points run from z 5 to z 14 and fit y = 1 + Gravity·z²/InitVel² from
		// Aim's height of 1: at z 5, 1 − 5·25/100 = −0.25; at z 14, 1 − 5·196/100 = −8.8.
		Assert.Equal(10, line.positionCount); Near(new Vector3(0, -0.25f, 5), line.GetPosition(0)); Near(new Vector3(0, -8.8f, 14), line.GetPosition(9));
		Near(new Vector3(0, 0, 5), beams[0].GetComponent<LineRenderer>().GetPosition(1)); Near(new Vector3(0, 0, 20), beams[1].GetComponent<LineRenderer>().GetPosition(1));
		Run(); Near(new Vector3(0, 0, 0.5f), beams[0].GetComponent<LineRenderer>().GetPosition(0));
		int gems = tree.GetComponentsInChildren<Transform>().Count(t => t.name == "Gem(Clone)");
		// Between 5 and 11 of the 12 nodes must get a gem, and no node may get more than one.
		Assert.InRange(gems, 5, 11); Assert.All(sp.attachNodes, n => Assert.InRange(n.childCount, 0, 1));
		// The copy is made before time advances; later it must hold the same gem count, so
		// instantiating the tree does not spawn a second set.
		var copy = Object.Instantiate(tree);

		// Halfway values are expected here: 2 of the 4 units, scale 1.5 between 1 and 2, and yaw
		// 45 of 90.
		Run(28f / 60);
		Near(new Vector3(2, 0, 0), gi.transform.localPosition); Near(Vector3.one * 1.5f, gi.transform.localScale); Near(45, gi.transform.eulerAngles.y);
		Run(0.6f);
		// Both beams and the interpolator must compare equal to null once destroyed, and
		// OnFinished must have run exactly once.
		Assert.True(beams[0] == null && beams[1] == null);
		Near(new Vector3(4, 0, 0), gi.transform.localPosition); Near(90, gi.transform.eulerAngles.y); Assert.True(gi == null); Assert.Equal(1, done);
		Assert.Equal(gems, copy.GetComponentsInChildren<Transform>().Count(t => t.name == "Gem(Clone)"));

		// SmoothRandom must drift slowly: one tick changes GetVector3(10) by under 0.05, sixty
		// seconds change it by more, its three components differ, and Get(10) also changes over
		// the same span.
		var a = SmoothRandom.GetVector3(10); var f = SmoothRandom.Get(10); Run();
		var b = SmoothRandom.GetVector3(10); Run(60);
		Assert.True(Vector3.Distance(a, b) < 0.05f && Vector3.Distance(a, SmoothRandom.GetVector3(10)) > 0.05f && a.x != a.y && a.y != a.z, a + " " + b);
		Assert.NotEqual(f, SmoothRandom.Get(10));
	}

	[Fact]
	public void J39_DesktopVrControl()
	{
		// The camera faces +x. Mouse X alone must leave the head facing +z; only with Space held
		// does Mouse X 90 turn the head to +x, while the right hand keeps facing +z.
		var cam = Make<Camera>(); cam.tag = "MainCamera"; cam.transform.rotation = Quaternion.Euler(0, 90, 0);
		var vr = Make<FakeVR>(); var head = T("Head"); var r = T("R"); var l = T("L");
		vr.head = new[] { head }; vr.rightHand = new[] { r }; vr.leftHand = new[] { l };
		Engine.SetAxis("Mouse X", 90); Run(); Near(Vector3.forward, head.forward);
		Engine.SetKey(KeyCode.Space, true); Engine.SetAxis("Mouse X", 90); Run(); Engine.SetKey(KeyCode.Space, false);
		Near(Vector3.right, head.forward); Near(Vector3.forward, r.forward);
		// RightShift with Mouse Y 30 pitches only the right hand, so its forward y becomes 0.5,
		// the sine of 30 degrees, while head and left hand keep their directions.
		Engine.SetKey(KeyCode.RightShift, true); Engine.SetAxis("Mouse Y", 30); Run(); Engine.SetKey(KeyCode.RightShift, false);
		Near(0.5f, r.forward.y); Near(Vector3.right, head.forward); Near(Vector3.forward, l.forward);
		// LeftAlt with Mouse X 1 and a scroll of 2 must move only the left hand, to (0.2, 0,
		// -0.05), leaving the right hand at the origin.
		Engine.SetKey(KeyCode.LeftAlt, true); Engine.SetAxis("Mouse X", 1); Engine.MouseScroll = new Vector2(0, 2); Run();
		Near(new Vector3(0.2f, 0, -0.05f), l.position); Near(Vector3.zero, r.position);
		// Holding mouse button 0 releases the cursor lock, and letting it go locks the cursor
		// again.
		Engine.SetMouseButton(0, true); Run(); Assert.Equal(CursorLockMode.None, Cursor.lockState);
		Engine.SetMouseButton(0, false); Run(); Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
	}

	[Fact]
	public void J40_ColourAndPlayerPropertyHelpers()
	{
		var me = PhotonNetwork.player; var bob = PhotonNetwork.AddRemotePlayer("Bob");
		// XP 250 plus 100 gives 350. Armor (1, 0.5, 0) reads back as #FF7F00 because 0.5 × 255 =
		// 127.5 becomes 127 (7F), so the colour returned is 127/255 rather than 0.5.
		me.SetLV(3); me.SetXP(250); me.AddXP(100); me.SetArmorColor(new Color(1, 0.5f, 0)); me.SetFeatherColorHex("#00FF0080");
		Assert.Equal(350, me.GetXP()); Assert.Equal(3, me.GetLV());
		Assert.Equal("#FF7F00", me.GetArmorColorHex()); Same(new Color(1, 127 / 255f, 0), me.GetArmorColor());
		Assert.Equal("#00FF0080", me.GetFeatherColorHex()); Same(new Color(0, 1, 0, 128 / 255f), me.GetFeatherColor());
		// A player with no properties set reads 0 for XP and level, an empty hex string, and
		// opaque black for both colours.
		Assert.Equal(0, bob.GetXP()); Assert.Equal(0, bob.GetLV()); Assert.Equal("", bob.GetArmorColorHex()); Assert.Equal("", bob.GetFeatherColorHex());
		Same(new Color(0, 0, 0, 1), bob.GetArmorColor()); Same(new Color(0, 0, 0, 1), bob.GetFeatherColor());
		// A colour string that is not hex reads back with zero red, green and blue.
		me.SetArmorColorHex("orange"); var bad = me.GetArmorColor(); Assert.True(bad.r + bad.g + bad.b == 0);
		// Converting to HSB and back must reproduce each colour within Same's 0.01, including one
		// with alpha 0.5.
		foreach (var c in new[] { new Color(1, 0.5f, 0), new Color(0.2f, 0.6f, 0.6f, 0.5f), new Color(0.5f, 0.5f, 0.5f, 1) })
			Same(c, HSBColor.FromColor(c).ToColor());
		// Pure blue has hue 2/3 on a 0..1 scale, and hue 1 at full saturation and brightness comes
		// out as red.
		Near(2 / 3f, HSBColor.FromColor(new Color(0, 0, 1, 1)).h); Same(new Color(1, 0, 0, 1), new HSBColor(1, 1, 1).ToColor());
	}

	/// <summary>
	/// Expected x after a quarter of the one-second Duration over 4 units: linear 4 × 0.25 = 1; In
	/// 4 × 0.25² = 0.25; Out 4 × (1 − 0.75²) = 1.75; Both 4 × (3·0.25² − 2·0.25³) = 0.625.
	/// </summary>
	[Theory]
	[InlineData(EaseMode.None, 1)]
	[InlineData(EaseMode.In, 0.25f)]
	[InlineData(EaseMode.Out, 1.75f)]
	[InlineData(EaseMode.Both, 0.625f)]
	public void InterpolatorEasing(EaseMode mode, float x)
	{
		var gi = Make<GameObjectInterpolator>(); gi.TargetPosition = new Vector3(4, 0, 0); gi.Duration = 1; gi.Easing = mode;
		int done = 0; gi.OnFinished = o => done++;
		Run(0.25f); Near(x, gi.transform.localPosition.x);
		// JumpToEnd must put the object at 4 on the next tick, and OnFinished must have fired
		// exactly once by the tick after that.
		gi.JumpToEnd(); Run(); Near(4, gi.transform.localPosition.x); Run(); Assert.Equal(1, done);
	}

	[Fact]
	public void InterpolatorResettingEveryTickStillFinishes()
	{
		// ResetEveryTick must not stop the interpolation from ending: after 1.1 s of a 1 s
		// Duration it must have finished once at x 4.
		var gi = Make<GameObjectInterpolator>(); gi.TargetPosition = new Vector3(4, 0, 0); gi.Duration = 1; gi.ResetEveryTick = true;
		int done = 0; gi.OnFinished = o => done++;
		Run(1.1f); Assert.Equal(1, done); Near(4, gi.transform.localPosition.x);
	}

	[Fact]
	public void HexRounding()
	{
		// Channels are cut down rather than rounded: 0.5 × 255 = 127.5 gives 7F and 15.6 gives 0F,
		// while 0.2 × 255 = 51 gives 33 exactly; ColorToHex8 appends alpha the same way, 0.5
		// giving 7F.
		Assert.Equal("#7F33FF", HexColor.ColorToHex(new Color(0.5f, 0.2f, 1)));
		Assert.Equal("#0F8000", HexColor.ColorToHex(new Color(15.6f / 255, 128 / 255f, 0)));
		Assert.Equal("#FF00007F", HexColor.ColorToHex8(new Color(1, 0, 0, 0.5f)));
		// Every red level from 0 to 255 must come back unchanged after a ColorToHex and HexToColor
		// round trip.
		for (int v = 0; v < 256; v++)
			Assert.Equal(v, Mathf.RoundToInt(HexColor.HexToColor(HexColor.ColorToHex(new Color(v / 255f, 0, 0))).r * 255));
	}
}
