/*
 * Exercises the lobby screens (profile, leaderboard, collection, controller setup, menus, tutorial
 * pages) against a BrainCloud client that the tests seed and sign in and out. Build and Wire
 * create each MonoBehaviour inactive, fill its public GameObject, RectTransform and UnityEngine.UI
 * fields with fresh children, let the test adjust it, then activate it so its startup code sees
 * complete references. State flows through PlayerPrefs keys and backend calls: Seed writes both,
 * Visit and Revisit rebuild the profile, and Ask returns backend replies as JSON text. Scene
 * changes are read from the active scene's name.
 */
using System;
using System.IO;
using System.Linq;
using BrainCloud;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using BC = BrainCloud.BrainCloudClient;

public class LobbyTests : Scene
{
	// Builds T inactive with a fresh object for every UI, RectTransform and GameObject field (those two inactive), then wakes it.
	static T Build<T>(Action<T> set = null) where T : MonoBehaviour
	{
		var go = new GameObject(typeof(T).Name); go.SetActive(false);
		var s = go.AddComponent<T>(); Wire(s, go.transform); set?.Invoke(s);
		go.SetActive(true); return s;
	}
	static void Wire(object s, Transform root)
	{
		// GetFields without flags returns public fields only, so private references stay unset.
		foreach (var f in s.GetType().GetFields())
		{
			// Fields of other types are skipped. A Text, Slider or Image field gets a component
			// added through reflection, because its type is known only at run time.
			var t = f.FieldType; if (t != typeof(GameObject) && t != typeof(RectTransform) && t.Namespace != "UnityEngine.UI") continue;
			// Each holder is named after its field and is created with a RectTransform so UI
			// components have a rect to sit on.
			var g = new GameObject(f.Name, typeof(RectTransform)); g.transform.SetParent(root, false);
			// GameObject and RectTransform holders start inactive, so panels and dialogs stay
			// hidden until the code under test shows them.
			if (t.Namespace != "UnityEngine.UI") { g.SetActive(false); f.SetValue(s, t == typeof(GameObject) ? g : g.transform); }
			else f.SetValue(s, typeof(GameObject).GetMethod("AddComponent").MakeGenericMethod(t).Invoke(g, null));
		}
	}
	/// <summary>
	/// This row template sits under the Entries prefab and is wired like a screen; the list
	/// directors are expected to copy it into ListPanel.
	/// </summary>
	static RectTransform Entry<T>() where T : MonoBehaviour
	{
		var g = new GameObject("Entry", typeof(RectTransform)); g.transform.SetParent(Engine.Prefab("Entries").transform, false);
		Wire(g.AddComponent<T>(), g.transform); return (RectTransform)g.transform;
	}
	static string Loaded => UnityEngine.SceneManagement.SceneManager.GetActiveScene().name;
	/// <summary>
	/// Returns the JSON passed to the success callback after one Run. If no success arrives, it
	/// returns null.
	/// </summary>
	static string Ask(Action<SuccessCallback> call) { string r = null; call((j, o) => r = j); Run(); return r; }
	/// <summary>
	/// Signs in as id before posting, so the player posted last stays signed in. Seed posts p1
	/// last, which leaves p1 signed in for the XP and attribute calls that follow.
	/// </summary>
	static void Post(string id, string name, int xp) { BC.SignIn(id, name); BC.Instance.SocialLeaderboardService.PostScoreToLeaderboard("perGameXP", xp, "", null, null); }
	/// <summary>
	/// Writes a fixed byte sequence that contains w to a temp file and returns its file URI. J23
	/// expects the sprite loaded from it to be w pixels wide.
	/// </summary>
	static string Icon(int w)
	{
		var path = Path.Combine(Path.GetTempPath(), "lobby-icon" + w + ".png");
		File.WriteAllBytes(path, new byte[] { 0x89, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, (byte)w, 0, 0, 0, 16 });
		return new Uri(path).AbsoluteUri;
	}
	/// <summary>
	/// Brightness is fixed at 0.7. Saturation 0.5 is the profile swatches' value; SliderColorConfig
	/// uses 0.9.
	/// </summary>
	static Color Hsb(float h, float s = 0.5f) => new HSBColor(h, s, 0.7f).ToColor();
	const string ArmorHex = "#4C7FB2";

