/*
 * Checks the edge cases the job tests lean on, with the same Play harness. Each test reaches a
 * state by script and often sets a field on a live object or on GameData.Instance to force one
 * branch. It then checks the printed lines or the objects themselves.
 */
using System.Linq;
using AppodealAds.Unity.Api;
using Game;
using UnityEngine;
using Xunit;

/// <summary>The rules, branches and error paths that the jobs rest on.</summary>
public class RuleTests : Play
{
	/// <summary>
	/// Each reply leads straight to the menu: a country outside the list, an empty body, and null,
	/// which points at a file that is never written.
	/// </summary>
	[Theory]
	[InlineData("{\"country\":\"US\"}")]
	[InlineData("")]
	[InlineData(null)]
	public void ConsentGoesStraightToTheMenuOutsideTheListedCountries(string reply)
	{
		Launch("--country-url", reply == null ? new System.Uri(System.IO.Path.Combine(dir, "none.json")).AbsoluteUri : Url("reply.json", reply));
		string o = Do("frames 3\nshow");
		Assert.Contains("scene MainMenu 1", o);
		Assert.DoesNotContain("PanelQ", o);
		Assert.False(PlayerPrefs.HasKey("GDPR"));
	}

	[Fact]
	public void ALostCampaignFailsAndADeadFirstPlayerLosesPvP()
	{
		Launch();
		// Four enemy punches lose the level; the result then shows Fail with no Next button, and
		// level 2 stays locked.
		Assert.Contains("\"Lose!\"", Do(Level1 + Repeat("hit Enemy1/R_Arm Stickman(Clone)/Head\nframes 40\n", 4) + "show"));
		string o = Do("frames 200\nshow");
		Assert.Contains("text Canvas/Result/Content/Result \"Fail\"", o);
		Assert.DoesNotContain("Canvas/Result/Content/Next", o);
		Assert.True(GameData.Instance.Levels[1].locked);
		Launch();
		// Only P2Hero moves on, so player 1 keeps the Stickman while player 2's Ninja beats it
		// with four punches.
		o = Do(Menu + "tap Canvas/MainMenu _2PlayerClick\ntap Canvas/2Players OnPvPClick\nframes 20\ntap Canvas/Selector2/P2Hero NextItem\ntap Canvas/Selector2 OnStartClick\nframes 340\n"
			+ Repeat("hit Ninja(Clone)/R_Arm Stickman(Clone)/Head\nframes 40\n", 4) + "show");
		Assert.Contains("\"Player 2 wins!\"", o);
	}

	[Fact]
	public void HPStopsAtZeroAndTheBodyBreaksUpThenGoes()
	{
		Launch();
		// After a head-on-head contact the bar reads 0.75; three enemy punches then bring the hero
		// to 0 HP and the bar to 0.00, with the limb hinges switched off.
		Assert.Contains("hpbar Canvas/HPBar1 0.75", Do(Level1 + "hit Stickman(Clone)/Head Enemy1/Head\nframes 40\nshow"));
		string o = Do(Repeat("hit Enemy1/R_Arm Stickman(Clone)/Head\nframes 40\n", 3) + "show");
		Assert.Matches(@"stickman Stickman\(Clone\) .* hp 0 dead True", o);
		Assert.Contains("hpbar Canvas/HPBar1 0.00", o);
		Assert.False(Get<HingeJoint2D>("Stickman(Clone)/L_Arm").enabled);
		Assert.DoesNotContain("stickman Stickman(Clone)", Do("frames 400\nshow"));
	}

	[Fact]
	public void OnlyABareArmOfALivingFighterTakesAWeaponThatLayFreeASecond()
	{
		Launch();
		Do(Level1 + "hit Stickman(Clone)/R_Arm Enemy1/Head\nframes 120");
		// A body is not an arm, so the enemy's body touching the free stick takes nothing, and a
		// second touch is reported as ignored.
		Assert.Matches("stickman Enemy1 .* weapons - -", Do("hit Enemy1/Body Stick\nshow"));
		Assert.Contains("contact ignored", Do("hit Enemy1/Body Stick"));
		// After the weapon booster the right arm does not take the stick, while the bare left arm
		// does.
		Do("tap Canvas/BoostersPanel onWeaponClick\nhit Stickman(Clone)/R_Arm Stick");
		Assert.Null(GameObject.Find("Stickman(Clone)/R_Arm/Stick"));
		Do("hit Stickman(Clone)/L_Arm Stick");
		Assert.NotNull(GameObject.Find("Stickman(Clone)/L_Arm/Stick"));
	}

