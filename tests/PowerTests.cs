/*
 * Drives the game through TestGame's text commands, then asserts on the screen text, GameManager
 * and the current profile. Each test starts in one of two ways. PlayFirstLevel runs a fresh
 * profile into stage 1 of the first level. PlayLevelAfterBuying unlocks a debug build's profile
 * and buys shop rows before a chosen level. The other helpers read the scene directly: live
 * enemies, the silos' summed shots, a power-up effect by type, and one line of the screen dump.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Nukes, power-ups and their buff rows, the activated powers, barrage balloons, the money
/// blimp and the talks.
/// </summary>
public class PowerTests {

	// The first level's stage 1 running: New Game and its intro talk.
	static void PlayFirstLevel() {
		// No arguments: not a debug build, and a new temporary data folder, so the profile starts
		// empty.
		TestGame.Start();
		// The 4 s wait lets the level load, the click closes the intro talk, and the 7 s let stage
		// 1 launch its first enemies.
		TestGame.Do("click New Game", "wait 4", "click Talk", "wait 7");
	}

	// A level (Level_2, Level_3) of a debug build's unlocked profile, after buying in its shop.
	static void PlayLevelAfterBuying(string level, params string[] rows) {
		// The true argument sets GAME_DEBUG_BUILD for this run before the menu's Unlock All and
		// Levels clicks.
		TestGame.Start(true);
		TestGame.Do("click Unlock All", "wait 2", "click Levels", "wait 1", "click " + level, "wait 3");
		// Each name is clicked once per time it is passed, so a name given twice buys two levels
		// of that row.
		foreach (string row in rows) {
			TestGame.Do("click " + row + "/Buy");
		}
		// Leaves the shop and starts the level.
		TestGame.Do("click Continue");
	}

	static List<TargetObject> Enemies() {
		return Object.FindObjectsOfType<TargetObject>().Where(t => t.IsInUse && !t.Destroyed && t.IsEnemy).ToList();
	}

	static int Missiles() {
		// The sum of every silo's reload counter is the number of shots ready now, compared before
		// and after taps and Restock.
		return Object.FindObjectsOfType<Silo>().Sum(s => s.reload.Counter);
	}

	static PowerUpEffect Effect<T>(PowerUpManager manager) where T : PowerUpEffect {
		// LINQ's First throws if none of the manager's power-ups carries an effect of type T.
		return manager.powerUps.Select(p => p.GetComponent<PowerUpEffect>()).First(e => e is T);
	}

	static string Line(string start) {
		// Null when no line starts with the text, which lets tests assert that a row has gone.
		return TestGame.Screen().Split('\n').FirstOrDefault(l => l.StartsWith(start));
	}

	[Fact]
	public void NukesBoughtAreShownAndFiredByAHoldAndByTheButton() {
		// Two Extra Nuke purchases give two nukes, shown as two sprites in the label.
		PlayLevelAfterBuying("Level_3", "Extra Nuke", "Extra Nuke");
		Assert.Equal("Nukes (label): [sprite \"nukeColor\"][sprite \"nukeColor\"]", Line("Nukes (label)"));
		TestGame.Do("wait 9");
		Assert.NotEmpty(Enemies());

		// A one-second hold fires one nuke, so the count goes from 2 to 1 and the enemies it hits
		// score points.
		TestGame.Do("hold 512 600 1");
		Assert.Equal(1, GameManager.instance.Nukes);
		Assert.True(GameManager.instance.points > 0);
		// The button fires the last nuke, and with none left the label has no sprites.
		TestGame.Do("wait 3", "click Nuke");
		Assert.Equal(0, (int)Profiles.Current.Nukes);
		Assert.Equal("Nukes (label)", Line("Nukes (label)"));
	}

	[Fact]
	public void NoNukeFiresWithoutOneAndPickupsStopAtTheCapacity() {
		PlayFirstLevel();
		TestGame.Do("wait 2");
		List<TargetObject> enemies = Enemies();
		Assert.NotEmpty(enemies);
		// With no nuke, neither the button nor a hold fires, so every enemy keeps a health of 1.
		TestGame.Do("click Nuke", "hold 512 600 0.5");
		Assert.Equal(0, GameManager.instance.Nukes);
		Assert.All(enemies, e => Assert.Equal(1f, e.health));

		PowerUpManager manager = Object.FindObjectOfType<PowerUpManager>();
		// Five nuke pickups started directly stop at a count of 3, and the Extra Nuke upgrade is
		// then no longer available.
		for (int i = 0; i < 5; i++) {
			manager.startPowerUpEffect(Effect<Nuke>(manager));
		}
		Assert.Equal(3, GameManager.instance.Nukes);
		Assert.False(Upgrades.Get(UpgradeType.ExtraNuke).Available);
	}

	[Fact]
	public void TheFirstDropIsANukeAndShootingItAddsOne() {
		PlayFirstLevel();
		PowerUpManager manager = Object.FindObjectOfType<PowerUpManager>();
		// Each kill of a missile calls this; a drop comes after a run of kills.
		while (!Host.SceneObjects.Any(g => g.name.EndsWith("Cube(Clone)") && g.activeInHierarchy)) {
			// Repeats with no bound until an active object whose name ends in Cube(Clone) appears,
			// then expects it to be the nuke cube.
			manager.spawnPowerUp(new Vector3(0f, 15f, 0f), new Vector3(1f, 0f, 0f));
		}
		TestGame.Do("wait 1", "tap Nuke Cube(Clone)", "wait 1.5");

		// Shooting the cube adds a nuke, shows the buff title and sets the profile's nuke tutorial
		// flag, and the title is gone a second later.
		Assert.Equal(1, GameManager.instance.Nukes);
		Assert.Contains("Buff Title (label): +1 Nuke", TestGame.Screen());
		Assert.True(Profiles.Current.TutorialNuke);
		TestGame.Do("wait 1");
		Assert.DoesNotContain("Buff Title", TestGame.Screen());
	}

	[Fact]
	public void ATimedPowerUpShowsItsRowUntilItEnds() {
		PlayFirstLevel();
		PowerUpManager manager = Object.FindObjectOfType<PowerUpManager>();
		manager.startPowerUpEffect(Effect<SlowMo>(manager));
		TestGame.Do("wait 0.1");
		// A fresh Slow-Mo row shows 5 s left.
		Assert.Equal("Buff(Clone) (label): Slow-Mo 5s", Line("Buff(Clone)"));
		TestGame.Do("wait 2");
		// While Slow-Mo runs, the time scale is 0.4, checked to two decimals.
		Assert.Equal(0.4f, Time.timeScale, 2);

		// The same power-up again lengthens its row instead of adding one.
		manager.startPowerUpEffect(Effect<SlowMo>(manager));
		TestGame.Do("wait 0.1");
		// Single fails if the second start added a row beside the first.
		Assert.Single(TestGame.Screen().Split('\n'), l => l.StartsWith("Buff(Clone)"));
		Assert.StartsWith("Buff(Clone) (label): Slow-Mo 9s", Line("Buff(Clone)"));

		// Slowed, its seconds run slower too.
		TestGame.Do("wait 25");
		// After 25 s the row is gone, the time scale is back to 1 and no Slow-Mo is active.
		Assert.Null(Line("Buff(Clone)"));
		Assert.Equal(1f, Time.timeScale);
		Assert.Null(GameManager.instance.getPowerUpIfActive(typeof(SlowMo)));
	}

	[Fact]
	public void PowersBoughtInTheShopGetButtonsAndCoolDownAfterUse() {
		// Restock needs Launcher Capacity 1 (which needs Building Life 2), Emergency Repairs Reload time 3.
		PlayLevelAfterBuying("Level_2", "Building Life", "Building Life", "Launcher Capacity", "Restock",
			"Reload time", "Reload time", "Reload time", "Emergency Repairs");
		TestGame.Do("wait 7");
		int full = Missiles();
		string screen = TestGame.Screen();
		Assert.Contains("Restock (label): Restock", screen);
		Assert.Contains("Emergency Repair (label): Repair", screen);
		// Flak Guns was not bought, so it gets no button.
		Assert.DoesNotContain("Flak Guns", screen);

		// A full reload bar refills the first shot at once.
		TestGame.Do("tap 512 600", "tap 512 600", "tap 512 600");
		// Three taps leave fewer than the full count.
		Assert.InRange(Missiles(), 0, full - 1);
		TestGame.Do("click Restock");
		// Restock refills every shot, and its cooldown bar starts full at 1/1.
		Assert.Equal(full, Missiles());
		Assert.Contains("Cooldown (progress bar): 1/1", TestGame.Screen());

		// During the cooldown a second click does nothing.
		TestGame.Do("wait 2", "tap 512 600", "tap 512 600", "tap 512 600");
		int missiles = Missiles();
		Assert.InRange(missiles, 0, full - 1);
		// A Restock click during the cooldown leaves the count unchanged, while the bar has
		// dropped just below full.
		TestGame.Do("click Restock");
		Assert.Equal(missiles, Missiles());
		Assert.StartsWith("Cooldown (progress bar): 0.9", Line("Cooldown"));

		// The first Targetable that is not a Silo is a building.
		Targetable building = Object.FindObjectsOfType<Targetable>().First(t => !(t is Silo));
		building.takeDamage(building.health.maxValue / 2f);
		TestGame.Do("click Emergency Repair", "wait 1.5");
		// Half of the health is taken away, then the repair must bring it to 83% of the maximum,
		// compared to 0 decimals: for a maximum of 100, health 50 must become about 83.
		Assert.Equal(building.health.maxValue * 0.83f, building.health.value, 0);

		// Restock's 60 s are over: its button takes a click again.
		TestGame.Do("wait 57");
		Assert.True(dfGUIManager.ClickControl("Restock"));
	}

	[Fact]
	public void BarrageBalloonsFromTheShopRiseAndStopMissiles() {
		PlayLevelAfterBuying("Level_3", "Barrage Balloons");
		TestGame.Do("wait 4");
		BarrageBalloon[] balloons = Object.FindObjectsOfType<BarrageBalloon>();
		// All twelve balloons must have risen to a height between 8 and 14.
		Assert.Equal(12, balloons.Length);
		Assert.All(balloons, b => Assert.InRange(b.transform.position.y, 8f, 14f));
		Assert.Contains("Balloon at", TestGame.Screen());

		// Polls once a second for up to 40 s until a balloon is gone, then expects between 1 and
		// 11 left.
		for (int i = 0; i < 40 && Object.FindObjectsOfType<BarrageBalloon>().Length == 12; i++) {
			TestGame.Do("wait 1");
		}
		Assert.InRange(Object.FindObjectsOfType<BarrageBalloon>().Length, 1, 11);
	}

	[Fact]
	public void TheMoneyBlimpPaysOnItsDeathAndItsTutorialShowsOncePerProfile() {
		TestGame.Start();
		// Not PlayFirstLevel, because the blimp must be added before the intro talk is closed.
		TestGame.Do("click New Game", "wait 4");
		// As LevelManager.Start does on a level that draws a money blimp.
		LevelManager levelManager = GameManager.instance.LevelManager;
		// Gives stage 0 of the first level instance a money launcher from the level manager's
		// prefab.
		levelManager.levelInstances[0].stages[0].AddMoneyLauncher(levelManager.MoneyObjectPrefab);
		// After 18 s the blimp's tutorial talk shows and pauses time, and the profile records that
		// the tutorial was seen.
		TestGame.Do("click Talk", "wait 18");
		Assert.Contains("Talk Text (label): A money blimp! Shoot it down for extra cash.", TestGame.Screen());
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Profiles.Current.TutorialMoneyBlimp);
		// While paused, a tap on the talk stops at the pause panel.
		TestGame.Do("key Escape", "tap 500 118", "click Resume");
		Assert.Contains("Talk Text (label): A money blimp!", TestGame.Screen());
		Assert.Equal(0f, Time.timeScale);

		// Closing the talk restores time, and a nuke set directly kills the blimp, which pays 500.
		TestGame.Do("click Talk");
		Assert.Equal(1f, Time.timeScale);
		GameManager.instance.Nukes = 1;
		int money = Profiles.Current.Money;
		TestGame.Do("click Nuke", "wait 0.5");
		Assert.Equal(money + 500, (int)Profiles.Current.Money);

		// The replay keeps the same profile, whose tutorial flag is already set.
		GameManager.instance.ReplayCurrentLevel();
		TestGame.Do("wait 4");
		// Fetched again after the replay before the blimp is added to the replayed level's stage.
		levelManager = GameManager.instance.LevelManager;
		levelManager.levelInstances[0].stages[0].AddMoneyLauncher(levelManager.MoneyObjectPrefab);
		TestGame.Do("click Talk", "wait 18");
		// With the flag set, no tutorial talk appears and time keeps running.
		Assert.DoesNotContain("Money Tutorial", TestGame.Screen());
		Assert.DoesNotContain("A money blimp!", TestGame.Screen());
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void ATalkPlaysWhilePausedAClickEndsASkipLineADurationLineGoesOn() {
		PlayFirstLevel();
		GameObject speaker = new GameObject("Speech");
		// A two-second line that a click does not end.
		TalkOfficer timed = speaker.AddComponent<TalkOfficer>();
		timed.Text = "Radar contact.";
		timed.Skip = false;
		timed.Duration = 2f;
		// Order 1 puts this line after the timed one. Skip is left at its default.
		TalkOfficer skip = speaker.AddComponent<TalkOfficer>();
		skip.Order = 1;
		skip.Text = "Tap to go on.";
		GameManager.instance.LevelManager.PauseForTalk(new List<Talk> { timed, skip }, 0f);

		// The click does not end the timed line, and time stays paused.
		TestGame.Do("wait 0.5", "click Talk");
		Assert.Equal("Talk Text (label): Radar contact.", Line("Talk Text"));
		Assert.Equal(0f, Time.timeScale);
		// 5 s of waiting pass the 2 s duration, so the talk moves on to the second line and time
		// is still paused.
		TestGame.Do("wait 2", "wait 3");
		Assert.Equal("Talk Text (label): Tap to go on.", Line("Talk Text"));
		Assert.Equal(0f, Time.timeScale);

		// A click ends the last line, time resumes and the talk panel is gone.
		TestGame.Do("click Talk");
		Assert.Equal(1f, Time.timeScale);
		Assert.DoesNotContain("Talk (panel)", TestGame.Screen());
	}
}
