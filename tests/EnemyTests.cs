using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests {

	private static void NewGame() {
		TestGame.Start();
		TestGame.Do("click New Game", "wait 1");
	}

	// The prefab that a launcher of the level in play sends, while that launcher is in the scene.
	private static GameObject LauncherPrefab<T>() where T : Component {
		Launcher launcher = Host.SceneObjects.SelectMany(g => g.GetComponents<Launcher>()).FirstOrDefault(l => l.Prefabs[0].GetComponent<T>() != null);
		return launcher != null ? launcher.Prefabs[0] : null;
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
		GameObject prefab = null;
		PlayTests.Play(1, t => !(t is BasicBlimp), () => (prefab = prefab ?? LauncherPrefab<MiniMissile>()) != null && Object.FindObjectsOfType<GameStage>().Any(s => s.name == "Stage 3" && s.isRunning));
		Assert.DoesNotContain(PlayTests.Enemies(), t => t is BasicBlimp);
		Assert.False(PlayTests.Ended());
		// Three minis of 5 each, each on its building at least (one may graze another on its way); every missile was shot down.
		Assert.InRange(Object.FindObjectsOfType<Targetable>().Sum(t => t.health.maxValue - t.health.value), 15f, 30f);

		// A mini that meets a building on its way to another stops at the first one.
		List<Targetable> buildings = Object.FindObjectsOfType<Targetable>().Where(t => !t.IsSilo).OrderBy(t => t.transform.position.x).ToList();
		Targetable first = buildings[1], second = buildings[2];
		float firstHealth = first.health.value, secondHealth = second.health.value;
		// In front of the tap wall, inside the buildings' depth and above the silos.
		Vector3 depth = new Vector3(0f, 2f, 1.5f);
		GameObject mini = ObjectPool.NewObject(prefab, first.transform.position + Vector3.left * 4f + depth, Quaternion.identity);
		mini.GetComponent<MiniMissile>().Init(second.transform.position + depth);
		TestGame.Do("wait 2");
		Assert.Equal(firstHealth - 5f, first.health.value);
		Assert.Equal(secondHealth, second.health.value);

		// A mini aimed at a silo from where the launcher starts them, behind the tap wall over the top edge, goes through the wall to the silo.
		Silo silo = GameManager.instance.LevelManager.silos[1];
		float siloHealth = silo.health.value;
		mini = ObjectPool.NewObject(prefab, new Vector3(silo.transform.position.x + 10f, 38f, 10f), Quaternion.identity);
		mini.GetComponent<MiniMissile>().Init(silo.transform.position);
		PlayTests.Play(t => true, () => silo.health.value < siloHealth);
		Assert.Equal(siloHealth - 5f, silo.health.value);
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
		Assert.Equal(1, Levels.Current.Stats.StageReached);
		Assert.Contains(GameManager.instance.LevelManager.silos, s => s.health.value > 0f);
	}

	[Fact]
	public void TheAngryBossFiresOneVolleyAMoveAndABossWithNoOtherPointStaysWhereItIs() {
		NewGame();
		Boss boss = null;
		PlayTests.Play(3, t => !(t is Boss), () => (boss = Object.FindObjectsOfType<Boss>().FirstOrDefault(b => b.IsInUse)) != null);
		// Angry after its first move, when a volley comes after every move.
		boss.MovesPerShot = 1;
		boss.MovesForAnger = 1;
		TestGame.Do("wait 5");
		Assert.InRange(PlayTests.Enemies().Count(t => t.name == "Fast Missile(Clone)"), 3, 9);

		boss.MovePoints = new[] { boss.MovePoints[0] };
		TestGame.Do("wait 6");
		Assert.True(boss.IsInUse);
	}

	[Fact]
	public void WrecksTakenFromThePoolAgainFallFromFullSize() {
		NewGame();
		// The first plane shot down goes back to the pool and is the second one launched.
		PlaneStrafe plane = null;
		PlayTests.Play(2, t => true, () => (plane = Object.FindObjectsOfType<PlaneStrafe>().FirstOrDefault(p => p.Destroyed)) != null);
		PlayTests.Play(t => !(t is PlaneStrafe), () => plane.IsInUse && !plane.Destroyed);
		Assert.True(plane.IsInUse && !plane.Destroyed);
		plane.TakeDamage(10f, plane.transform.position);
		TestGame.Do("wait 0.1");
		Assert.InRange(plane.PlaneMesh.transform.localScale.x, 0.9f, 1f);

		NewGame();
		BossStrafe boss = null;
		PlayTests.Play(4, t => false, () => (boss = Object.FindObjectsOfType<BossStrafe>().FirstOrDefault(b => b.IsInUse)) != null);
		GameObject prefab = LauncherPrefab<BossStrafe>();
		boss.TakeDamage(100f, boss.transform.position);
		TestGame.Do("wait 3.5");
		Assert.False(boss.IsInUse);
		Assert.Same(boss.gameObject, ObjectPool.NewObject(prefab, Vector3.zero, Quaternion.identity));
		boss.TakeDamage(100f, boss.transform.position);
		TestGame.Do("wait 0.1");
		Assert.InRange(boss.transform.localScale.x, 0.9f, 1f);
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