	// The backend as the lobby finds it: levels 1 (0 XP), 2 (300), 3 (500); Ann 900 and Bob 60 on the board, "Me" at 120 XP, rank 2.
	static void Seed()
	{
		// Each level lists the achievement ids it unlocks. extraData holds bonus stats as strings
		// and, for the news entry, its date, video id and controller URL.
		BC.SeedLevel(1, 0, "sword", "news"); BC.SeedLevel(2, 300, "shield"); BC.SeedLevel(3, 500, "helm", "boots");
		BC.SeedAchievement("sword", "Sword", "Sharp", "", "{\"ATK\":\"5\"}");
		BC.SeedAchievement("news", "News", "Big update", "", "{\"date\":20170301,\"tutorialYoutubeID\":\"vid42\",\"controllerURL\":\"http://ctl.example\"}");
		BC.SeedAchievement("shield", "Shield", "Sturdy", "", "{\"HP\":\"20\"}");
		BC.SeedAchievement("helm", "Helm", "Shiny", "", null);
		BC.SeedAchievement("boots", "Boots", "Fast", "", "{\"HP\":\"10\",\"ATK\":\"1\"}");
		Post("p2", "Ann", 900); Post("p3", "Bob", 60); Post("p1", "Me", 120);
		// These calls store XP and armour colour under the signed-in p1, and the prefs below
		// mirror the same player.
		BC.Instance.PlayerStatisticsService.IncrementExperiencePoints(120, null, null);
		BC.Instance.PlayerStateService.UpdateAttributes("{\"armorColor\":\"" + ArmorHex + "\"}", false, null, null);
		PlayerPrefs.SetString("userID", "p1"); PlayerPrefs.SetString("username", "Me"); PlayerPrefs.SetString("email", "me@x.org");
		PlayerPrefs.SetInt("experienceLevel", 1); PlayerPrefs.SetInt("experiencePoints", 120); PlayerPrefs.SetInt("isJustLoggedIn", 1);
		Run();
	}
	// The profile screen with the scene's slider bindings (hue property and colour), run until the backend has answered.
	static ProfileDirector Visit(Action<ProfileDirector> set = null)
	{
		var p = Build<ProfileDirector>(d => {
			// VROnButton is hidden before wake so J18 can see the director show it when vrMode is
			// 0.
			d.VROnButton.gameObject.SetActive(false);
			// A test that sets Slider.value reaches UpdateArmorColor and UpdateFeatherColor only
			// through these listeners.
			d.ArmorSlider.onValueChanged.AddListener(v => { d.armorHue = v; d.UpdateArmorColor(v); });
			d.FeatherSlider.onValueChanged.AddListener(v => { d.featherHue = v; d.UpdateFeatherColor(v); });
			set?.Invoke(d);
		});
		// The 0.1 s run lets the backend calls answer before any assertion.
		Run(0.1f); return p;
	}
	/// <summary>
	/// Object.Destroy takes effect at the end of the frame, so the Run lets the old screen go
	/// before the new one is built.
	/// </summary>
	static ProfileDirector Revisit(ProfileDirector old) { UnityEngine.Object.Destroy(old.gameObject); Run(); return Visit(); }

	[Fact]
	public void J17_BonusStats()
	{
		// Bonuses add up across achievements, ATK 3 + 2 = 5 and HP 20, and the entry without
		// extraData adds nothing. With no achievements key both stats are zero and the text is
		// empty.
		PlayerPrefs.SetString("achievements", "[{\"id\":\"a\",\"extraData\":{\"ATK\":\"3\"}},{\"id\":\"b\",\"extraData\":{\"ATK\":\"2\",\"HP\":\"20\"}},{\"id\":\"c\"}]");
		var b = Build<PlayerBonusStats>(); Run();
		Assert.Equal("+5 ATK  +20 HP", b.BonusText.text);
		PlayerPrefs.DeleteKey("achievements");
		b = Build<PlayerBonusStats>(); Run();
		Assert.Equal((0f, 0f, ""), (b.Attack, b.HP, b.BonusText.text));
	}

