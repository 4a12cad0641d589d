using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests {

	// The enemies in play, as `show` lists them.
	internal static List<TargetObject> Enemies() {
		return Host.SceneObjects.Where(g => g.activeInHierarchy).SelectMany(g => g.GetComponents<TargetObject>())
			.Where(t => !t.Destroyed && (t.IsInUse || t.PrefabName == null) && !(t is PowerUpCube)).ToList();
	}

	internal static bool Ended() {
		return GameManager.instance.GameplayGUI.WinPanel.IsVisible || GameManager.instance.GameplayGUI.LosePanel.IsVisible;
	}

	/// <summary>
	/// Starts the level of the first city with that order as the menu does, then plays it in half
	/// seconds: talks are clicked on, the shop left, and the enemies that pass the filter are hit
	/// once they are on screen. Returns the enemy classes met.
	/// </summary>
	internal static HashSet<string> Play(int order, Func<TargetObject, bool> shoot, Func<bool> until = null) {
		Levels.Current = GameManager.instance.Levels.GetCities(false, Profiles.Current.CurrentDifficulty)[0].Levels[order];
		GameManager.instance.StartPlaying();
		TestGame.Do("wait 0.1");
		return Play(shoot, until);
	}

	internal static HashSet<string> Play(Func<TargetObject, bool> shoot, Func<bool> until) {
		HashSet<string> met = new HashSet<string>();
		for (int i = 0; i < 500 && !Ended() && (until == null || !until()); i++) {
			foreach (string control in new[] { "Talk", "Continue" }) {
				dfControl c = dfGUIManager.FindControl(control);
				if (c != null && c.IsVisible) {
					TestGame.Do("click " + control);
				}
			}
			foreach (TargetObject t in Enemies()) {
				met.Add(t.GetType().Name);
				if (shoot(t) && t.transform.position.y < 32f) {
					t.TakeDamage(1f, t.transform.position);
				}
			}
			TestGame.Do("wait 0.5");
		}
		return met;
	}

	private static string NewGame() {
		string data = TestGame.Start();
		// A tap on the talk's text goes on with the talk.
		TestGame.Do("click New Game", "wait 4", "tap 500 188");
		return data;
	}

	[Fact]
	public void LevelOneFromTheMenuSendsMissilesThatATapShootsDownForPointsAndMoney() {
		NewGame();
		int money = (int)Profiles.Current.Money;
		TestGame.Do("wait 8");
		string screen = TestGame.Screen();
		Assert.Contains("Missile(Clone) at", screen);
		// The titles have faded out by the time the stage runs.
		Assert.DoesNotContain("City Title", screen);
		Assert.DoesNotContain("Stage Title", screen);

		TestGame.Do("tap Missile(Clone)", "wait 1.5");

		Assert.Contains("Points (label): 100", TestGame.Screen());
		Assert.Equal(100, (int)GameManager.instance.points);
		Assert.Equal(money + 10, (int)Profiles.Current.Money);
		Assert.Equal(100, StatsManager.instance.levelAccuracy);
	}

	[Fact]
	public void ShootingEverythingWinsTheLevelAfterItsLastStageAndLettingThemThroughLosesIt() {
		NewGame();
		Play(0, t => true);
		Assert.True(GameManager.instance.GameplayGUI.WinPanel.IsVisible);
		Assert.Contains("Win Title (label): Level Complete", TestGame.Screen());

		NewGame();
		Play(0, t => false);
		Assert.True(GameManager.instance.GameplayGUI.LosePanel.IsVisible);
		Assert.Contains(GameManager.instance.LevelManager.buildings, b => b.health.value < b.health.maxValue);
	}

	[Fact]
	public void ATapFiresFromTheNearestReadySiloUntilAllAreEmptyThenShowsTheErrorMarkerAndTheySlowlyReload() {
		NewGame();
		List<Silo> silos = GameManager.instance.LevelManager.silos.OrderBy(s => s.transform.position.x).ToList();
		Func<string> counters = () => string.Join(" ", silos.Select(s => s.reload.Counter));
		TestGame.Do("wait 7");

		// A full reload bar is a banked shot: the first silo fires four times before it is empty.
		TestGame.Do("tap 100 600", "tap 100 600", "tap 100 600", "tap 100 600");
		Assert.Equal("0 3 3", counters());
		TestGame.Do("tap 100 600", "tap 100 600");
		Assert.Equal("0 2 3", counters());

		Func<bool> marker = () => Host.SceneObjects.Any(g => g.name == "Error Marker(Clone)" && g.activeInHierarchy);
		// Once every silo is empty a tap fires nothing and shows the error marker instead.
		int taps = 6;
		for (; !marker() && taps < 30; taps++) {
			TestGame.Do("tap 100 600");
		}
		Assert.True(marker());
		Assert.Equal(taps - 1, Levels.Current.Stats.MissilesFired);
		Assert.Equal("0 0 0", counters());

		TestGame.Do("wait 4");
		Assert.Equal("3 3 3", counters());
	}

	[Fact]
	public void AHealthBarWithAWorldSpriteShowsItOnlyWhenShown() {
		NewGame();
		ProgressBar2D bar = new GameObject("Sprite Bar").AddComponent<ProgressBar2D>();
		bar.barColor = Sprites.Color.Red;
		bar.maxValue = 1f;
		bar.BarSprite = bar.gameObject.AddComponent<SpriteRenderer>();
		bar.BarBackSprite = new GameObject("Sprite Bar Back").AddComponent<SpriteRenderer>();
		TestGame.Do("wait 0.1");
		Assert.False(bar.BarSprite.enabled);

		bar.Show = true;
		Assert.True(bar.BarSprite.enabled && bar.BarBackSprite.enabled);
	}

	[Fact]
	public void MoneyPopupsAndTheMoneyLabelGoAwayOnTheirOwn() {
		NewGame();
		GameManager.instance.GameplayGUI.ShowPopupMoney(new Vector3(0f, 20f, 0f), 37, true);
		TestGame.Do("wait 0.1");
		Assert.Contains("Popup Money(Clone) (label): $ 37", TestGame.Screen());

		TestGame.Do("wait 2.5");
		Assert.DoesNotContain("Popup Money", TestGame.Screen());
		Assert.DoesNotContain("Money (label)", TestGame.Screen());
		Assert.DoesNotContain(Host.SceneObjects, g => g.name == "Popup Money(Clone)");
	}
}
