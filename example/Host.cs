// The host program: what the Unity editor's scenes and the engine's player do for a player. It
// builds the scenes of the build list in code (missing art and sound are blank placeholders),
// loads build index 0 and reads commands, one a line, from standard input.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using CnControls;
using Game;
using GUI;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

public class Host
{
	/// <summary>
	/// Game modes passed to Level: Campaign places a fixed set of enemies, the two Endless modes
	/// add an EnemiesSpawner, and the last three modes differ only in whether a second player
	/// exists and how its spawner is tagged.
	/// </summary>
	const int Campaign = 0, EndlessSolo = 1, EndlessTwo = 2, PvP = 3;
	/// <summary>
	/// Weapons is in the same order as the weapon prefab array Level builds, so "None" lines up
	/// with its null first slot; each name here also becomes a sprite name for the hero and weapon
	/// selectors.
	/// </summary>
	static readonly string[] Heroes = { "Stickman", "Ninja", "Knight" }, Weapons = { "None", "Stick", "Axe" }, LevelNames = { "Dojo", "Roof", "Bridge", "Arena" };
	/// <summary>
	/// Body must stay first: Fighter takes the first part's Rigidbody2D as the body that every
	/// later part is hinged to and that carries the controller. The x and y values are offsets from
	/// the fighter's root.
	/// </summary>
	static readonly (string name, float x, float y, DamageReceiver.elements part)[] Parts =
	{
		("Body", 0, 0, DamageReceiver.elements.torso), ("Head", 0, 0.9f, DamageReceiver.elements.head),
		("L_Arm", -0.6f, 0.3f, DamageReceiver.elements.hand), ("R_Arm", 0.6f, 0.3f, DamageReceiver.elements.hand),
		("L_Leg", -0.3f, -1, DamageReceiver.elements.leg), ("R_Leg", 0.3f, -1, DamageReceiver.elements.leg)
	};

	/// <summary>
	/// Keys are option names with their leading dashes stripped, so "--prefs" is stored as "prefs".
	/// </summary>
	readonly Dictionary<string, string> settings = new Dictionary<string, string>();
	/// <summary>
	/// Set at the start of each Level build and read by Dealer, so every weapon, body part and
	/// spikes dealer built afterwards shares these three prefabs.
	/// </summary>
	GameObject blood, sparks, hitText;

	/// <summary>Options: --prefs FILE, --country-url URL, --link-image URL, --link-url URL.</summary>
	public Host(string[] args)
	{
		// Arguments are read in pairs, so an odd trailing word is dropped and a repeated option
		// keeps its last value; for example { "--prefs", "a.txt", "x" } gives prefs = a.txt and
		// ignores "x".
		for (int i = 0; i + 1 < args.Length; i += 2) settings[args[i].TrimStart('-')] = args[i + 1];
		// Without --prefs, preferences go to playerprefs.txt.
		Engine.Reset(Setting("prefs", "playerprefs.txt"));
		// The order of these additions is the build order, so Consent is the scene that Load(0)
		// opens.
		Engine.scenes.Add(("Consent", Consent));
		Engine.scenes.Add(("MainMenu", MainMenu));
		Engine.scenes.Add(("EndlessModeLevelSolo", () => Level(EndlessSolo, 0)));
		Engine.scenes.Add(("EndlessModeLevelTwoPlayers", () => Level(EndlessTwo, 0)));
		Engine.scenes.Add(("PlayerVsPlayer", () => Level(PvP, 0)));
		// The loop variable is copied into enemies first; a lambda capturing n directly would see
		// its value after the loop ends, 5, in every level instead of 1 to 4.
		for (int n = 1; n <= 4; n++) { int enemies = n; Engine.scenes.Add(("Level" + n, () => Level(Campaign, enemies))); }
		Engine.Load(0);
	}

	static void Main(string[] args)
	{
		var host = new Host(args);
		string line;
		// Reading stops at the end of input or as soon as Do reports that the game is over.
		while ((line = Console.ReadLine()) != null && host.Do(line)) { }
	}

	/// <summary>
	/// An option that was not given reads as the empty string unless a fallback is passed.
	/// </summary>
	string Setting(string name, string fallback = "") => settings.TryGetValue(name, out string v) ? v : fallback;