	[Fact]
	public void J18_ProfileLoad()
	{
		// With no signed-in user, the profile sends the app to Login.
		Visit();
		Assert.Equal("Login", Loaded);
		Seed(); PlayerPrefs.SetInt("vrMode", 0);
		var p = Visit();
		// The backend armour colour is copied to prefs and sets the slider to its hue. No feather
		// colour was seeded, so one is generated as an uppercase #RRGGBB string and shown at its
		// hue.
		Assert.Equal(ArmorHex, PlayerPrefs.GetString("armorColor"));
		Assert.Equal(HSBColor.FromColor(HexColor.HexToColor(ArmorHex)).h, p.ArmorSlider.value, 3);
		var feather = PlayerPrefs.GetString("featherColor");
		Assert.Matches("^#[0-9A-F]{6}$", feather);
		Assert.Equal(Hsb(HSBColor.FromColor(HexColor.HexToColor(feather)).h), p.FeatherImage.color);
		Assert.Contains("\"news\"", PlayerPrefs.GetString("achievements"));
		void Check(ProfileDirector q)
		{
			// Shows level 1, 120 of the 300 needed for level 2 zero-padded to five digits, rank 2
			// as "2nd", and the level-1 sword's +5 ATK. The second visit must match.
			Assert.Equal(("1", "00120/00300", "00120 (2nd)", "+5 ATK"), (q.LVText.text, q.XPText.text, q.HighScoreText.text, q.BuffText.text));
			Assert.Equal(("Me", "me@x.org"), (q.NameText.text, q.EmailText.text));
			Assert.True(q.VROnButton.gameObject.activeSelf); Assert.False(q.VROffButton.gameObject.activeSelf);
		}
		Check(p); Check(Revisit(p));
		// The visit clears the just-logged-in flag and stores the next level's threshold, 300.
		Assert.Equal(0, PlayerPrefs.GetInt("isJustLoggedIn"));
		Assert.Equal(300, PlayerPrefs.GetInt("experiencePointsNext"));
		Assert.Empty(Errors);
	}

	[Fact]
	public void J19_EarnedXp()
	{
		Seed(); var p = Visit();
		// 250 new XP takes 120 to 370: past 300 but under 500, so level 1 goes to 2. That adds one
		// collectible, whose +20 HP joins the +5 ATK. The 250 earned this game becomes the high
		// score and is posted to the leaderboard.
		PlayerPrefs.SetInt("experiencePointsNew", 250);
		p = Revisit(p);
		Assert.Equal(("00250", "1", "2", "2"), (p.NewXPText.text, p.OldLVText.text, p.NewLVText.text, p.LVText.text));
		Assert.True(p.NewLVPanel.gameObject.activeSelf && p.NewCollectiblePanel.gameObject.activeSelf && p.CongratsPanel.gameObject.activeSelf);
		Assert.Equal("1 New Collectible", p.NewCollectibleText.text);
		Assert.Equal(" +20 HP  +5 ATK", p.BuffText.text);
		Assert.Equal(("00250 (2nd)", "00370/00500"), (p.HighScoreText.text, p.XPText.text));
		// The pending XP is consumed (reset to 0) and the new totals are written to prefs.
		Assert.Equal((0, 370, 2, 250), (PlayerPrefs.GetInt("experiencePointsNew"), PlayerPrefs.GetInt("experiencePoints"), PlayerPrefs.GetInt("experienceLevel"), PlayerPrefs.GetInt("experiencePointsHigh")));
		Assert.Contains("\"score\":250", Ask(s => BC.Instance.SocialLeaderboardService.GetGlobalLeaderboardView("perGameXP", 0, 0, 0, false, s, null)));
		// With the client signed out, pressing x must both show and log the XP failure.
		BC.SignOut(); Key("x"); Run();
		Assert.Equal("Failed to increase XP", p.ErrorText.text);
		Assert.Contains("Failed to increase XP", Errors);
	}

	/// <summary>
	/// 50 gives 170: no new level, no collectibles, and the high score stays 120 because 50 is
	/// lower. 400 gives 520, past 500, so level 1 jumps to 3 with three collectibles.
	/// </summary>
	[Theory]
	[InlineData(50, false, null, "00120 (2nd)")]
	[InlineData(400, true, "3 New Collectibles", "00400 (2nd)")]
	public void EarnedXp_LevelAndCollectiblePanels(int xp, bool levelUp, string collectibles, string high)
	{
		Seed(); var p = Visit();
		PlayerPrefs.SetInt("experiencePointsNew", xp);
		p = Revisit(p);
		Assert.Equal(levelUp, p.NewLVPanel.gameObject.activeSelf);
		Assert.Equal(collectibles != null, p.NewCollectiblePanel.gameObject.activeSelf);
		if (levelUp) Assert.Equal(("1", "3", collectibles), (p.OldLVText.text, p.NewLVText.text, p.NewCollectibleText.text));
		Assert.True(p.CongratsPanel.gameObject.activeSelf);
		Assert.Equal(high, p.HighScoreText.text);
		// The expected score is the padded high score with leading zeros removed, so "00400"
		// becomes "400".
		Assert.Contains("\"score\":" + high.Substring(0, 5).TrimStart('0'), Ask(s => BC.Instance.SocialLeaderboardService.GetGlobalLeaderboardView("perGameXP", 0, 0, 0, false, s, null)));
	}