	[Fact]
	public void NoSideHurtsItselfAndSteelArmsTakeNoBareHits()
	{
		Launch();
		Do(Level1);
		Assert.Matches(@"stickman Stickman\(Clone\) .* hp 100 ", Do("hit Stickman(Clone)/R_Arm Stickman(Clone)/Head\nframes 40\nshow"));
		// A head marked for steel arms only takes no damage from a bare punch and plays the
		// no-damage sound; once the arm is set to the axe type, the punch costs 25.
		Get<DamageReceiver>("Enemy1/Head").onlyForSteelArms = true;
		string o = Do("hit Stickman(Clone)/R_Arm Enemy1/Head\nframes 1\nshow");
		Assert.Matches("stickman Enemy1 .* hp 100 ", o);
		Assert.Contains("sound SoundManager NoDamage", o);
		Get<DamageDealer>("Stickman(Clone)/R_Arm").damager_type = DamageDealer.elements.axe;
		Assert.Matches("stickman Enemy1 .* hp 75 ", Do("frames 60\nhit Stickman(Clone)/R_Arm Enemy1/Head\nframes 1\nshow"));
	}

	[Fact]
	public void ASaveFromAShorterBuildGetsTheNewLevelsLockedAndOneBoosterEach()
	{
		Launch();
		Do(Menu);
		// Cutting the list to two levels, the second open, and saving makes an older save; the
		// relaunch restores four levels, with the two open ones kept.
		GameData.Instance.Levels = GameData.Instance.Levels.Take(2).ToArray();
		GameData.Instance.Levels[1].locked = false;
		GameData.Instance.SaveGame();
		Launch();
		Do(Menu);
		Assert.Equal(new[] { false, false, true, true }, GameData.Instance.Levels.Select(l => l.locked));
		Assert.Equal("Level3", GameData.Instance.Levels[3].name);
		Assert.Equal(1, GameData.Instance.powerBoosters);
	}

	[Fact]
	public void TumblersWrapAroundTheirOptions()
	{
		Launch();
		string o = Do(Menu + "tap Canvas/MainMenu optionsPanelClick\nframes 20\ntap Canvas/Options/Music OnLeftClick\nshow");
		Assert.Contains("text Canvas/Options/Music/Value \"Off\"", o);
		Assert.False(GameData.Instance.Music);
		Assert.Contains("text Canvas/Options/Music/Value \"On\"", Do("tap Canvas/Options/Music OnRightClick\nshow"));
		Assert.True(GameData.Instance.Music);
	}

	[Fact]
	public void WinningTheThirdLevelGivesAHealOrWeaponBooster()
	{
		Launch();
		Do(Menu);
		// Pointing the current level at index 2 makes Continue enter the third level, whose three
		// enemies each take two punches after the power-up.
		GameData.Instance.curSoloLevel = 2;
		Do(Continue + "tap Canvas/BoostersPanel onPowerUpClick\n"
			+ string.Concat(new[] { "Enemy1", "Enemy2", "Enemy3" }.Select(e => Repeat($"hit Stickman(Clone)/R_Arm {e}/Head\nframes 40\n", 2))) + "frames 200");
		Assert.False(GameData.Instance.Levels[3].locked);
		Assert.Equal(3, GameData.Instance.healBoosters + GameData.Instance.weaponBoosters);
	}

	[Fact]
	public void AFailedInterstitialLoadsTheSceneAskedFor()
	{
		Launch();
		Do(Level1);
		Appodeal.initialized = false;
		string o = Do("tap Canvas/PauseButton Pause\nframes 1\ntap Canvas/Pause/Content ToMenu\nframes 1\nshow");
		Assert.Contains("Failed to Show Interstitial", o);
		Assert.Contains("scene MainMenu 1", o);
	}

	[Fact]
	public void AnEnemyHeadingForSpikesPushesAway()
	{
		Launch();
		Do(Level1 + Win + "tap Canvas/Result/Content onNextClick\nframes 60");
		Rigidbody2D body = Get<Rigidbody2D>("Enemy1/Body");
		bool turned = false;
		// Frame by frame, while the enemy is still right of x = 2, the loop looks for a negative x
		// velocity that rises, for example from -2 to -1.
		for (int i = 0; i < 400 && body.position.x > 2; i++)
		{
			float before = body.velocity.x;
			Do("frames 1");
			turned |= before < 0 && body.velocity.x > before;
		}
		Assert.True(turned);
	}

	[Fact]
	public void EveryTenthWaveBringsABoss()
	{
		Launch();
		Do(Endless);
		// Starting at wave 9, killing the only enemy brings wave 10, whose boss must be alive at
		// 10 HP.
		Object.FindObjectOfType<EnemiesSpawner>().curWave = 9;
		StickMan foe = Object.FindObjectsOfType<StickMan>().Single(s => s.enemy);
		string o = Do($"hit Stickman(Clone)/R_Arm {Host.Path(foe.gameObject)}/Head\nframes 100\nshow");
		Assert.Contains("\"Wave 10\"", o);
		Assert.Matches(@"stickman \w+Boss\(Clone\) .* hp 10 dead False", o);
	}
}
