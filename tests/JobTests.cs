/*
 * Plays whole features of the game through the Play harness. Each test launches the host and sends
 * scripts of frames, taps, hits, stick moves and keys. It then checks the printed lines, sometimes
 * also reading GameData.Instance or live components. Some tests change a live object between
 * scripts, such as making a weapon composite or setting the wave, to reach a case quickly.
 * Relaunching against the same prefs file checks what survives a restart, and deleting that file
 * starts from nothing.
 */
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using AppodealAds.Unity.Api;
using Game;
using UnityEngine;
using Xunit;

/// <summary>One test a job of the game, played through the host from build index 0.</summary>
public class JobTests : Play
{
	/// <summary>
	/// DE is one of the listed countries, so the consent panel opens; the same reply file serves
	/// every relaunch below.
	/// </summary>
	[Fact]
	public void ConsentAsksInListedCountriesAndKeepsTheChoice()
	{
		string reply = Url("reply.json", "{\"ip\":\"1.2.3.4\",\"country\":\"DE\"}");
		Launch("--country-url", reply);
		Assert.Contains("panel Canvas/PanelQ", Do("frames 3\nshow"));
		string o = Do("tap Canvas/Consent LearnMore\ntap Canvas/Consent OpenY\nshow");
		Assert.Contains("OpenURL http://studio.example/privacy-policy", o);
		Assert.Contains("panel Canvas/PanelY", o);
		// Starting the game stores GDPR as 1, which is why the relaunch right after goes straight
		// to the menu.
		Assert.Contains("scene MainMenu 1", Do("tap Canvas/Consent StartGame\nframes 1\nshow"));
		Assert.Equal(1, PlayerPrefs.GetInt("GDPR"));
		Launch("--country-url", reply);
		Assert.Contains("scene MainMenu 1", Do("frames 1\nshow"));
		// Deleting the prefs file forgets the choice, so this launch asks again and the No path
		// can be checked.
		File.Delete(Prefs);
		Launch("--country-url", reply);
		Do("frames 3\ntap Canvas/Consent OpenN\ntap Canvas/Consent StartGame\nframes 2");
		Assert.False(Appodeal.consent);
	}

	[Fact]
	public void MainMenuPanelsShowAndClose()
	{
		Launch();
		Do(Menu);
		// The newline closing each expected line pins the exact panel path, so a longer path such
		// as a child of that panel cannot satisfy it.
		foreach (var (tap, panel) in new[] { ("_1PlayerClick", "1Player"), ("_2PlayerClick", "2Players"), ("optionsPanelClick", "Options"), ("stylePanelClick", "Style"), ("ExitClick", "Exit") })
			Assert.Contains("panel Canvas/" + panel + "\n", Do($"tap Canvas/MainMenu {tap}\nframes 20\nshow"));
		Assert.DoesNotContain("panel Canvas/1Player\n", Do("tap Canvas/1Player OnBackClick\nframes 20\nshow"));
	}

	[Fact]
	public void SettingsMuteMusicSilenceSoundsAndMoveTheBoosters()
	{
		Launch();
		Do(Menu + "tap Canvas/MainMenu optionsPanelClick\nframes 70");
		// The right-arrow taps turn music and sound off and switch the joystick option, whose
		// effect shows later on the boosters panel; the two link buttons only print the URLs they
		// open.
		string o = Do("tap Canvas/Options/Music OnRightClick\ntap Canvas/Options/Sound OnRightClick\ntap Canvas/Options/Joystick OnRightClick\nframes 70\ntap Canvas/Options OnLikeClick\ntap Canvas/Options OnFBClick\ntap Canvas/Options OnBackClick\nshow");
		Assert.Contains("sound MusicManager Music0 muted", o);
		Assert.DoesNotContain("sound SoundManager", o);
		Assert.Contains("OpenURL https://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID", o);
		Assert.Contains("OpenURL https://m.facebook.com/groups/YOUR_GROUP_ID/", o);
		// In the level a punch makes no hit sound, whichever level track plays is muted, and the
		// fighter's own AudioSource is muted too.
		o = Do(Continue + "hit Stickman(Clone)/R_Arm Enemy1/Head\nframes 1\nshow");
		Assert.DoesNotContain("sound SoundManager", o);
		Assert.Matches("sound MusicManager Music[123] muted", o);
		Assert.True(Get<AudioSource>("Stickman(Clone)/Body").mute);
		Assert.Equal(new Vector2(1, 0.5f), Get<RectTransform>("Canvas/BoostersPanel").anchorMin);
	}