	/// <summary>
	/// 11, 12, 13 and 111 take "th" even though they end in 1, 2 or 3. 22 takes "nd". Rank 0 shows
	/// no rank at all.
	/// </summary>
	[Theory]
	[InlineData(0, "00120")]
	[InlineData(1, "00120 (1st)")]
	[InlineData(3, "00120 (3rd)")]
	[InlineData(4, "00120 (4th)")]
	[InlineData(11, "00120 (11th)")]
	[InlineData(12, "00120 (12th)")]
	[InlineData(13, "00120 (13th)")]
	[InlineData(22, "00120 (22nd)")]
	[InlineData(111, "00120 (111th)")]
	public void RankSuffix(int rank, string text)
	{
		BC.SignIn("p1", "Me");
		// The high score and rank come straight from these prefs, with no seeded backend.
		PlayerPrefs.SetString("achievements", "[]"); PlayerPrefs.SetInt("experiencePointsHigh", 120); PlayerPrefs.SetInt("experiencePointsRank", rank);
		Assert.Equal(text, Visit().HighScoreText.text);
	}

	[Fact]
	public void J20_ProfileEdits()
	{
		Seed(); var p = Visit();
		// UpdateInputFieldText copies the shown name into the field and focuses it.
		p.UpdateInputFieldText();
		Assert.Equal("Me", p.NameInputField.text); Assert.True(p.NameInputField.isFocused);
		p.NameInputField.text = p.NameText.text = "Neo"; p.UpdatePlayerName("Neo"); // the field shows its text in NameText
		// Through Visit's listeners, each swatch takes its slider's hue at saturation 0.5.
		p.ArmorSlider.value = 0.25f; p.FeatherSlider.value = 0.75f;
		Assert.Equal((Hsb(0.25f), Hsb(0.75f)), (p.ArmorImage.color, p.FeatherImage.color));
		p.SetVRModeActive(false); Assert.Equal(0, PlayerPrefs.GetInt("vrMode"));
		p.SetVRModeActive(true); Assert.Equal(1, PlayerPrefs.GetInt("vrMode"));
		// Logging out loads Login, sets automaticLogin to -1, and saves the edited colours and
		// name to prefs, to the backend attributes and to the leaderboard name.
		p.LogOut(); Run();
		Assert.Equal(("Login", -1), (Loaded, PlayerPrefs.GetInt("automaticLogin")));
		string armor = HexColor.ColorToHex(Hsb(0.25f)), feather = HexColor.ColorToHex(Hsb(0.75f));
		Assert.Equal((armor, feather, "Neo"), (PlayerPrefs.GetString("armorColor"), PlayerPrefs.GetString("featherColor"), PlayerPrefs.GetString("username")));
		var attrs = Ask(s => BC.Instance.PlayerStateService.GetAttributes(s, null));
		Assert.Contains(armor, attrs); Assert.Contains(feather, attrs);
		Assert.Contains("\"name\":\"Neo\"", Ask(s => BC.Instance.SocialLeaderboardService.GetGlobalLeaderboardView("perGameXP", 0, 0, 0, false, s, null)));
		// Connect loads ControllerSetup until controllerSetup is 1, then goes straight to Connect.
		p.Connect(); Assert.Equal("ControllerSetup", Loaded);
		PlayerPrefs.SetInt("controllerSetup", 1); p.Connect(); Assert.Equal("Connect", Loaded);
		p.LoadSceneCollection(); Assert.Equal("Collection", Loaded);
		p.LoadSceneLeaderboard(); Assert.Equal("Leaderboard", Loaded);
		Run(); Assert.Empty(Errors);
	}

	[Fact]
	public void SignedOut_EditsStayLocal()
	{
		// While signed out, edits still reach prefs, and no error text or logged error appears.
		Seed(); var p = Visit(); BC.SignOut();
		p.NameText.text = "Neo"; p.UpdatePlayerName("Neo"); p.ArmorSlider.value = 0.5f; p.LogOut(); Run(0.05f);
		Assert.Equal(("Neo", HexColor.ColorToHex(Hsb(0.5f)), ""), (PlayerPrefs.GetString("username"), PlayerPrefs.GetString("armorColor"), p.ErrorText.text));
		Assert.Empty(Errors);
	}

