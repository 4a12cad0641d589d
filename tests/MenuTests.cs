/*
 * Checks the start menu through TestGame commands and the screen text. It starts with fresh data,
 * then restarts the game on the data folder that the first start returned, so a restart sees saved
 * profiles, stars and money. A level is won without play by adding points and ending the last
 * stage, and the test then goes back to the menu. Starting with true turns on the debug-build
 * items.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The menu scene as the start builds it: new game, continue, the profile list, the level list,
/// the challenge lock, quit, the debug-build items, and what a restart finds.
/// </summary>
public class MenuTests {

	/// <summary>
	/// First throws InvalidOperationException when no scene object has this name.
	/// </summary>
	static GameObject Find(string name) {
		return Host.SceneObjects.First(go => go.name == name);
	}

	// Wins the level being played the way LevelManager ends its last stage, then goes back to the menu.
	static void WinLevel(int points) {
		// Host.Run(2.5f) lets the win sequence finish before the menu is asked for; the last
		// second lets the menu scene load.
		GameManager.instance.addPoints(Vector3.zero, points, 0f);
		GameManager.instance.LevelManager.WinStageTalkComplete();
		Host.Run(2.5f);
		GameManager.instance.GoToMainMenu();
		Host.Run(1f);
	}

	[Fact]
	public void NewGameStartsWakeIslandAndARestartContinuesWithTheNextLevel() {
		// Keeps the data folder, so the restart below reads the profile that this run saved.
		string data = TestGame.Start();
		Assert.DoesNotContain("Continue", TestGame.Screen());
		Assert.DoesNotContain("Profile Panel", TestGame.Screen());

		TestGame.Do("click New Game", "wait 1");
		Assert.Equal("Level0", Host.LoadedScene);
		Assert.Equal("Ambush", Levels.Current.Name);
		Assert.Equal("Wake Island", Levels.Current.City.Name);
		WinLevel(1500);

		// The restart finds the saved profile and shows Continue; neither was there on the fresh
		// start.
		TestGame.Start(false, data);
		string screen = TestGame.Screen();
		Assert.Contains("Profile Name (label): Profile 1", screen);
		Assert.Contains("Continue (label): Continue", screen);
		Assert.Contains("Profile Money (label): $ " + GameManager.FormatPoints(Profiles.Current.Money), screen);
		Assert.True(Profiles.Current.Money > 0);
		Assert.Contains("Profile Stars (label): [sprite \"stargold_96\"] " + Profiles.Current.StarsTotal, screen);

		TestGame.Do("click Continue", "wait 1");
		Assert.Equal("Level0", Host.LoadedScene);
		// Continue goes on to the level after the one that was won.
		Assert.Equal("Regroup", Levels.Current.Name);
	}

	[Fact]
	public void TheProfileListStartsANewGameInAnEmptySlotAndSwitchesProfiles() {
		string data = TestGame.Start();
		TestGame.Do("click New Game", "wait 1");

		TestGame.Start(false, data);
		// With a profile saved, New Game opens the profile list, where an empty slot offers a new
		// game.
		TestGame.Do("click New Game", "wait 1");
		string list = TestGame.Screen();
		Assert.Contains("Profile(Clone) (label): Profile 2", list);
		Assert.Contains("Profile Stars (label): Start new game", list);
		// The current profile's row, the list's first, takes no click.
		TestGame.Do("tap 500 598", "wait 1");
		Assert.Equal("StartMenu", Host.LoadedScene);

		TestGame.Do("click Profile 2", "wait 1");
		Assert.Equal("Level0", Host.LoadedScene);
		// Profile 2 has the Id 1.
		Assert.Equal(1, (int)Profiles.Current.Id);

		TestGame.Start(false, data);
		Assert.Equal(1, (int)Profiles.Current.Id);
		// With a profile current, the New Game item reads Switch Profile.
		Assert.Contains("New Game (label): Switch Profile", TestGame.Screen());
		TestGame.Do("click Switch Profile", "wait 1", "click Profile 1", "wait 1");
		Assert.Equal("StartMenu", Host.LoadedScene);
		Assert.Contains("Profile Name (label): Profile 1", TestGame.Screen());
		Assert.Equal(0, (int)Profiles.Current.Id);
	}

	[Fact]
	public void TheLevelListShowsTheCampaignAndStartsOnlyActiveLevels() {
		TestGame.Start();
		TestGame.Do("click Levels", "wait 1");
		string screen = TestGame.Screen();
		Assert.Contains("Back (label): Back", screen);
		Assert.Contains("City (label): Wake Island", screen);
		Assert.Contains("Title (label): [sprite \"arrowLongRight\"] 1. Ambush [sprite \"star_grey_96B\"]", screen);
		Assert.Contains("Title (label): 2. Regroup", screen);
		Assert.Equal(8 + 38 + 8, Host.SceneObjects.Count(go => go.name.StartsWith("Level_") && go.activeInHierarchy));

		// Level_2 is not yet unlocked, so the click leaves the menu loaded.
		TestGame.Do("click Level_2", "wait 1");
		Assert.Equal("StartMenu", Host.LoadedScene);

		TestGame.Do("click Back", "wait 1");
		Assert.DoesNotContain("Back (label)", TestGame.Screen());
		Assert.Contains("Levels (label): Levels", TestGame.Screen());

		// A tap on Level_1's title reaches the row.
		TestGame.Do("click Levels", "wait 1", "tap 500 578", "wait 1");
		Assert.Equal("Level0", Host.LoadedScene);
		Assert.Equal("Ambush", Levels.Current.Name);
	}

	[Fact]
	public void TheChallengeItemIsLockedUnderThirtyStars() {
		string data = TestGame.Start();
		TestGame.Do("click New Game", "wait 1");

		TestGame.Start(false, data);
		Assert.Contains("Challenge Lock (label): [sprite \"star_inactive\"]30 to unlock", TestGame.Screen());
		// ClickControl returns false because the locked item takes no click.
		Assert.False(dfGUIManager.ClickControl("Challenge"));

		// Saved, so the next start reads 30 stars and drops the lock.
		Profiles.Current.StarsTotal = 30;
		Profiles.Current.Save();
		TestGame.Start(false, data);
		Assert.DoesNotContain("Challenge Lock", TestGame.Screen());
		TestGame.Do("click Challenge", "wait 1");
		Assert.Equal("Endless", Host.LoadedScene);
	}

	[Fact]
	public void QuitAnsweredNoStaysAndYesEndsTheRun() {
		TestGame.Start();
		TestGame.Do("key Escape");
		// Escape in the menu opens the quit question instead of quitting.
		Assert.True(Reign.MessageBoxManager.Pending);
		TestGame.Do("answer no", "wait 0.5");
		Assert.False(Host.QuitRequested);

		TestGame.Do("click Quit");
		TestGame.Do("answer yes", "wait 0.5");
		Assert.True(Host.QuitRequested);
	}

	[Fact]
	public void DebugBuildItemsUnlockAllAndResetData() {
		string data = TestGame.Start();
		Assert.DoesNotContain("Unlock All", TestGame.Screen());
		TestGame.Do("click New Game", "wait 1");

		// The same data folder, now as a debug build, where Unlock All and Reset Data show.
		TestGame.Start(true, data);
		TestGame.Do("click Unlock All", "wait 1.5");
		Assert.Equal(1000000, (int)Profiles.Current.Money);
		TestGame.Do("click Levels", "wait 1");
		Assert.Contains("Title (label): 38. Showdown", TestGame.Screen());
		// Level_10 lies below the list's bottom, where a tap misses it; two drags up start nothing
		// and bring a row past the ninth level to the list's middle.
		TestGame.Do("tap 512 48", "drag 512 200 512 600", "wait 1", "drag 512 200 512 600", "wait 1");
		Assert.Equal("StartMenu", Host.LoadedScene);
		TestGame.Do("tap 512 378", "wait 1");
		Assert.Equal("Jumeirah", Levels.Current.Name);
		Assert.Equal("Level2A", Host.LoadedScene);

		TestGame.Start(true, data);
		// Money is formatted with dots between the thousands.
		Assert.Contains("Profile Money (label): $ 1.000.000", TestGame.Screen());
		// After Reset Data and a restart, no profile is active and the menu shows New Game again.
		TestGame.Do("click Reset Data");

		TestGame.Start(false, data);
		Assert.Contains("New Game (label): New Game", TestGame.Screen());
		Assert.DoesNotContain("Profile Panel", TestGame.Screen());
		Assert.All(GameManager.instance.Profiles.GetProfiles().Values, p => Assert.False(p.Active));
	}
}