	[Fact]
	public void ThemeIsHighlightedSavedOnBackAndShownInLevels()
	{
		Launch();
		string o = Do(Menu + "tap Canvas/MainMenu stylePanelClick\nframes 20\ntap Canvas/Style OnWhiteThemeClick\nshow\ntap Canvas/Style OnBackClick");
		Assert.Contains("text Canvas/Style/White/Text \"White\" #7896B4", o);
		Assert.Contains("text Canvas/Style/Classic/Text \"Classic\" #000000", o);
		Launch();
		o = Do(Level1 + "show");
		Assert.Contains("sprite Background White", o);
		Assert.Contains("text Canvas/Time \"Time\" #000000", o);
		Assert.Contains("text Canvas/LevelPanel/Text \"Level 1\" #FFFFFF", o);
	}

	[Fact]
	public void LanguageButtonCyclesEveryWord()
	{
		Launch();
		string o = Do(Menu + "tap Canvas/MainMenu optionsPanelClick\nframes 20\ntap Canvas/Options/Language ChangeLanguage\nframes 1\nshow");
		Assert.Contains("text Canvas/Options/Language/Text \"Язык: Русский\"", o);
		Assert.Contains("text Canvas/MainMenu/Options/Text \"Настройки\"", o);
		Assert.Contains("text Canvas/Options/Music/Value \"Вкл\"", o);
		Assert.Contains("\"Language: English\"", Do("tap Canvas/Options/Language ChangeLanguage\nframes 1\nshow"));
	}

	[Fact]
	public void CampaignLevelCountsDownAndEndsInAWin()
	{
		Launch();
		string o = Do(Menu + "tap Canvas/MainMenu _1PlayerClick\ntap Canvas/1Player OnContinueClick\nframes 2\nshow");
		Assert.Contains("text Canvas/Counter/Text \"3\"", o);
		Assert.Contains("text Canvas/LevelPanel/Text \"Level 1\"", o);
		// Thirty-four rounds of ten frames sample the countdown often enough to catch 2, 1 and GO!
		// on its way out.
		o = Do(Repeat("frames 10\nshow\n", 34));
		Assert.True(new[] { "\"2\"", "\"1\"", "\"GO!\"" }.All(o.Contains));
		Assert.DoesNotContain("Canvas/Counter", Do("show"));
		Assert.DoesNotContain("\"0.0\"", Do("show"));
		float hero = X("Stickman(Clone)"), enemy = X("Enemy1");
		// Player 1's stick moves the hero right for 30 frames while the enemy moves left; the
		// stick is then released.
		Do("stick P1 1 0.5\nframes 30\nstick P1 0 0");
		Assert.True(X("Stickman(Clone)") > hero && X("Enemy1") < enemy);
		// A head punch slows time to 0.35, shows a Head Punch label and takes the enemy from 100
		// to 75 HP.
		o = Do("hit Stickman(Clone)/R_Arm Enemy1/Head\nframes 10\nshow");
		Assert.Contains("timeScale 0.35", o);
		Assert.Contains("text Canvas/HitText(Clone) \"Head Punch\"", o);
		Assert.Contains("hpbar Canvas/HPBar1 0.88", o);
		Assert.Matches("stickman Enemy1 .* hp 75 ", o);
		Assert.True(Get<Camera>("Camera").orthographicSize < 4.9f);
		// Three more punches, four in all as in Win, end the fight with Win!, and 200 frames later
		// the result panel reads Win.
		Assert.Contains("\"Win!\"", Do(Repeat("frames 40\nhit Stickman(Clone)/R_Arm Enemy1/Head\n", 3) + "frames 40\nshow"));
		o = Do("frames 200\nshow");
		Assert.Contains("text Canvas/Result/Content/Result \"Win\"", o);
		Assert.Contains(" size 5.00", o);
	}

