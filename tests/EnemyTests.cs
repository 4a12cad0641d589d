using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests {

	private static void NewGame() {
		TestGame.Start();
		TestGame.Do("click New Game", "wait 1");
	}

	[Fact]
	public void EveryEnemyAndBossClassMeetsThePlayerAndEveryLevelCanBeWonByShootingItDown() {
		NewGame();
		HashSet<string> met = new HashSet<string>();
		for (int order = 0; order < 5; order++) {
			met.UnionWith(PlayTests.Play(order, t => true));
			Assert.True(GameManager.instance.GameplayGUI.WinPanel.IsVisible, "level order " + order);
		}
		foreach (string name in new[] { "BasicMissile", "HomingMissile", "MegaMissile", "BasicBlimp", "BossBlimp", "PlaneStrafe",
			"Boss", "BossStrafe", "Cockpit", "Reactor", "SupplyCrate" }) {
			Assert.Contains(name, met);
		}
	}

	[Fact]
	public void AnUnshotBlimpCrossesTheSkyAndMiniMissilesHitTheCity() {
		NewGame();
		PlayTests.Play(1, t => !(t is BasicBlimp), () => Object.FindObjectsOfType<GameStage>().Any(s => s.name == "Stage 3" && s.isRunning));
		Assert.DoesNotContain(PlayTests.Enemies(), t => t is BasicBlimp);
		Assert.False(PlayTests.Ended());
		// Three minis of 5 each, each on its building at least (one may graze another on its way); every missile was shot down.
		Assert.InRange(Object.FindObjectsOfType<Targetable>().Sum(t => t.health.maxValue - t.health.value), 15f, 30f);
	}

	[Fact]
	public void CratesThatReachTheGroundAreSaved() {
		NewGame();
		HostageLauncher crates = null;
		// The third save ends the stage, which takes its launcher with it.
		PlayTests.Play(2, t => !(t is SupplyCrate), () => (crates = crates ?? Object.FindObjectOfType<HostageLauncher>()) is not null && crates.Saved == 3);
		Assert.Equal(3, crates.Saved);
		Assert.False(PlayTests.Ended());
	}

	[Fact]
	public void AMegaMissileLetThroughLosesTheStageAndTheLevel() {
		NewGame();
		PlayTests.Play(0, t => !(t is MegaMissile));
		Assert.True(GameManager.instance.GameplayGUI.LosePanel.IsVisible);
		Assert.Equal(1, (int)Levels.Current.Stats.StageReached);
		Assert.Contains(GameManager.instance.LevelManager.silos, s => s.health.value > 0f);
	}

	[Fact]
	public void ABossStageEndsWhenTheBossIsGone() {
		NewGame();
		GameStage stage = null;
		PlayTests.Play(4, t => false, () => (stage = Object.FindObjectsOfType<GameStage>().FirstOrDefault(s => s.HasBoss)) != null);
		Assert.True(stage.isRunning);

		PlayTests.Play(t => t is BossStrafe, () => stage == null || !stage.isRunning);
		Assert.True(stage == null || !stage.isRunning);
		Assert.False(PlayTests.Ended());
	}
}