	/// <summary>Runs one command; false once the game has quit or was told to.</summary>
	public bool Do(string line)
	{
		// Runs of spaces collapse, so a blank or all-space line gives an empty array;
		// FirstOrDefault then yields null, which does nothing.
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		switch (w.FirstOrDefault())
		{
			case null: break;
			// The count is parsed again on every pass, and frames stop early once the game quits;
			// a missing or non-numeric count throws.
			case "frames": for (int i = 0; i < int.Parse(w[1]) && !Engine.quit; i++) Engine.Frame(); break;
			case "tap": Tap(Find(w[1]), w[2]); break;
			// The name must match a KeyCode member exactly, for example "Space"; an unknown name
			// makes Enum.Parse throw.
			case "key": Input.next.Add(Enum.Parse<KeyCode>(w[1])); break;
			case "touch": Input.touchNext = true; break;
			// Only "P2" selects the second player's joysticks; any other word selects the first.
			// The invariant culture makes "0.5" parse the same in every locale.
			case "stick": Stick(w[1] == "P2", new Vector2(float.Parse(w[2], CultureInfo.InvariantCulture), float.Parse(w[3], CultureInfo.InvariantCulture))); break;
			case "hit": Hit(Find(w[1]), Find(w[2])); break;
			case "show": Show(); break;
			case "quit": return false;
			default: Engine.Log("unknown command: " + line); break;
		}
		// A command that made the game quit, such as tapping an exit button, also ends the input
		// loop.
		return !Engine.quit;
	}

	static GameObject Find(string path)
	{
		// A missing object is logged and returned as null, and Tap and Hit then do nothing.
		GameObject go = GameObject.Find(path);
		if (!go) Engine.Log("no active object " + path);
		return go;
	}

	// What a Button wired to that method does; a button that is not interactable does nothing.
	static void Tap(GameObject go, string method)
	{
		if (!go) return;
		// An object with no Button at all still gets the message.
		if (go.GetComponent<Button>() is Button b && !b.interactable) Engine.Log("not interactable: " + method);
		else go.SendMessage(method);
	}

	static void Stick(bool second, Vector2 offset)
	{
		// Every joystick of the chosen player is dragged, and when none is found only a log line
		// is written. Drag clamps each axis to -1..1.
		SimpleJoystick[] sticks = Object.FindObjectsOfType<SimpleJoystick>().Where(j => j.secondPlayer == second).ToArray();
		if (sticks.Length == 0) Engine.Log("no joystick shown");
		foreach (SimpleJoystick j in sticks) j.Drag(offset);
	}

	static void Hit(GameObject a, GameObject b)
	{
		if (!a || !b) return;
		// When the two colliders ignore each other, neither object receives a collision.
		if (Physics2D.Ignored(a.GetComponent<Collider2D>(), b.GetComponent<Collider2D>())) { Engine.Log("contact ignored"); return; }
		Vector2 pa = a.transform.position, pb = b.transform.position;
		// Both sides share the midpoint, and their normals point in opposite directions. For a at
		// (0,0) and b at (2,0), the point is (1,0); a gets normal (-1,0) and b gets (1,0).
		Engine.Send(a, "OnCollisionEnter2D", Contact(b, (pa + pb) / 2, (pa - pb).normalized), SendMessageOptions.DontRequireReceiver, false);
		Engine.Send(b, "OnCollisionEnter2D", Contact(a, (pa + pb) / 2, (pb - pa).normalized), SendMessageOptions.DontRequireReceiver, false);
	}

	/// <summary>
	/// Describes the other object from the receiver's side, with one contact point. Collider and
	/// rigidbody are left null when the other object has no such component.
	/// </summary>
	static Collision2D Contact(GameObject other, Vector2 point, Vector2 normal) => new Collision2D
	{
		collider = other.GetComponent<Collider2D>(), rigidbody = other.GetComponent<Rigidbody2D>(), transform = other.transform, gameObject = other,
		contacts = new[] { new ContactPoint2D { point = point, normal = normal } }
	};