	[Fact]
	public void WinningUnlocksTheNextLevelAndResultButtonsLoadWhatTheySay()
	{
		Launch();
		Do(Level1 + Win);
		Assert.False(GameData.Instance.Levels[1].locked);
		Assert.Equal(1, GameData.Instance.curSoloLevel);
		Assert.Equal(2, GameData.Instance.healBoosters + GameData.Instance.weaponBoosters);
		string o = Do("tap Canvas/Result/Content onLevelsClick\nframes 80\nshow");
		Assert.Contains("panel Canvas/Levels", o);
		Assert.DoesNotContain("LevelButton(Clone)[1]/Locked", o);
		// The level list's button starts a level that is won again, so Next must then load Level2,
		// build index 6.
		Do("tap Canvas/Levels/List/LevelButton(Clone) LoadLevel\nframes 331\n" + Win);
		Assert.Contains("scene Level2 6", Do("tap Canvas/Result/Content/Next LoadNextLevel\nframes 1\nshow"));
		// Each of these lines loses Level2 after its 330-frame start and checks one result button:
		// the restart buttons reload Level2, the menu buttons go to MainMenu.
		Assert.Contains("scene Level2 6", Do("frames 330\n" + Lose + "tap Canvas/Result/Content/Restart RestartLevel\nframes 1\nshow"));
		Assert.Contains("scene Level2 6", Do("frames 330\n" + Lose + "tap Canvas/Result/Content onRestartClick\nframes 60\nshow"));
		Assert.Contains("scene MainMenu 1", Do("frames 330\n" + Lose + "tap Canvas/Result/Content/Menu BackToMenu\nframes 1\nshow"));
		Assert.Contains("scene Level2 6", Do("tap Canvas/MainMenu _1PlayerClick\ntap Canvas/1Player OnContinueClick\nframes 1\nshow"));
		Assert.Contains("scene MainMenu 1", Do("frames 330\n" + Lose + "tap Canvas/Result/Content onMenuClick\nframes 60\nshow"));
		Assert.Contains("scene Level2 6", Do("frames 80\ntap Canvas/Levels/List/LevelButton(Clone) LoadLevel\nframes 331\n" + Win + "tap Canvas/Result/Content onNextClick\nframes 60\nshow"));
	}

	[Fact]
	public void PauseStopsTimeAndResumeRestoresTheScaleInEffect()
	{
		Launch();
		Do(Level1);
		// The punch starts a 0.35 slow motion; pausing two frames later sets timeScale to 0, and
		// Resume must bring back 0.35, not 1.
		string o = Do("hit Stickman(Clone)/R_Arm Enemy1/Head\nframes 2\nkey Escape\nframes 2\nshow");
		Assert.Contains("timeScale 0\n", o);
		Assert.Contains("panel Canvas/Pause", o);
		o = Do("tap Canvas/Pause/Content Resume\nshow");
		Assert.Contains("timeScale 0.35", o);
		Assert.DoesNotContain("panel Canvas/Pause", o);
		Assert.Contains("text Canvas/Counter/Text \"3\"", Do("frames 60\ntap Canvas/PauseButton Pause\ntap Canvas/Pause/Content Restart\nframes 50\nshow"));
		Assert.Contains("panel Canvas/Exit", Do("frames 330\ntap Canvas/PauseButton Pause\ntap Canvas/Pause/Content Exit\nshow"));
		Assert.Contains("panel Canvas/Levels", Do("tap Canvas/Pause/Content SelectLevel\nframes 80\nshow"));
	}