	[Fact]
	public void J21_NewsAndLinks()
	{
		// The news is shown only if its date is later than lastNewsDate. A later stored date keeps
		// the dialog hidden. An earlier one shows it and stores the news date and controller URL.
		Seed(); PlayerPrefs.SetInt("lastNewsDate", 20170401);
		var p = Visit();
		Assert.False(p.NewsDialog.activeSelf);
		PlayerPrefs.SetInt("lastNewsDate", 20170101); PlayerPrefs.SetInt("isJustLoggedIn", 1);
		p = Revisit(p);
		Assert.True(p.NewsDialog.activeSelf);
		Assert.Equal(("Big update", 20170301, "http://ctl.example"), (p.NewsText.text, PlayerPrefs.GetInt("lastNewsDate"), PlayerPrefs.GetString("controllerURL")));
		// ShowNews opens the dialog regardless of the date and records the date again.
		PlayerPrefs.SetInt("lastNewsDate", 0); p.NewsDialog.SetActive(false);
		p.ShowNews();
		Assert.True(p.NewsDialog.activeSelf); Assert.Equal(20170301, PlayerPrefs.GetInt("lastNewsDate"));
		// The video id comes from the news extraData. The screen may rotate while the video plays
		// and is back to portrait shortly after.
		p.PlayTutorial();
		Assert.Contains("vid42", Handheld.LastMovie); Assert.Equal(ScreenOrientation.AutoRotation, Screen.orientation);
		Run(0.05f); Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
		// The three link helpers each open one URL.
		p.GotoForum(); p.GotoRating(); p.GotoMoreApps();
		Assert.Equal(3, Engine.OpenedURLs.Count); Assert.Contains("market://search?q=pub:Solbezo+Corp.", Engine.OpenedURLs);
		p.ExitApp(); Assert.True(Engine.QuitRequested);
		// Escape shows the exit dialog as the last sibling, which uGUI draws above the others.
		Key("escape");
		Assert.True(p.ExitDialog.gameObject.activeSelf);
		Assert.Equal(p.ExitDialog, p.transform.GetChild(p.transform.childCount - 1));
	}

	[Fact]
	public void J22_Leaderboard()
	{
		// Without a userID pref, the leaderboard sends the app to Login.
		Build<LeaderboardDirector>(); Run();
		Assert.Equal("Login", Loaded);
		// 54 players are posted, but the list holds 50 rows sorted by score: 900 first, the
		// player's 500 second and highlighted, then Q51 with 61.
		for (int i = 0; i < 52; i++) Post("q" + i, "Q" + i, 10 + i);
		Post("p2", "Ann", 900); Post("p1", "Me", 500); PlayerPrefs.SetString("userID", "p1");
		var d = Build<LeaderboardDirector>(x => { x.Entry = Entry<LeaderboardElement>(); x.ListPanel.gameObject.SetActive(true); });
		Run(0.05f);
		Assert.Equal(50, d.ListPanel.childCount);
		var rows = d.ListPanel.GetComponentsInChildren<LeaderboardElement>();
		Assert.Equal(("1", "Ann", "900"), (rows[0].Rank.text, rows[0].Name.text, rows[0].Score.text));
		Assert.Equal(("2", "Me", "500", "Q51"), (rows[1].Rank.text, rows[1].Name.text, rows[1].Score.text, rows[2].Name.text));
		Assert.True(rows[1].Highlight.gameObject.activeSelf); Assert.False(rows[0].Highlight.gameObject.activeSelf);
		// The player's rank is saved for the profile's rank suffix.
		Assert.Equal(2, PlayerPrefs.GetInt("experiencePointsRank"));
		d.GetLeaderboardFailure(500, 0, "down", null);
		Assert.Equal("Failed to get leaderboard from the cloud", d.ErrorText.text);
		Key("escape"); Assert.Equal("Profile", Loaded);
	}

	[Fact]
	public void J23_Collection()
	{
		// Icon(64) loads as a 64-pixel-wide sprite, and the unreachable URL is expected to leave
		// an 8-pixel-wide texture. Buff text lists HP before ATK whatever the JSON order, and null
		// extraData gives empty text.
		PlayerPrefs.SetString("achievements", "[{\"id\":\"a\",\"title\":\"Sword\",\"description\":\"Sharp\",\"imageUrl\":\"" + Icon(64) + "\",\"extraData\":{\"ATK\":\"5\",\"HP\":\"20\"}},"
			+ "{\"id\":\"b\",\"title\":\"Helm\",\"description\":\"Shiny\",\"imageUrl\":\"http://gone.example/x.png\",\"extraData\":null}]");
		var d = Build<CollectionDirector>(x => { x.Entry = Entry<CollectibleElement>(); x.ListPanel.gameObject.SetActive(true); });
		Run(0.05f);
		var rows = d.ListPanel.GetComponentsInChildren<CollectibleElement>();
		Assert.Equal(2, rows.Length);
		Assert.Equal(("Sword", " +20 HP  +5 ATK", 64), (rows[0].Name.text, rows[0].Buffs.text, rows[0].Icon.sprite.texture.width));
		Assert.Equal(("Helm", "", 8), (rows[1].Name.text, rows[1].Buffs.text, rows[1].Icon.sprite.texture.width));
		rows[1].ShowInfo();
		Assert.True(d.InfoDialog.gameObject.activeSelf);
		Assert.Equal(("Helm", "Shiny"), (d.InfoName.text, d.InfoDescription.text));
		// Feeding the backend reply to the director's own callbacks appends one row at the end. An
		// HP-only bonus reads " +10 HP  ", trailing spaces included.
		BC.SeedLevel(1, 0, "boots"); BC.SeedAchievement("boots", "Boots", "Fast", Icon(16), "{\"HP\":\"10\"}"); BC.SignIn("p1", "Me");
		BC.Instance.GamificationService.ReadAchievedAchievements(true, d.GetAchievementSuccess, d.GetAchievementFailure); Run(0.05f);
		var last = d.ListPanel.GetChild(d.ListPanel.childCount - 1).GetComponent<CollectibleElement>();
		Assert.Equal(("Boots", " +10 HP  ", 16), (last.Name.text, last.Buffs.text, last.Icon.sprite.texture.width));
		Key("escape"); Assert.Equal("Profile", Loaded);
	}