	static void Show()
	{
		Scene scene = SceneManager.GetActiveScene();
		// "0.##" prints 1 as "1" and 0.25 as "0.25", so a paused or slowed game is easy to spot.
		Engine.Log($"scene {scene.name} {scene.buildIndex} timeScale {Time.timeScale.ToString("0.##", CultureInfo.InvariantCulture)}");
		foreach (GameObject go in Engine.Live().Where(Shown))
		{
			string path = Path(go);
			if (go.GetComponent<UIPanel>()) Engine.Log("panel " + path);
			foreach (Text t in go.components.OfType<Text>().Where(t => t.enabled)) Engine.Log($"text {path} \"{t.text}\" {t.color}");
			// A SpriteRenderer's sprite wins; otherwise an Image's sprite is used only while that
			// Image is enabled.
			Sprite sprite = go.GetComponent<SpriteRenderer>()?.sprite ?? (go.GetComponent<Image>() is Image i && i.enabled ? i.sprite : null);
			if (sprite) Engine.Log($"sprite {path} {sprite.name}");
			if (go.GetComponent<HPIndicator>() is HPIndicator hp) Engine.Log($"hpbar {path} {hp.hpvalue.ToString("0.00", CultureInfo.InvariantCulture)}");
			if (go.GetComponent<StickMan>() is StickMan sm)
				Engine.Log($"stickman {path} {(Vector2)(sm.transform.Find("Body") ?? sm.transform).position} hp {sm.curhp.ToString(CultureInfo.InvariantCulture)} dead {sm.dead} weapons {(sm.L_Weapon ? sm.L_Weapon.name : "-")} {(sm.R_Weapon ? sm.R_Weapon.name : "-")}");
			if (go.GetComponent<Camera>() is Camera cam) Engine.Log($"camera {(Vector2)cam.transform.position} size {cam.orthographicSize.ToString("0.00", CultureInfo.InvariantCulture)}");
			foreach (AudioSource a in go.components.OfType<AudioSource>())
				foreach (AudioClip c in a.Sounding()) Engine.Log($"sound {path} {c.name}{(a.mute ? " muted" : "")}");
		}
	}

	// A sliding panel away from its shown spot hides what it holds.
	static bool Shown(GameObject go)
	{
		// Walks from the object up through every ancestor, so a child of a panel parked off screen
		// is hidden too; panels without the slide effect do not hide here.
		for (Transform t = go.transform; t != null; t = t.parent)
			if (t.GetComponent<UIPanel>() is UIPanel p && p.effect && ((RectTransform)t).anchoredPosition != Vector2.zero) return false;
		return true;
	}

	// A path that GameObject.Find takes back: "Name[k]" where earlier siblings share the name.
	internal static string Path(GameObject go)
	{
		Transform t = go.transform;
		// Root objects are compared with the other live roots, and children only with their active
		// siblings, matching the active objects that GameObject.Find can return.
		IEnumerable<Transform> siblings = t.parent == null ? Engine.Live().Where(g => g.transform.parent == null).Select(g => g.transform) : t.parent.children.Where(c => c.gameObject.activeInHierarchy);
		int k = siblings.Where(c => c.name == t.name).ToList().IndexOf(t);
		// The first object with a name gets no suffix, and the second gets "[1]"; an object
		// missing from the sibling list has index -1 and also gets no suffix.
		string me = t.name + (k > 0 ? $"[{k}]" : "");
		return t.parent == null ? me : Path(t.parent.gameObject) + "/" + me;
	}

	#region Scene building

	/// <summary>
	/// Objects without a parent are created at the scene root.
	/// </summary>
	static GameObject Go(string name, GameObject parent, params Type[] types)
	{
		var go = new GameObject(name, types);
		if (parent) go.transform.SetParent(parent.transform);
		return go;
	}

	/// <summary>
	/// RectTransform goes first so that every UI object has one.
	/// </summary>
	static GameObject Ui(string name, GameObject parent, params Type[] types) => Go(name, parent, types.Prepend(typeof(RectTransform)).ToArray());
	/// <summary>
	/// Registers the object as a prefab and returns the same object, so a call can be wrapped
	/// around a builder.
	/// </summary>
	static GameObject Prefab(GameObject go) { Engine.Prefab(go); return go; }
	/// <summary>
	/// Sprites and clips carry only a name, and clips also a length that defaults to 1; Show prints
	/// these names.
	/// </summary>
	static Sprite S(string name) => new Sprite { name = name };
	static AudioClip A(string name, float length = 1) => new AudioClip { name = name, length = length };
	static UIPanel P(GameObject go) => go.GetComponent<UIPanel>();

	static Text Label(GameObject parent, string text, string key = null, string name = "Text")
	{
		// The child is named "Text" unless another name is given, and with a key it also gets a
		// LocaleString.
		GameObject go = Ui(name, parent, typeof(Text));
		go.GetComponent<Text>().text = text;
		if (key != null) go.AddComponent<LocaleString>().Key = key;
		return go.GetComponent<Text>();
	}

	static GameObject Button(string name, GameObject parent, string key, params Type[] types)
	{
		GameObject go = Ui(name, parent, types.Prepend(typeof(Button)).ToArray());
		// The key is both the caption and the localisation key, and the object's own name is
		// passed separately.
		Label(go, key, key);
		return go;
	}

	// A sliding panel waits at its authored spot off screen; one without the effect is hidden.
	static GameObject Panel(string name, GameObject parent, bool slide, params Type[] types)
	{
		// effectTime is 0.25 for every panel. A sliding panel is parked at (0,-2000), which Shown
		// treats as hidden until something moves it to zero.
		GameObject go = Ui(name, parent, types.Prepend(typeof(UIPanel)).ToArray());
		UIPanel panel = go.GetComponent<UIPanel>();
		panel.effect = slide;
		panel.effectTime = 0.25f;
		if (slide) ((RectTransform)go.transform).anchoredPosition = new Vector2(0, -2000);
		return go;
	}

	/// <summary>
	/// Builds the gate scene: GetCountry gets the country URL, the country codes and three
	/// non-sliding panels for the question, the yes answer and the no answer. Captions here have no
	/// localisation key.
	/// </summary>
	void Consent()
	{
		GameObject canvas = Ui("Canvas", null, typeof(Canvas));
		GetCountry gate = Ui("Consent", canvas, typeof(GetCountry)).GetComponent<GetCountry>();
		// Without --country-url this is the empty string.
		gate.linq = Setting("country-url");
		gate.Codes = new[] { "AT", "BE", "DE", "ES", "FR", "GB", "IT", "NL", "PL", "SE" };
		gate.PanelQ = Panel("PanelQ", canvas, false);
		Label(gate.PanelQ, "May we show you personalised ads?");
		foreach (string caption in new[] { "Yes", "No", "Learn more" }) Label(Ui(caption, gate.PanelQ, typeof(Button)), caption);
		gate.PanelY = Panel("PanelY", canvas, false);
		Label(gate.PanelY, "Personalised ads are on.");
		Label(Ui("Start", gate.PanelY, typeof(Button)), "Start");
		gate.PanelN = Panel("PanelN", canvas, false);
		Label(gate.PanelN, "Personalised ads are off.");
		Label(Ui("Start", gate.PanelN, typeof(Button)), "Start");
	}

	/// <summary>
	/// Shared by the menu and every level, so each of these scenes has its own GameData, sound,
	/// music, ads and background objects at the root.
	/// </summary>
	static void Managers()
	{
		// A serialized array is empty, never null, as the editor leaves it.
		Go("GameData", null, typeof(GameData)).GetComponent<GameData>().Levels = new GameData.Level[0];
		SoundManager sound = Go("SoundManager", null, typeof(AudioSource), typeof(SoundManager)).GetComponent<SoundManager>();
		sound.clickSound = A("Click");
		sound.hitSounds = new[] { A("Hit1"), A("Hit2") };
		sound.noDamageSound = A("NoDamage");
		sound.explosionSound = A("Explosion");
		sound.winSound = A("Win");
		sound.failSound = A("Fail");
		sound.gongSound = A("Gong");
		GameObject music = Go("MusicManager", null, typeof(AudioSource), typeof(MusicManager));
		music.GetComponent<AudioSource>().loop = true;
		// Four looping music clips, Music0 to Music3.
		music.GetComponent<MusicManager>().musicClip = new[] { A("Music0"), A("Music1"), A("Music2"), A("Music3") };
		Go("Ads", null, typeof(Ads));
		// The background sprites have the same names, in the same order, as the Style panel's
		// buttons.
		Go("Background", null, typeof(SpriteRenderer), typeof(BackgroundManager)).GetComponent<BackgroundManager>().Backgrounds = new[] { S("Classic"), S("White"), S("Color") };
	}

	void MainMenu()
	{
		Managers();
		Go("PurchaseManager", null, typeof(PurchaseManager));
		GameObject canvas = Ui("Canvas", null, typeof(Canvas));
		GameObject main = Ui("MainMenu", canvas, typeof(MainMenu), typeof(ExitButton));
		// Each button is named after its key.
		foreach (string key in new[] { "OnePlayer", "TwoPlayers", "Options", "Style", "Exit" }) Button(key, main, key);
		GameObject one = Panel("1Player", canvas, true, typeof(StartGamePanel)), two = Panel("2Players", canvas, true, typeof(StartGamePanel));
		foreach (string key in new[] { "Continue", "Levels", "Endless", "Back" }) Button(key, one, key);
		foreach (string key in new[] { "PvP", "Endless", "Back" }) Button(key, two, key);
		// Awake hides the exit panel before LanguageButton gathers the LocaleStrings that stay shown.
		GameObject exit = Panel("Exit", canvas, false, typeof(ExitPanel));
		// The same string is used as the placeholder text and the localisation key.
		Label(exit, "ExitQuestion", "ExitQuestion");
		Button("Exit", exit, "Exit");
		GameObject options = Panel("Options", canvas, true, typeof(SettingsPanel));
		SettingsPanel settingsPanel = options.GetComponent<SettingsPanel>();
		// Each tumbler's keys list its two states, On/Off for music and sound and Right/Left for
		// the joystick.
		settingsPanel.musicTumbler = Tumbler("Music", options, GUI.Tumbler.TumblerTypes.musicTumbler, "On", "Off");
		settingsPanel.soundTumbler = Tumbler("Sound", options, GUI.Tumbler.TumblerTypes.soundTumbler, "On", "Off");
		settingsPanel.joystickTumbler = Tumbler("Joystick", options, GUI.Tumbler.TumblerTypes.joystickTumbler, "Right", "Left");
		// The language button starts with an empty, unkeyed caption.
		Label(Ui("Language", options, typeof(Button), typeof(LanguageButton)), "");
		settingsPanel.backButton = Button("Back", options, "Back").GetComponent<Button>();
		GameObject style = Panel("Style", canvas, true, typeof(StylePanel));
		// The buttons array is in the order Classic, White, Color.
		style.GetComponent<StylePanel>().buttons = new[] { "Classic", "White", "Color" }.Select(key => Button(key, style, key).GetComponent<Button>()).ToArray();
		Button("Back", style, "Back");
		GameObject levels = Panel("Levels", canvas, true);
		LevelSelector selector = Ui("List", levels, typeof(LevelSelector)).GetComponent<LevelSelector>();
		// Built at the root with no parent, because it is only a template; the level selector gets
		// it as a prefab with a Locked child.
		GameObject levelButton = Ui("LevelButton", null, typeof(Image), typeof(Button), typeof(lvlButton));
		Label(levelButton, "");
		GameObject locked = Ui("Locked", levelButton, typeof(Image));
		Label(locked, "Locked");
		levelButton.GetComponent<lvlButton>().lockedImage = locked.GetComponent<Image>();
		selector.buttonPrefab = Prefab(levelButton);
		selector.levelNames = LevelNames;
		// One placeholder sprite per level, named and ordered like levelNames.
		selector.levelsSprites = LevelNames.Select(S).ToArray();
		selector.scroll = Ui("Scroll", levels, typeof(Scrollbar)).GetComponent<Scrollbar>();
		Button("Back", levels, "Back");
		MainMenu menu = main.GetComponent<MainMenu>();
		menu._1PlayerPanel = P(one);
		menu._2PlayersPanel = P(two);
		menu.optionsPanel = P(options);
		menu.stylePanel = P(style);
		menu.levelSelectPanel = P(levels);
		// The menu and its ExitButton share one exit panel.
		menu.exitPanel = main.GetComponent<ExitButton>().exitPanel = P(exit);
		StartGamePanel solo = one.GetComponent<StartGamePanel>(), duo = two.GetComponent<StartGamePanel>();
		// Both start panels open the same level list. The two-player panel gets a selector panel
		// that also holds the P2 hero and weapon selectors.
		solo.LevelSelectPanel = duo.LevelSelectPanel = P(levels);
		solo.SelectorPanel = P(Selectors("Selector1", canvas, false));
		duo.SelectorPanel = P(Selectors("Selector2", canvas, true));
		duo.TwoPlayersPanel = true;
		GameObject noAds = Ui("NoAds", canvas, typeof(Image), typeof(Button), typeof(NoAdsButton));
		Label(noAds, "NoAds", "NoAds");
		noAds.GetComponent<NoAdsButton>().onBlackSprite = S("NoAdsOnBlack");
		noAds.GetComponent<NoAdsButton>().onWhiteSprite = S("NoAdsOnWhite");
		LinkButton link = Ui("Link", canvas, typeof(Image), typeof(Button), typeof(LinkButton)).GetComponent<LinkButton>();
		// With no --link-image or --link-url option, these stay empty strings.
		link.imageURL = Setting("link-image");
		link.linkURL = Setting("link-url");
	}

	static GUI.Tumbler Tumbler(string name, GameObject panel, GUI.Tumbler.TumblerTypes type, params string[] keys)
	{
		// Each tumbler holds a caption localised by its own name and an unkeyed "Value" text that
		// becomes tumbler.text.
		GameObject go = Ui(name, panel, typeof(GUI.Tumbler));
		Label(go, name, name);
		GUI.Tumbler tumbler = go.GetComponent<GUI.Tumbler>();
		tumbler.tumblerType = type;
		tumbler.localeStrings = keys;
		tumbler.text = Label(go, "", null, "Value");
		return tumbler;
	}

	static GameObject Selectors(string name, GameObject canvas, bool two)
	{
		GameObject panel = Panel(name, canvas, true, typeof(SelectorPanel));
		SelectorPanel selectors = panel.GetComponent<SelectorPanel>();
		selectors.caption = Label(panel, "Endless", "Endless", "Caption");
		selectors.P1HeroSelector = Selector("P1Hero", panel, Heroes);
		selectors.P1WeaponSelector = Selector("P1Weapon", panel, Weapons);
		// For one player, the P2 selectors are left unset.
		if (two)
		{
			selectors.P2HeroSelector = Selector("P2Hero", panel, Heroes);
			selectors.P2WeaponSelector = Selector("P2Weapon", panel, Weapons);
		}
		Button("Start", panel, "Start");
		Button("Back", panel, "Back");
		return panel;
	}

	static Selector Selector(string name, GameObject panel, string[] items)
	{
		GameObject go = Ui(name, panel, typeof(Selector));
		// Each selector has a CurItem image and one sprite for each item name.
		Ui("CurItem", go, typeof(Image));
		go.GetComponent<Selector>().sprites = items.Select(S).ToArray();
		return go.GetComponent<Selector>();
	}

	/// <summary>One builder for every level: campaign level N places N enemies, the first armed, a mine, and spikes from level 2 on.</summary>
	void Level(int mode, int enemies)
	{
		Managers();
		// The floor is 40 wide at y = -5, and the side walls stand at x = ±15, so every fighter is
		// placed between them.
		Wall("Floor", 0, -5, 40, 2);
		Wall("LeftWall", -15, 0, 2, 20);
		Wall("RightWall", 15, 0, 2, 20);
		GameObject cam = Go("Camera", null, typeof(Camera), typeof(Camera2DFollow));
		cam.tag = "MainCamera";
		// The camera sits at z = -10, in front of the scene.
		cam.transform.position = new Vector3(0, 0, -10);
		// These fields must be filled before Weapon and Fighter run, because Dealer copies them
		// into every DamageDealer.
		blood = Prefab(Go("BloodParticles", null));
		sparks = Prefab(Go("HitParticles", null));
		hitText = Prefab(Ui("HitText", null, typeof(Text), typeof(Popup)));
		// Slot 0 is null to mean no weapon. The Stick hits for 40 and the Axe for 60.
		GameObject[] weapons = { null, Weapon("Stick", DamageDealer.elements.stick, 40), Weapon("Axe", DamageDealer.elements.axe, 60) };
		// One player prefab per hero, in Heroes order, all tagged Player at scale 1.
		GameObject[] heroes = Heroes.Select(n => Fighter(n, typeof(PlayerController), "Player", 1)).ToArray();
		LevelManager manager = Go("LevelManager", null, typeof(LevelManager)).GetComponent<LevelManager>();
		GameObject canvas = Ui("Canvas", null, typeof(Canvas));
		Label(Ui("Counter", canvas, typeof(Counter)), "");
		GameObject time = Ui("Time", canvas, typeof(Text), typeof(TextColor));
		time.GetComponent<Text>().text = "Time";
		Ui("Timer", time, typeof(Timer), typeof(Text));
		// Only campaign levels get a level panel.
		if (mode == Campaign) Label(Ui("LevelPanel", canvas, typeof(LevelPanel)), "");
		Button("PauseButton", canvas, "Pause", typeof(PauseButton));
		GameObject pause = Panel("Pause", canvas, false);
		PausePanel pausePanel = Ui("Content", pause, typeof(PausePanel)).GetComponent<PausePanel>();
		Label(pausePanel.gameObject, "Pause", "Pause", "Caption");
		Button("Resume", pausePanel.gameObject, "Resume");
		Button("Restart", pausePanel.gameObject, "Restart");
		pausePanel.selectLevelButton = Button("SelectLevel", pausePanel.gameObject, "Levels").GetComponent<Button>();
		pausePanel.toMenuButton = Button("Menu", pausePanel.gameObject, "Menu").GetComponent<Button>();
		Button("Exit", pausePanel.gameObject, "Exit");
		GameObject result = Panel("Result", canvas, false);
		ResultPanel resultPanel = Ui("Content", result, typeof(ResultPanel)).GetComponent<ResultPanel>();
		resultPanel.resultText = Label(resultPanel.gameObject, "", null, "Result");
		resultPanel.nextButton = Button("Next", resultPanel.gameObject, "Next", typeof(NextButton)).GetComponent<Button>();
		resultPanel.selectLevelButton = Button("Levels", resultPanel.gameObject, "Levels").GetComponent<Button>();
		resultPanel.toMenuButton = Button("Menu", resultPanel.gameObject, "Menu", typeof(MenuButton)).GetComponent<Button>();
		Button("Restart", resultPanel.gameObject, "Restart", typeof(Restart));
		GameObject exit = Panel("Exit", canvas, false, typeof(ExitPanel));
		Label(exit, "ExitQuestion", "ExitQuestion");
		pausePanel.exitPanel = P(exit);
		BoostersPanel boosters = Ui("BoostersPanel", canvas, typeof(BoostersPanel)).GetComponent<BoostersPanel>();
		foreach (string key in new[] { "Heal", "Weapon", "Power" }) Button(key, boosters.gameObject, key);
		boosters.healParticlesPrefab = Prefab(Go("HealParticles", null));
		boosters.powerParticlesPrefab = Prefab(Go("PowerParticles", null));
		// Boosters get the Stick and Axe, with the null "None" slot skipped.
		boosters.weaponPrefabs = weapons.Skip(1).ToArray();
		manager.pausePanel = P(pause);
		manager.resultPanel = P(result);
		manager.endTextPrefab = Prefab(Ui("EndText", null, typeof(Text), typeof(LevelEndText)));
		manager.mainCamera = cam.GetComponent<Camera>();
		Player(canvas, heroes, weapons, false, "Player", -6);
		// Player one spawns at x = -6. The second player spawns at x = 6 and is tagged Player2
		// only in PvP; in Endless for two, both spawners are tagged Player.
		if (mode == EndlessTwo || mode == PvP) Player(canvas, heroes, weapons, true, mode == PvP ? "Player2" : "Player", 6);
		if (mode == EndlessSolo || mode == EndlessTwo)
		{
			EnemiesSpawner spawner = Go("EnemiesSpawner", null, typeof(EnemiesSpawner)).GetComponent<EnemiesSpawner>();
			// Brutes are 1.2 times a Thug's size. The bosses are the three heroes scaled by 1.5
			// under brain EnemyAI, named like "NinjaBoss".
			spawner.enemiesPrefabs = new[] { Fighter("Thug", typeof(EnemyAI), "Enemy", 1), Fighter("Brute", typeof(EnemyAI), "Enemy", 1.2f) };
			spawner.bossesPrefabs = Heroes.Select(n => Fighter(n + "Boss", typeof(EnemyAI), "Enemy", 1.5f)).ToArray();
			spawner.enemyNumText = Ui("Wave", canvas, typeof(Text)).GetComponent<Text>();
		}
		// Endless and PvP levels end here, with no fixed enemies, mine or spikes.
		if (mode != Campaign) return;
		for (int i = 0; i < enemies; i++)
			Object.Instantiate(Fighter("Thug", typeof(EnemyAI), "Enemy", 1, i == 0 ? weapons[1] : null), new Vector3(4 + 3 * i, -2), Quaternion.identity).name = "Enemy" + (i + 1);
		GameObject mine = Wall("Mine", -4, -3.5f, 1, 1);
		// The mine uses Wall for its 1x1 collider at (-4,-3.5) and then drops the Wall tag.
		mine.tag = "Untagged";
		mine.AddComponent<Explosive>().bloodParticlesPrefab = blood;
		mine.GetComponent<Explosive>().explosionPrefab = Prefab(Go("Explosion", null));
		// Level1 stops here, so spikes appear from Level2 on.
		if (enemies < 2) return;
		GameObject spikes = Wall("Spikes", 1, -1, 1, 6);
		spikes.tag = "Spikes";
		// A tall 1x6 spike block at x = 1 that deals 50.
		Dealer(spikes.AddComponent<DamageDealer>(), DamageDealer.elements.spikes, 50);
	}

	static GameObject Wall(string name, float x, float y, float width, float height)
	{
		// Every wall is a root object tagged Wall with a box collider of the given size, centred
		// on (x, y).
		GameObject go = Go(name, null, typeof(BoxCollider2D));
		go.tag = "Wall";
		go.transform.position = new Vector3(x, y);
		go.GetComponent<BoxCollider2D>().size = new Vector2(width, height);
		return go;
	}

	static void Player(GameObject canvas, GameObject[] heroes, GameObject[] weapons, bool second, string tag, float x)
	{
		// The suffix "1" or "2" names the HP bar, the joystick and the spawner, for example
		// Joystick2.
		string n = second ? "2" : "1";
		GameObject bar = Ui("HPBar" + n, canvas, typeof(HPIndicator));
		Ui("Fill", bar, typeof(Image));
		Ui("Joystick" + n, canvas, typeof(SimpleJoystick)).GetComponent<SimpleJoystick>().secondPlayer = second;
		GameObject go = Go("Spawner" + n, null, typeof(PlayerSpawner));
		go.tag = tag;
		go.transform.position = new Vector3(x, -2);
		PlayerSpawner spawner = go.GetComponent<PlayerSpawner>();
		spawner.heroPrefabs = heroes;
		spawner.weaponPrefabs = weapons;
		// The spawner gets every hero and weapon prefab together with its player's HP bar.
		spawner.HPBar = bar.GetComponent<HPIndicator>();
		spawner.secondPlayer = second;
	}

	void Dealer(DamageDealer dealer, DamageDealer.elements type, float power)
	{
		// Shares the blood, sparks and hit text prefabs from the current Level build, so it has to
		// run after they are set.
		dealer.damager_type = type;
		dealer.hitPower = power;
		dealer.hitParticlesPrefab = sparks;
		dealer.bloodParticlesPrefab = blood;
		dealer.hitTextPrefab = hitText;
	}

	GameObject Weapon(string name, DamageDealer.elements type, float power)
	{
		GameObject go = Go(name, null, typeof(Rigidbody2D), typeof(BoxCollider2D), typeof(HingeJoint2D), typeof(Weapon), typeof(DamageDealer));
		// Fighter uses Pos to place a held weapon on the arm and Anchor as its hinge point.
		go.GetComponent<Weapon>().Pos = new Vector2(0.5f, 0);
		go.GetComponent<Weapon>().Anchor = new Vector2(-0.5f, 0);
		go.GetComponent<Rigidbody2D>().drag = 1;
		Dealer(go.GetComponent<DamageDealer>(), type, power);
		return Prefab(go);
	}

	/// <summary>A StickMan root with named parts on joints to the Body, which carries the controller.</summary>
	GameObject Fighter(string name, Type brain, string tag, float scale, GameObject weapon = null)
	{
		GameObject root = Go(name, null, typeof(StickMan));
		// The scale applies to the root, so every part grows with it, and the joint offsets are
		// local to the root as well.
		root.transform.localScale = Vector3.one * scale;
		StickMan stickMan = root.GetComponent<StickMan>();
		stickMan.colorOnDark = Color.white;
		stickMan.colorOnWhite = Color.black;
		stickMan.colorizeBody = true;
		Rigidbody2D body = null;
		foreach (var p in Parts)
		{
			// Only the head draws a sprite; every other part uses a line renderer.
			GameObject part = Go(p.name, root, typeof(Rigidbody2D), typeof(BoxCollider2D), p.part == DamageReceiver.elements.head ? typeof(SpriteRenderer) : typeof(LineRenderer), typeof(StickPart), typeof(DamageReceiver), typeof(DamageDealer));
			part.transform.localPosition = new Vector3(p.x, p.y);
			part.GetComponent<Rigidbody2D>().drag = 2;
			part.GetComponent<BoxCollider2D>().size = new Vector2(0.4f, 0.4f);
			part.GetComponent<DamageReceiver>().body_part = p.part;
			// Body part kinds are converted to dealer kinds by their numeric value, not by name.
			// Each part hits for 25.
			Dealer(part.GetComponent<DamageDealer>(), (DamageDealer.elements)p.part, 25);
			if (body)
			{
				HingeJoint2D joint = part.AddComponent<HingeJoint2D>();
				joint.connectedBody = body;
				// Body sits at the root's origin, so the part's offset is also where the hinge
				// sits in Body's space.
				joint.connectedAnchor = new Vector2(p.x, p.y);
				// Every part after Body is hinged to it and skips the setup below.
				continue;
			}
			body = part.GetComponent<Rigidbody2D>();
			// Only Body gets the brain, an AudioSource and a sound controller with a 0.3-long
			// BodyHit clip.
			part.AddComponent(brain);
			part.AddComponent<AudioSource>();
			part.AddComponent<SoundController>().hitSound = A("BodyHit", 0.3f);
		}
		if (weapon)
		{
			Transform arm = root.transform.Find("R_Arm");
			GameObject held = Object.Instantiate(weapon);
			// Resets the name, so Show and the weapon fields print "Stick" instead of the suffixed
			// name Instantiate gives.
			held.name = weapon.name;
			held.transform.SetParent(arm);
			held.transform.localPosition = held.GetComponent<Weapon>().Pos;
			// The held weapon hinges to the right arm at its Anchor.
			held.GetComponent<HingeJoint2D>().connectedBody = arm.GetComponent<Rigidbody2D>();
			held.GetComponent<HingeJoint2D>().anchor = held.GetComponent<Weapon>().Anchor;
			stickMan.R_Weapon = held.GetComponent<Weapon>();
		}
		// Runs last, so a held weapon also takes the fighter's tag.
		foreach (Transform t in root.GetComponentsInChildren<Transform>()) t.tag = tag;
		return Prefab(root);
	}

	#endregion
}