	[Fact]
	public void BoostersHealArmAndPowerUpOnceEach()
	{
		Launch();
		Do(Level1);
		// At full HP the heal booster is not spent, so its button stays.
		Assert.Contains("Canvas/BoostersPanel/Heal", Do("tap Canvas/BoostersPanel onHealClick\nshow"));
		// After the enemy's punch each booster is used once: heal restores 100 HP, the weapon
		// booster puts a Stick or an Axe in the second slot, and the power-up raises the leg's hit
		// power from 25 to 50.
		string o = Do("hit Enemy1/R_Arm Stickman(Clone)/Head\nframes 60\ntap Canvas/BoostersPanel onHealClick\ntap Canvas/BoostersPanel onWeaponClick\ntap Canvas/BoostersPanel onPowerUpClick\nshow");
		Assert.Matches(@"stickman Stickman\(Clone\) .* hp 100 dead False weapons - (Stick|Axe)\(Clone\)", o);
		Assert.DoesNotContain("Canvas/BoostersPanel/", o);
		Assert.Equal(50, Get<DamageDealer>("Stickman(Clone)/L_Leg").hitPower);
		// 610 frames later the power-up has worn off and hit power is back at 25; a restart then
		// gives no used booster back.
		Do("frames 610");
		Assert.Equal(25, Get<DamageDealer>("Stickman(Clone)/L_Leg").hitPower);
		Assert.DoesNotContain("Canvas/BoostersPanel/", Do("tap Canvas/PauseButton Pause\ntap Canvas/Pause/Content Restart\nframes 60\nshow"));
	}

	[Fact]
	public void HitsDropWeaponsThatAnotherArmTakesAndMinesExplode()
	{
		Launch();
		Do(Level1);
		Assert.Contains("contact ignored", Do("hit Enemy1/R_Arm/Stick Enemy1/Body"));
		// Made composite: a blade part with its own collider and a grip without one.
		Transform stick = GameObject.Find("Enemy1/R_Arm/Stick").transform;
		stick.GetComponent<Weapon>().composite = true;
		new GameObject("Blade", typeof(BoxCollider2D)).transform.SetParent(stick);
		new GameObject("Grip").transform.SetParent(stick);
		// The punch knocks the stick loose; the hero's left arm touching it at once does not take
		// it, so neither fighter holds a weapon.
		string o = Do("hit Stickman(Clone)/R_Arm Enemy1/Head\nframes 10\nhit Stickman(Clone)/L_Arm Stick\nshow");
		Assert.Matches(@"stickman Enemy1 .* weapons - -", o);
		Assert.Matches(@"stickman Stickman\(Clone\) .* weapons - -", o);
		// After 110 frames the stick can be taken; 40 frames later its blow takes the enemy from
		// 75 to 35, a 40-point hit, and it stays hinged to the arm.
		o = Do("frames 110\nhit Stickman(Clone)/L_Arm Stick\nframes 40\nhit Stickman(Clone)/L_Arm/Stick Enemy1/Head\nframes 1\nshow");
		Assert.Matches(@"stickman Stickman\(Clone\) .* weapons Stick -", o);
		Assert.Matches("stickman Enemy1 .* hp 35 ", o);
		Assert.True(Get<HingeJoint2D>("Stickman(Clone)/L_Arm/Stick").enabled);
		// The mine kills the hero from full HP and is destroyed.
		o = Do("frames 60\nhit Mine Stickman(Clone)/Body\nframes 1\nshow");
		Assert.Matches(@"stickman Stickman\(Clone\) .* hp 0 dead True", o);
		Assert.Null(GameObject.Find("Mine"));
		Assert.DoesNotContain("contact ignored", Do("hit Stick/Blade Stickman(Clone)/Body"));
	}