	[Fact]
	public void J24_ControllerSetup()
	{
		PlayerPrefs.SetString("controllerURL", "http://ctl.example");
		var c = Build<ControllerSetupUI>(x => { x.BackScene = "Profile"; x.DoneScene = "Connect"; });
		Run();
		Assert.Equal(ScreenOrientation.Portrait, Screen.orientation);
		// ToggleRemember stores the opposite value: true writes 0 and false writes 1.
		c.ToggleRemember(true); Assert.Equal(0, PlayerPrefs.GetInt("controllerSetup"));
		c.ToggleRemember(false); Assert.Equal(1, PlayerPrefs.GetInt("controllerSetup"));
		c.GotoControllerURL(); Assert.Equal("http://ctl.example", Engine.OpenedURLs[0]);
		// Choosing a version stores realControlVersion and loads DoneScene; escape later loads
		// BackScene.
		c.SetControllerVersion(2);
		Assert.Equal((2, "Connect"), (PlayerPrefs.GetInt("realControlVersion"), Loaded));
		Key("escape"); Assert.Equal("Profile", Loaded);
	}

	// Six menus under a canvas and the two tweens, whose children CurrentPage/NextPage receive the menus.
	MainMenuManager Menus(int automaticLogin = 0)
	{
		// A value of 1 is expected to keep the first menu hidden at start.
		PlayerPrefs.SetInt("automaticLogin", automaticLogin);
		var canvas = new GameObject("Canvas").transform;
		var m = Build<MainMenuManager>(x => {
			x.canvas = canvas;
			x.menus = new GameObject[6];
			for (int i = 0; i < 6; i++) { x.menus[i] = new GameObject("Menu" + i, typeof(RectTransform)); x.menus[i].transform.SetParent(canvas, false); x.menus[i].SetActive(false); }
			x.backAnimation = Make<EasyTween>("Back"); x.nextAnimation = Make<EasyTween>("Next");
			// Each tween gets CurrentPage and NextPage children, and Slot reads the menu that was
			// moved into either of them.
			foreach (var t in new[] { x.backAnimation, x.nextAnimation }) { new GameObject("CurrentPage").transform.SetParent(t.transform, false); new GameObject("NextPage").transform.SetParent(t.transform, false); }
			x.test = MENU.PLAYER_STATS;
		});
		Run(); return m;
	}
	/// <summary>
	/// i 0 is CurrentPage and i 1 is NextPage; the method returns that page's last child.
	/// </summary>
	static Transform Slot(EasyTween t, int i) => t.transform.GetChild(i).GetChild(t.transform.GetChild(i).childCount - 1);

