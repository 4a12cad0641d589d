/*
 * Plays level 1 from the menu into its win, lose and shop screens, and checks the screen text, the
 * profile's money, the stars, the stored preferences and the loaded scene. PlayLevel1 starts a new
 * game and waits into stage 1. WinLevel calls the level manager's win step directly and waits for
 * the win screen. DestroyAll damages buildings or silos. Tests chain these steps: win, then Next
 * Level or Retry into the shop, then play again. Others call the Level and Levels completion
 * methods directly, which checks star money and unlocks without playing.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The shop, win and lose screens, pause and the challenge, played from the menu.
/// </summary>
public class ScreensTests {

	private const string ThreeStars = "Stars (label): [sprite \"star_gold2dark_96\"][sprite \"star_gold2dark_96\"][sprite \"star_gold2dark_96\"]";

	// A new game on level 1, its opening talk closed and stage 1 under way.
	private static void PlayLevel1() {
		TestGame.Start();
		TestGame.Do("click New Game", "wait 4", "click Talk", "wait 7");
		// The tests below act only once the level manager reports that it is playing.
		Assert.True(GameManager.instance.LevelManager.Playing);
	}

	// The level's end as the level manager reaches it after the last stage, then the win screen.
	private static void WinLevel() {
		// Skips the stages by calling the level's final win step directly.
		GameManager.instance.LevelManager.WinStageTalkComplete();
		TestGame.Do("wait 5");
	}

	// Destroys that many buildings (exactly Targetable) or silos.
	private static void DestroyAll<T>(int count) where T : Targetable {
		// The exact-type check keeps DestroyAll<Targetable> from also taking silos or other
		// subclasses.
		foreach (T t in Object.FindObjectsOfType<T>().Where(t => t.GetType() == typeof(T)).Take(count)) {
			t.takeDamage(10000f);
		}
		TestGame.Do("wait 1");
	}

	[Fact]
	public void WinningWithAllBuildingsGivesThreeStarsTheirMoneyAndOpensTheNextLevel() {
		PlayLevel1();
		Level level1 = Levels.Current;
		WinLevel();

		string screen = TestGame.Screen();
		Assert.Contains(ThreeStars, screen);
		Assert.Contains("Buildings Value (label): 100%", screen);
		Assert.Contains("Next Level (label): Next Level", screen);
		// The three new stars pay 100 each, as the star money test shows, so a new profile has
		// 300.
		Assert.Equal(300, (int)Profiles.Current.Money);

		TestGame.Do("click Main Menu", "wait 3");
		Assert.Equal("StartMenu", Host.LoadedScene);
		screen = TestGame.Screen();
		// The menu now lists level 1 with three stars.
		Assert.Contains("1. Ambush [sprite \"star_gold2dark_96B\"][sprite \"star_gold2dark_96B\"][sprite \"star_gold2dark_96B\"]", screen);
		Assert.True(GameManager.instance.Levels.getNextlevel(level1).Active);
		// The stars are stored in PlayerPrefs as the string "3".
		Assert.Equal("3", PlayerPrefs.GetString("0_LEasy"));
	}

	[Fact]
	public void TheShopBeforeTheNextLevelSellsUpgradesThatShowInPlay() {
		PlayLevel1();
		WinLevel();
		TestGame.Do("click Next Level", "wait 4");
		// The shop opens with the next level's name.
		Assert.Equal("2. Regroup", dfGUIManager.FindControl("Shop Level").GetComponent<dfLabel>().Text);
		Assert.Contains("Money (label): $ 300", TestGame.Screen());

		// The fifth row's Buy; the last row's once the list is dragged up.
		TestGame.Do("tap 862 423");
		// The Building Life purchase costs 100, so money goes from 300 to 200 and the row shows
		// level 1 of 15.
		Assert.Equal(200, (int)Profiles.Current.Money);
		Assert.Equal(1, Profiles.Current.Upgrades.GetUpgrade(UpgradeType.BuildingLife).Level);
		Assert.Contains("Upgrade Level (label): 1/15", TestGame.Screen());
		// The drag scrolls the list so that the last row's Buy lands at the second tap, which buys
		// Extra Nuke.
		TestGame.Do("drag 512 200 512 600", "wait 1", "tap 862 123");
		Assert.Equal(1, Profiles.Current.Upgrades.GetUpgrade(UpgradeType.ExtraNuke).Level);

		TestGame.Do("click Continue", "wait 1");
		string screen = TestGame.Screen();
		Assert.DoesNotContain("Shop Panel", screen);
		Assert.DoesNotContain("DimBack_Opacity", screen);
		// In play, the building's health includes the bought upgrade.
		Assert.Contains("Building 1 at 67 121 health 165", screen);
	}

	[Fact]
	public void APurchaseIsRefusedWithoutMoneyOrRequirement() {
		PlayLevel1();
		WinLevel();
		TestGame.Do("click Retry", "wait 4");
		// With 50 money, Missile Speed is too dear, and Launcher Capacity's requirement is not
		// met.
		Profiles.Current.Money = 50;

		TestGame.Do("click Missile Speed/Buy");
		Assert.Contains("Popup Title (label): Not enough money", TestGame.Screen());
		TestGame.Do("click OK", "click Launcher Capacity/Buy");
		// Both refusals leave the money and both upgrade levels untouched.
		Assert.Equal(50, (int)Profiles.Current.Money);
		Assert.Equal(0, Profiles.Current.Upgrades.GetUpgrade(UpgradeType.MissileSpeed).Level);
		Assert.Equal(0, Profiles.Current.Upgrades.GetUpgrade(UpgradeType.SiloCapacity).Level);
	}

	[Fact]
	public void AReplayWithFewerStarsPaysReplayMoneyAndKeepsTheBest() {
		PlayLevel1();
		WinLevel();
		// Retry goes through the shop again, then closes the talk and waits into stage 1.
		TestGame.Do("click Retry", "wait 4", "click Continue", "wait 1", "click Talk", "wait 7");

		// Three of the nine buildings lost: 66%, two stars, each a star already earned.
		DestroyAll<Targetable>(3);
		WinLevel();
		Assert.Contains("Stars (label): [sprite \"star_gold2dark_96\"][sprite \"star_gold2dark_96\"][sprite \"star_grey_96\"]", TestGame.Screen());
		// 300 plus replay money of 10 for each of the two stars already earned makes 320, and the
		// level keeps its best of 3 stars.
		Assert.Equal(320, (int)Profiles.Current.Money);
		Assert.Equal(3, (int)Levels.Current.Stars);
	}

	[Fact]
	public void StarMoneyIsPaidOnceAStarAndReplayMoneyAfter() {
		TestGame.Start();
		TestGame.Do("click New Game", "wait 4");
		Level level = Levels.Current;

		// The first run earns 2 new stars, paying 100 each, and star 3 pays 0. The second earns
		// star 3, paying 100, while stars 1 and 2 repay 10 each. The third run earns nothing new
		// and pays 10. The best stars and the high score of 100 stay.
		Assert.Equal(2, level.Complete(2, 100));
		Assert.Equal(new[] { 100, 100, 0 }, new[] { level.GetCompleteMoney(1), level.GetCompleteMoney(2), level.GetCompleteMoney(3) });
		Assert.Equal(1, level.Complete(3, 50));
		Assert.Equal(new[] { 10, 10, 100 }, new[] { level.GetCompleteMoney(1), level.GetCompleteMoney(2), level.GetCompleteMoney(3) });
		Assert.Equal(0, level.Complete(1, 0));
		Assert.Equal(10, level.GetCompleteMoneyTotal());
		Assert.Equal(3, (int)level.Stars);
		Assert.Equal(100, (int)level.HighScore);
	}

	[Fact]
	public void ALostLevelShowsItsResultAndRetriesOrLeaves() {
		PlayLevel1();
		// Losing all three silos loses the level.
		DestroyAll<Silo>(3);
		TestGame.Do("wait 3");
		string screen = TestGame.Screen();
		Assert.Contains("Lose Title (label): Level Lost", screen);
		Assert.Contains("Retry (label): Retry", screen);

		TestGame.Do("click Retry", "wait 4");
		// Retry reloads the level's scene with its opening talk.
		Assert.Equal("Level0", Host.LoadedScene);
		Assert.Contains("Talk Text (label): Incoming rockets!", TestGame.Screen());
		Assert.DoesNotContain("Lose Panel", TestGame.Screen());
	}

	[Fact]
	public void PauseResumeAndQuitALevel() {
		PlayLevel1();
		TestGame.Do("key Escape");
		Assert.True(GameManager.instance.LevelManager.Paused);
		Assert.Contains("Paused (label): Paused", TestGame.Screen());

		TestGame.Do("click Resume");
		Assert.False(GameManager.instance.LevelManager.Paused);
		Assert.Contains("Pause (label): II", TestGame.Screen());

		TestGame.Do("click Pause", "click Quit", "wait 3");
		Assert.Equal("StartMenu", Host.LoadedScene);
		Assert.Contains("Level Page (panel)", TestGame.Screen());
	}

	[Fact]
	public void ThirtyStarsUnlockTheChallengeWhoseLossOffersItsHighscore() {
		TestGame.Start();
		TestGame.Do("click New Game", "wait 4");
		Level level = Levels.Current;
		// Nine levels at 3 stars each give 27 stars, and winning the tenth brings the total to the
		// 30 that open the challenge.
		for (int i = 0; i < 9; i++, level = GameManager.instance.Levels.getNextlevel(level)) {
			Levels.Current = level;
			GameManager.instance.Levels.completeCurrentLevel(3, 100, 100, 0);
		}
		Levels.Current = level;
		GameManager.instance.StartPlaying();
		// Continue leaves the shop of the level started directly.
		TestGame.Do("wait 4", "click Continue", "wait 1");
		WinLevel();
		Assert.Contains("Notice Text (label): Challenge mode", TestGame.Screen());

		TestGame.Do("click Main Menu", "wait 3", "click Back", "wait 1", "click Challenge", "wait 4");
		// The challenge runs in its own scene.
		Assert.Equal("Endless", Host.LoadedScene);
		TestGame.Do("click Continue", "wait 7");
		// 500 points followed by the loss of every silo is a new best, so the lose screen asks for
		// a name.
		GameManager.instance.addPoints(Vector3.zero, 500, 0f);
		DestroyAll<Silo>(3);
		TestGame.Do("wait 3");
		string screen = TestGame.Screen();
		Assert.Contains("Points Title (label): New Highscore", screen);
		Assert.Contains("Name Title (label): Enter Name", screen);

		// Not submitted, the new best is still the record: the next challenge shows it and a lower score does not beat it.
		TestGame.Do("key Escape", "wait 3", "click Back", "wait 1", "click Challenge", "wait 4", "click Continue", "wait 7", "key Escape");
		// The pause screen shows the earlier 500 as the record, and losing with 200 gives the
		// plain Points title.
		Assert.Contains("Level Record Value (label): 500", TestGame.Screen());
		TestGame.Do("click Resume");
		GameManager.instance.addPoints(Vector3.zero, 200, 0f);
		DestroyAll<Silo>(3);
		TestGame.Do("wait 3");
		Assert.Contains("Points Title (label): Points", TestGame.Screen());
	}

	[Fact]
	public void TheLastCampaignLevelLeadsToTheFinalScoreScreen() {
		TestGame.Start();
		TestGame.Do("click New Game", "wait 4");
		Level level = Levels.Current;
		// Follows getNextlevel with no bound until it reaches the level marked last in the
		// campaign.
		while (!level.LastInCampaign) {
			level = GameManager.instance.Levels.getNextlevel(level);
		}
		Levels.Current = level;
		GameManager.instance.StartPlaying();
		TestGame.Do("wait 4");
		WinLevel();
		TestGame.Do("click Next Level");
		// Next Level after the last level opens the final screen, whose title uses the lose title
		// label.
		Assert.Contains("Lose Title (label): You Won", TestGame.Screen());
	}
}