	[Fact]
	public void EndlessModeSendsWavesUntilTheHeroDies()
	{
		Launch();
		// One NextItem on each picker gives a Ninja holding a Stick in its second slot, in build
		// index 2.
		string o = Do(Menu + "tap Canvas/MainMenu _1PlayerClick\ntap Canvas/1Player OnEndlessModeClick\nframes 20\ntap Canvas/Selector1/P1Hero NextItem\ntap Canvas/Selector1/P1Weapon NextItem\ntap Canvas/Selector1 OnStartClick\nframes 340\nshow");
		Assert.Contains("scene EndlessModeLevelSolo 2", o);
		Assert.Matches(@"stickman Ninja\(Clone\) .* weapons - Stick\(Clone\)", o);
		Assert.Contains("text Canvas/Wave \"Wave 1\"", o);
		for (int wave = 1; wave <= 4; wave++)
		{
			// Each pass takes the one living enemy and has it punch the Ninja's head; the last
			// pass waits only two frames, while the death message shows.
			StickMan foe = Object.FindObjectsOfType<StickMan>().Single(s => s.enemy && !s.dead);
			o = Do($"hit {Host.Path(foe.gameObject)}/R_Arm Ninja(Clone)/Head\nframes {(wave < 4 ? 100 : 2)}\nshow");
		}
		Assert.Contains("text Canvas/Wave \"Wave 4\"", o);
		Assert.Contains("\"You died!\"", o);
		Assert.Contains("text Canvas/Result/Content/Result \"Wave reached: 4\"", Do("frames 200\nshow"));
		Launch();
		Do(Endless);
		// Setting the wave to 200 makes killing the only enemy start wave 201.
		Object.FindObjectOfType<EnemiesSpawner>().curWave = 200;
		StickMan first = Object.FindObjectsOfType<StickMan>().Single(s => s.enemy);
		// The script runs on a task with a 60-second wait, so a spawn loop that never ends fails
		// the test instead of hanging it.
		var crowded = Task.Run(() => Do($"hit Stickman(Clone)/R_Arm {Host.Path(first.gameObject)}/Head\nframes 100\nshow"));
		Assert.True(crowded.Wait(60000), "a wave larger than the arena never finished spawning");
		Assert.Contains("text Canvas/Wave \"Wave 201\"", crowded.Result);
	}

	[Fact]
	public void PvPNamesTheWinnerAndKeepsTheHeroesApart()
	{
		Launch();
		// One NextItem on each hero picker puts a Ninja for player 1 against a Knight for player
		// 2.
		string o = Do(Menu + "tap Canvas/MainMenu _2PlayerClick\ntap Canvas/2Players OnPvPClick\nframes 20\ntap Canvas/Selector2/P1Hero NextItem\ntap Canvas/Selector2/P2Hero NextItem\ntap Canvas/Selector2 OnStartClick\nframes 340\nshow");
		Assert.Contains("scene PlayerVsPlayer 4", o);
		Assert.Contains("stickman Knight(Clone)", o);
		float p2 = X("Knight(Clone)");
		Do("stick P2 -1 0\nframes 30");
		Assert.True(X("Knight(Clone)") < p2);
		o = Do(Repeat("hit Ninja(Clone)/R_Arm Knight(Clone)/Head\nframes 40\n", 4) + "show\nframes 200\nshow");
		Assert.Contains("\"Player 1 wins!\"", o);
		Assert.Contains("text Canvas/Result/Content/Result \"Player 1 wins\"", o);
	}

	[Fact]
	public void ProgressSettingsAndThemeComeBackAfterARestart()
	{
		Launch();
		Do(Menu);
		// A fresh save has only the first of four levels open and three boosters in all.
		Assert.Equal(new[] { false, true, true, true }, GameData.Instance.Levels.Select(l => l.locked));
		Assert.Equal(3, GameData.Instance.healBoosters + GameData.Instance.weaponBoosters + GameData.Instance.powerBoosters);
		Do("tap Canvas/MainMenu optionsPanelClick\nframes 20\ntap Canvas/Options/Sound OnRightClick\ntap Canvas/Options OnBackClick\ntap Canvas/MainMenu stylePanelClick\ntap Canvas/Style OnColorThemeClick\ntap Canvas/Style OnBackClick\n" + Continue + Win);
		// The current level is not stored under its own key, yet it comes back as 1 after the
		// relaunch.
		Assert.DoesNotContain("curSoloLevel", File.ReadAllText(Prefs));
		// Launch's printout is taken before Do clears the shared writer, so the string keeps both
		// outputs.
		string o = Launch() + Do(Menu + "show");
		Assert.Contains("sprite Background Color", o);
		Assert.Equal(1, GameData.Instance.curSoloLevel);
		Assert.False(GameData.Instance.Levels[1].locked);
		Assert.False(GameData.Instance.Sound);
	}