	[Fact]
	public void J25_MainMenu()
	{
		var m1 = Menus(1); Assert.False(m1.menus[0].activeSelf); UnityEngine.Object.Destroy(m1.gameObject);
		var m = Menus();
		Assert.True(m.menus[0].activeSelf);
		// The right arrow on the first menu opens the next tween with menus 0 and 1 in its slots,
		// and makes PLAYER_STATS current.
		Key("right");
		Assert.Equal(MENU.PLAYER_STATS, m.currentMenu); Assert.True(m.nextAnimation.IsObjectOpened());
		Assert.Equal((m.menus[0].transform, m.menus[1].transform), (Slot(m.nextAnimation, 0), Slot(m.nextAnimation, 1)));
		// Ending the tween returns both menus to the canvas, hides the old one and shows the new
		// one.
		m.StopAnimateWithParent(m.nextAnimation.transform);
		Assert.Equal((m.canvas, m.canvas), (m.menus[0].transform.parent, m.menus[1].transform.parent));
		Assert.False(m.menus[0].activeSelf); Assert.True(m.menus[1].activeSelf);
		// Left and escape on PLAYER_STATS leave it current without opening the back tween.
		Key("left"); Key("escape");
		Assert.Equal(MENU.PLAYER_STATS, m.currentMenu); Assert.False(m.backAnimation.IsObjectOpened());
		// After 2, 5 and 3, escape lands on 2 rather than 5, with menus 2 and 5 in the back
		// tween's slots.
		m.ToNextMenu(2); m.ToNextMenu(5); m.ToNextMenu(3);
		Assert.Equal(MENU.LOAD_GAME, m.currentMenu);
		Key("escape");
		Assert.Equal((MENU)2, m.currentMenu);
		Assert.Equal((m.menus[2].transform, m.menus[5].transform), (Slot(m.backAnimation, 0), Slot(m.backAnimation, 1)));
		// ToAuthMenu switches through the back tween with menu 0 in its first slot, and escape
		// there changes nothing.
		m.ToAuthMenu();
		Assert.Equal(MENU.USER_AUTHENTICATION, m.currentMenu); Assert.Equal(m.menus[0].transform, Slot(m.backAnimation, 0));
		Key("escape"); Assert.Equal(MENU.USER_AUTHENTICATION, m.currentMenu);
	}

	[Fact]
	public void MainMenu_HistoryGoesBackStepByStep()
	{
		var m = Menus();
		// Each ToPreviousMenu call goes back one step, from 2 to 4 to 3, leaving menus 3 and 4 in
		// the back slots.
		m.ToNextMenu(1); m.ToNextMenu(2); m.ToNextMenu(3); m.ToNextMenu(4); m.ToNextMenu(2);
		m.ToPreviousMenu(); Assert.Equal((MENU)4, m.currentMenu);
		m.ToPreviousMenu(); Assert.Equal((MENU)3, m.currentMenu);
		Assert.Equal((m.menus[3].transform, m.menus[4].transform), (Slot(m.backAnimation, 0), Slot(m.backAnimation, 1)));
		m.ToPreviousMenu(); m.ToPreviousMenu(); Assert.Equal(MENU.PLAYER_STATS, m.currentMenu);
		// After ToAuthMenu, going to 1 then 5 and back returns PLAYER_STATS. With only one step
		// taken since ToAuthMenu, going back changes neither the menu nor the back tween's state.
		m.ToAuthMenu(); m.ToNextMenu(1); m.ToNextMenu(5);
		m.ToPreviousMenu(); Assert.Equal(MENU.PLAYER_STATS, m.currentMenu);
		m.ToAuthMenu(); m.ToNextMenu(2); bool open = m.backAnimation.IsObjectOpened();
		m.ToPreviousMenu(); Assert.Equal(((MENU)2, open), (m.currentMenu, m.backAnimation.IsObjectOpened()));
	}

	[Fact]
	public void MainMenu_AnimationsAlternateAndWait()
	{
		var a = Build<MenuAnimation>(x => { x.dropAnimator = Make<Animator>("Drop"); x.popUpAnimtor = Make<Animator>("Pop"); x.blackgroundAnimator = Make<Animator>("Bg"); x.optionMenuAnimator = Make<EasyTween>(); });
		// Drop and up each set their own bool and clear the other one.
		a.SetDropAnimation(); Assert.True(a.dropAnimator.GetBool("down") && !a.dropAnimator.GetBool("up"));
		a.PlayedDown(); a.SetUpAnimation(); Assert.True(a.dropAnimator.GetBool("up") && !a.dropAnimator.GetBool("down"));
		a.OpenPopUp(); Assert.True(a.popUpAnimtor.GetBool("open"));
		// The bar calls are not toggles. Two drops leave the option menu and background open; two
		// closes leave them and the popup closed.
		a.SetDropBarAnimation(); a.SetDropBarAnimation();
		Assert.True(a.optionMenuAnimator.IsObjectOpened() && a.blackgroundAnimator.GetBool("open"));
		a.SetCloseBarAnimation(); a.SetCloseBarAnimation();
		Assert.False(a.optionMenuAnimator.IsObjectOpened() || a.blackgroundAnimator.GetBool("open") || a.popUpAnimtor.GetBool("open"));
		var root = new GameObject("Root").transform; var ug = new GameObject("U", typeof(RectTransform));
		ug.transform.SetParent(root, false); new GameObject("Other").transform.SetParent(root, false);
		// The timers run side by side. The object moves to last sibling at 0.5 s (still first at
		// 0.4, second at 0.6) and is disabled at 1 s; WaitAndEnable brings it back after 0.5 s.
		var u = ug.AddComponent<UI_Animation>(); u.WaitAndSetAsLastSibling(0.5f); u.WaitAndDisable(1f);
		Run(0.4f); Assert.Equal(u.transform, root.GetChild(0));
		Run(0.2f); Assert.Equal(u.transform, root.GetChild(1)); Assert.True(u.gameObject.activeSelf);
		Run(0.5f); Assert.False(u.gameObject.activeSelf);
		u.WaitAndEnable(0.5f); Run(0.4f); Assert.False(u.gameObject.activeSelf);
		Run(0.2f); Assert.True(u.gameObject.activeSelf);
	}

	[Fact]
	public void J26_SmallScreens()
	{
		var i = Make<IllustrationDirector>();
		// With HasPlayed unset, OnReady opens Tutorial; with it set to 0, it opens World.
		i.OnReady(); Assert.Equal("Tutorial", Loaded);
		PlayerPrefs.SetInt("HasPlayed", 0); i.OnReady(); Assert.Equal("World", Loaded);
		i.OnGetItNow(); Assert.Single(Engine.OpenedURLs);
		var o = Build<OptionsController>(); Run();
		// Both points fit renderScale = 0.25 + 0.75 × value: 0.5 gives 0.625 and 0 gives 0.25.
		o.quality.value = 0.5f; Assert.Equal(0.625f, UnityEngine.VR.VRSettings.renderScale, 4);
		o.quality.value = 0f; Assert.Equal(0.25f, UnityEngine.VR.VRSettings.renderScale, 4);
		var c = Build<SliderColorConfig>(x => x.Popup.gameObject.AddComponent<Image>());
		// The popup takes the slider hue at saturation 0.9.
		c.UpdateColor(0.6f); Assert.Equal(Hsb(0.6f, 0.9f), c.Popup.GetComponent<Image>().color);
		var s = Make<ScrollRect>();
		s.ScrollToTop(); Assert.Equal(new Vector2(0, 1), s.normalizedPosition);
		s.ScrollToBottom(); Assert.Equal(Vector2.zero, s.normalizedPosition);
		// RealTimeShadow true gives hard shadows. Left false, shadows are turned off, even on a
		// light that had hard ones.
		var hard = Make<Light>(); hard.gameObject.AddComponent<ShadowManager>().RealTimeShadow = true;
		var none = Make<Light>(); none.shadows = LightShadows.Hard; none.gameObject.AddComponent<ShadowManager>();
		Run();
		Assert.Equal((LightShadows.Hard, LightShadows.None), (hard.shadows, none.shadows));
	}

	[Fact]
	public void J27_TutorialPages()
	{
		EntryPhaseDirector Tutorial()
		{
			var phase = new GameObject("EntryPhase");
			// The director owns three pages and sits under the EntryPhase object.
			var d = Build<EntryPhaseDirector>(x => { x.EntryPhase = phase; x.Pages = new RectTransform[3]; for (int i = 0; i < 3; i++) { var g = new GameObject("Page" + i, typeof(RectTransform)); g.transform.SetParent(x.transform, false); x.Pages[i] = (RectTransform)g.transform; } });
			d.transform.SetParent(phase.transform); Run(); return d;
		}
		var d = Tutorial();
		// Encodes the state as one digit per page, 1 if shown, followed by B, N, S and G for the
		// Back, Next, Skip and Start buttons that are shown.
		string Shown() => string.Concat(d.Pages.Select(p => p.gameObject.activeSelf ? "1" : "0")) + (d.BackButton.gameObject.activeSelf ? "B" : "")
			+ (d.NextButton.gameObject.activeSelf ? "N" : "") + (d.SkipButton.gameObject.activeSelf ? "S" : "") + (d.StartButton.gameObject.activeSelf ? "G" : "");
		Assert.Equal("100NS", Shown());
		// Back on the first page does nothing, and the last page swaps Next and Skip for Start.
		d.Back(); Assert.Equal("100NS", Shown());
		d.Next(); Assert.Equal("010BNS", Shown());
		d.Next(); Assert.Equal("001BG", Shown());
		d.Back(); Assert.Equal("010BNS", Shown());
		// Going Next past the last page destroys EntryPhase. Skip does the same and takes the
		// director, which is its child, with it.
		d.Next(); d.Next(); Run();
		Assert.True(d.EntryPhase == null);
		d = Tutorial(); d.Skip(); Run();
		Assert.True(d == null);
	}
}