	[Fact]
	public void AnInterstitialShowsAfterFifteenIdleSecondsInALevel()
	{
		Launch();
		// Neither 1000 frames in the menu nor three 600-frame stretches in a level, each ended by
		// a touch, bring an ad.
		Assert.DoesNotContain("Appodeal", Do(Menu + "frames 1000"));
		Assert.DoesNotContain("Appodeal", Do("tap Canvas/MainMenu _1PlayerClick\ntap Canvas/1Player OnContinueClick\n" + Repeat("frames 600\ntouch\n", 3)));
		// After Escape and 1000 untouched frames the interstitial shows with time stopped.
		string o = Do("key Escape\nframes 1000\nshow");
		Assert.Contains("Appodeal: interstitial shown", o);
		Assert.Contains("timeScale 0\n", o);
		GameData.Instance.AdsRemoved = true;
		Assert.DoesNotContain("Appodeal", Do("frames 1000"));
	}

	[Fact]
	public void NoAdsAsksTheStoreAndOnlyAPaidAnswerRemovesAds()
	{
		Launch();
		string o = Do(Menu + "tap Canvas/NoAds NoAdsClick\nshow");
		Assert.Contains("AppStore: no_ads unpaid", o);
		Assert.Contains("text Canvas/NoAds/Text", o);
		// With AppStore.paid set, the next tap removes the button, and a relaunch keeps it hidden.
		AppStore.paid = true;
		Assert.DoesNotContain("Canvas/NoAds", Do("tap Canvas/NoAds NoAdsClick\nshow"));
		Launch();
		Assert.DoesNotContain("Canvas/NoAds", Do(Menu + "show"));
		Assert.True(GameData.Instance.AdsRemoved);
	}

	[Fact]
	public void LinkButtonShowsTheLoadedImageAndOpensTheLoadedLink()
	{
		byte[] png = { 0x89, 0x50, 0x4E, 0x47, 13, 10, 26, 10, 0, 0, 0, 13, 0x49, 0x48, 0x44, 0x52, 0, 0, 0, 64, 0, 0, 0, 32 };
		Launch("--link-image", Url("promo.png", png), "--link-url", Url("link.txt", "https://games.example/next"));
		string o = Do(Menu + "show\ntap Canvas/Link OnClick");
		Assert.Contains("sprite Canvas/Link promo.png", o);
		Assert.Contains("OpenURL https://games.example/next", o);
		// none.png is never written, so the image fails to load and the link object stays
		// inactive.
		Launch("--link-image", new System.Uri(Path.Combine(dir, "none.png")).AbsoluteUri);
		Assert.Contains("no active object Canvas/Link", Do(Menu + "tap Canvas/Link OnClick"));
	}

	[Fact]
	public void ExitSavesThenQuits()
	{
		Launch();
		Assert.Contains("panel Canvas/Exit", Do(Menu + "key Escape\nframes 1\nshow"));
		File.Delete(Prefs);
		// Host.Do returns false for the Exit tap, and the prefs file deleted just before is
		// written again, containing Saved.
		Assert.False(host.Do("tap Canvas/Exit Exit"));
		Assert.Contains("Saved", File.ReadAllText(Prefs));
	}

	[Fact]
	public void MusicFollowsTheSceneAndEventsPlayTheirSounds()
	{
		Launch();
		string o = Do(Menu + "tap Canvas/MainMenu _1PlayerClick\nshow");
		Assert.Contains("sound MusicManager Music0", o);
		Assert.Contains("sound SoundManager Click", o);
		// A bare arm striking the enemy's stick plays a hit sound and the no-damage sound while a
		// level track plays.
		o = Do("tap Canvas/1Player OnContinueClick\nframes 330\nhit Stickman(Clone)/L_Arm Enemy1/R_Arm/Stick\nframes 1\nshow");
		Assert.Matches("sound MusicManager Music[123]", o);
		Assert.Matches("sound SoundManager Hit[12]", o);
		Assert.Contains("sound SoundManager NoDamage", o);
		Assert.Contains("sound SoundManager Explosion", Do("hit Mine Stickman(Clone)/Body\nframes 1\nshow"));
	}
}
